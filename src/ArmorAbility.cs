/*
 * Passive armor ability that raises its owner's maximum and current health by the configured
 * amount, plus any upgrade bonuses added before Init runs.
 */
using UnityEngine;
using System.Xml.Serialization;

/// Increases player max health
[XmlType("armor")]
public class ArmorAbilityData : ConsumableData
{
    [XmlAttribute]
    public float health;

    public override Consumable Create()
    {
        return new ArmorAbility(this);
    }
}

public class ArmorAbility : PassiveAbility
{
    private ArmorAbilityData _data;
    private float _health;

    public ArmorAbility(ArmorAbilityData data)
        : base(data)
    {
        _data = data;
        _health = _data.health;
    }

    public override void ApplyUpgrade(UpgradeTreeData.StatNodeData upgrade)
    {
        _health += upgrade.playerHealth;
    }

    public override void Init(Player player)
    {
        base.Init(player);

        // Both totals rise so the new capacity starts filled; upgrades applied after Init only
        // change _health and never reach the owner.
        owner.healthTotal += _health;
        owner.health += _health;
    }
}
