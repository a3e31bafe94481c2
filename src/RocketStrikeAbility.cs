/*
 * Rocket strike ability, available only with a costume that unlocks it. Its cooldown comes from
 * the costume alone, and using it fires the player's rocket strike with the XML base damage and
 * rockets per valid target.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("rocketStrike")]
public class RocketStrikeAbilityData : ConsumableData
{
    [XmlAttribute]
    public float baseDamage;
    [XmlAttribute]
    public int rocketsPerValidTarget;

    public override bool IsAvailbale()
    {
        // Without the singleton there is no costume data, so the ability is unavailable.
        if (Singleton.Exists())
        {
            var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
            return costumedata.rocketStrikeUnlock;
        }
        else
        {
            return false;
        }
    }

    public override Consumable Create()
    {
        return new RocketStrikeAbility(this);
    }
}

public class RocketStrikeAbility : ActiveAbility
{
    private RocketStrikeAbilityData _data;

    public RocketStrikeAbility(RocketStrikeAbilityData data)
        : base(data)
    {
        _data = data;
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        if (costumedata.rocketStrikeUnlock)
        {
            _cooldown = costumedata.rocketStrikeCooldown;
            // Backdated to the costume cooldown so the ability starts ready; without the unlock, a
            // zero cooldown leaves it always recharged.
            _lastConsumeTime = Time.time - _cooldown;
        }
        else
        {
            _cooldown = 0;
        }
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }

    protected override void OnConsume()
    {
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        Scene.Player.ActivateRocketStrike(_data.baseDamage, _data.rocketsPerValidTarget);
    }
}
