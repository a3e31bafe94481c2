using System.Linq;

/// <summary>
/// A row of the Costumes sheet: the suit's abilities. Its upgrade tree has the costume's id.
/// </summary>
public class CostumeData : BaseData
{
    public string id;
    /// <summary>The stats upgrade level (suitUnlock) that hands this costume out.</summary>
    public int suitUnlockLevel;

    public bool defenseField;
    public float defenseFieldCooldown;
    public float defenseFieldDuration;
    public float defenseFieldHP;

    public bool hostileResponse;
    public float hostileResponseCooldown;
    public float hostileResponseDuration;
    public float hostileResponseDamageVsEnemies;
    public float hostileResponseDamageVsCovers;

    public bool goldenDrones;
    public float goldenDronesCooldown;
    public float goldenDronesDamageMod;
    public int goldenDronesAmmoType;

    public bool pulseWallUnlock;
    public float pulseWallCooldown;
    public float pulseWallMovingSpeed;
    public float pulseWallCoversDamage;
    public float pulseWallEnemiesDamage;
    public float pulseWallDestructiblesDamage;
    public int pulseWallColorIndex;

    public bool rocketStrikeUnlock;
    public float rocketStrikeCooldown;

    public bool autoscan;
    public bool autoscanWeakPoints;
    public bool autoscanSurrenderPoints;

    float? _baseDefenseFieldHP;

    /// <summary>
    /// The completed nodes of the costume's tree add their field HP to the table's value.
    /// </summary>
    public void RefreshUpgrades()
    {
        _baseDefenseFieldHP = _baseDefenseFieldHP ?? defenseFieldHP;
        defenseFieldHP = _baseDefenseFieldHP.Value + UpgradeTreeData.GetCompletedNodes<UpgradeTreeData.CostumeNodeData>(id, id).Sum(n => n.defenseFieldHP);
    }
}
