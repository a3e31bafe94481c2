/*
 * Medkit consumable that heals the player over time by attaching a HumanHealer set to the
 * configured amount and duration, and shows that amount on the HUD. It can be used while moving,
 * but only when the player is below 99 percent of max health.
 */
using UnityEngine;
using System.Xml.Serialization;
using Zenmetor.Localization;

[XmlType("medkit")]
public class MedkitConsumableData : ConsumableData
{
    [XmlAttribute]
    public float healthToHeal;
    [XmlAttribute]
    public float duration;

    public override Consumable Create()
    {
        return new MedkitConsumable(this);
    }
}

public class MedkitConsumable : Consumable
{
    private MedkitConsumableData _data;

    public MedkitConsumable(MedkitConsumableData data)
        : base(data)
    {
        _data = data;
    }

    public override bool CanBeUsedDuringMovement()
    {
        return true;
    }

    protected override void OnConsume()
    {
        var healer = Scene.Player.gameObject.AddComponent<HumanHealer>();
        healer.HealthToHeal = _data.healthToHeal;
        healer.Duration = _data.duration;
        // No particle effect is given, so the healer skips creating one.
        healer.HealEffect = null;
        Singleton.nui.hud.ShowInfo(string.Format(Strings.GetString("Healing {0} hp"), _data.healthToHeal));
    }

    public override bool IsReadyToConsume()
    {
        bool needHealthRestore = false;
        
        // Example: with 200 max health the medkit is usable only below 198 health.
        if (Scene.Player.health < Scene.Player.healthTotal * 0.99f)
            needHealthRestore = true;
        
        return base.IsReadyToConsume() && needHealthRestore;
    }
}
