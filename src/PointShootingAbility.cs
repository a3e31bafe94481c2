/*
 * Point shooting ability: upgrades adjust its cooldown, damage modifier, taps and duration, and
 * using it passes those values plus the boss modifier to the HUD. It needs at least one living
 * enemy.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("pointShooting")]
public class PointShootingAbilityData : ConsumableData
{
    [XmlAttribute]
    public float damageModifier;
    [XmlAttribute]
    public float damageModifierBoss;
    [XmlAttribute]
    public int taps;
    [XmlAttribute]
    public float duration;

    public override Consumable Create()
    {
        return new PointShootingAbility(this);
    }
}

public class PointShootingAbility : ActiveAbility
{
    private float _damageModifier;
    private int _taps;
    private float _duration;
    private PointShootingAbilityData _data;

    public PointShootingAbility(PointShootingAbilityData data)
        : base(data)
    {
        _data = data;
        _damageModifier = _data.damageModifier;
        _taps = _data.taps;
        _duration = _data.duration;
    }

    public override void ApplyUpgrade(UpgradeTreeData.StatNodeData upgrade)
    {
        _cooldown += upgrade.pointShootingCooldown;
        _damageModifier += upgrade.pointShootingDamageModifier;
        _taps += upgrade.pointShootingTaps;
        _duration += upgrade.pointShootingDuration;

        // Negative upgrade deltas cannot push cooldown or duration below zero; damage modifier and
        // taps are not clamped.
        _cooldown = Mathf.Max(0, _cooldown);
        _duration = Mathf.Max(0, _duration);
    }

    protected override void OnConsume()
    {
        // The boss modifier comes straight from data, so upgrades leave it unchanged.
        Singleton.nui.hud.ActivatePointShooting(_duration, _taps, _damageModifier, _data.damageModifierBoss);
    }

    public override bool IsReadyToConsume()
    {
        return base.IsReadyToConsume() && Scene.HasAnyAliveEnemy;
    }
}
