/*
 * Pulse wall ability, available only with a costume that unlocks it. Starting and maximum radius
 * come from the XML, while movement speed, damage per target type, color and extra cooldown come
 * from the costume. The cooldown is the XML value plus the costume bonus.
 */
using UnityEngine;
using System.Xml.Serialization;

/// Pulse Wall causes damage to covers, enemies and destructible objects in range.
[XmlType("pulseWall")]
public class PulseWallConsumableData : ConsumableData
{
    [XmlAttribute]
    public float initialRadius;
    [XmlAttribute]
    public float maxRadius;

    public override bool IsAvailbale()
    {
        // Without the singleton there is no costume data, so the ability is unavailable.
        if (Singleton.Exists())
        {
            var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
            return costumedata.pulseWallUnlock;
        }
        else
        {
            return false;
        }
    }

    public override Consumable Create()
    {
        return new PulseWallAbility(this);
    }
}

public class PulseWallAbility : ActiveAbility
{
    private PulseWallConsumableData _data;

    public PulseWallAbility(PulseWallConsumableData data)
        : base(data)
    {
        _data = data;
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        if (costumedata.pulseWallUnlock)
        {
            _cooldown = _data.cooldown + costumedata.pulseWallCooldown;
            // Example: XML cooldown 20 plus costume bonus 5 gives 25, backdated so the first use
            // is ready.
            _lastConsumeTime = Time.time - _cooldown;
        }
        else
        {
            _cooldown = _data.cooldown;
        }
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }

    protected override void OnConsume()
    {
        // Costume values are read at use time, so the currently equipped costume decides speed,
        // damage and color.
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        Scene.Player.ActivatePulseWall(_data.initialRadius, costumedata.pulseWallMovingSpeed, _data.maxRadius,
            costumedata.pulseWallCoversDamage, costumedata.pulseWallEnemiesDamage, costumedata.pulseWallDestructiblesDamage, costumedata.pulseWallColorIndex);
    }
}
