/*
 * Hostile response ability, offered only when the equipped costume enables it. Its cooldown,
 * duration and damage against enemies and covers all come from the costume. Upgrades are ignored
 * and the ability is hidden from the active pause display.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("hostileResponse")]
public class HostileResponseAbilityData : ConsumableData
{
    [XmlAttribute]
    public float duration;

    public override bool IsAvailbale()
    {
        // Without the singleton there is no costume data, so the ability is unavailable.
        if (Singleton.Exists())
        {
            var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
            return costumedata.hostileResponse;
        }
        else
        {
            return false;
        }
    }

    public override Consumable Create()
    {
        return new HostileResponseAbility(this);
    }
}

public class HostileResponseAbility : ActiveAbility
{
    private HostileResponseAbilityData _data;

    public HostileResponseAbility(HostileResponseAbilityData data)
        : base(data)
    {
        _data = data;
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        if (costumedata.hostileResponse)
        {
            _cooldown = costumedata.hostileResponseCooldown;
            // Backdated again since the base constructor used the XML cooldown, so the ability
            // starts ready.
            _lastConsumeTime = Time.time - _cooldown;
        }
        else
        {
            // A zero cooldown leaves the ability permanently recharged.
            _cooldown = 0;
        }
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }

    public override void ApplyUpgrade(UpgradeTreeData.StatNodeData upgrade)
    {
    }

    protected override void OnConsume()
    {
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        // Costume values are read at use time, so they reflect whichever costume is equipped then.
        Scene.Player.ActivateHostileResponse(costumedata.hostileResponseDuration, costumedata.hostileResponseDamageVsEnemies, costumedata.hostileResponseDamageVsCovers);

        Debug.Log("HostileResponseAbility.OnConsume(" + costumedata.hostileResponseDuration + ", " + costumedata.hostileResponseDamageVsEnemies + ", " + costumedata.hostileResponseDamageVsCovers
            + ")");
    }
}
