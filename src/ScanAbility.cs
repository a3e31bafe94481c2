/*
 * Scan ability: copies its tuning from XML, lets upgrades add to each value, and on use passes the
 * current values to the HUD's scan. It can be used while moving and is hidden from the active
 * pause display.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("scan")]
public class ScanAbilityData : ConsumableData
{
    [XmlAttribute]
    public float accuracyModifier;
    [XmlAttribute]
    public float timeSpeed;
    [XmlAttribute]
    public float damageModifier;
    [XmlAttribute]
    public float weakSpotDamageModifier;
    [XmlAttribute]
    public float scanDuration;
    [XmlAttribute]
    public float modifierDuration;

    public override bool IsAvailbale()
    {
        if (Singleton.Exists())
        {
            var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
            // Unavailable only when the costume enables autoscan, autoscan of weak points and
            // autoscan of surrender points all together; if any one of them is off, manual scan is
            // offered.
            return !(costumedata.autoscan && costumedata.autoscanWeakPoints && costumedata.autoscanSurrenderPoints);
        }
        else
        {
            return false;
        }
    }

    public override Consumable Create()
    {
        return new ScanAbility(this);
    }
}

public class ScanAbility : ActiveAbility
{
    private float _accuracyModifier;
    private float _timeSpeed;
    private float _damageModifier;
    private float _weakSpotDamageModifier;
    private float _scanDuration;
    private float _modifierDuration;
    private ScanAbilityData _data;

    public ScanAbility(ScanAbilityData data)
        : base(data)
    {
        // Values are copied into fields so upgrades change this instance and leave the data object
        // as loaded.
        _data = data;
        _accuracyModifier = _data.accuracyModifier;
        _timeSpeed = _data.timeSpeed;
        _damageModifier = _data.damageModifier;
        _weakSpotDamageModifier = _data.weakSpotDamageModifier;
        _scanDuration = _data.scanDuration;
        _modifierDuration = _data.modifierDuration;
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }

    public override bool CanBeUsedDuringMovement()
    {
        return true;
    }

    /// <summary>
    /// Deltas are added without clamping, unlike point shooting; a cooldown at or below zero keeps
    /// the recharge time left at 0.
    /// </summary>
    public override void ApplyUpgrade(UpgradeTreeData.StatNodeData upgrade)
    {
        _cooldown += upgrade.scanCooldown;
        _accuracyModifier += upgrade.scanAccuracyModifier;
        _timeSpeed += upgrade.scanTimeSpeed;
        _damageModifier += upgrade.scanDamageModifier;
        _weakSpotDamageModifier += upgrade.scanWeakSpotDamageModifier;
        _scanDuration += upgrade.scanDuration;
        _modifierDuration += upgrade.scanModifierDuration;
    }

    protected override void OnConsume()
    {
        // Only the upgraded field values are passed here; nothing is read from the data at use
        // time.
        Singleton.nui.hud.ActivateScan(_accuracyModifier, _timeSpeed, _damageModifier, _weakSpotDamageModifier, _scanDuration, _modifierDuration);
    }
}
