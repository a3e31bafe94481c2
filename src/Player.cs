using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The player in a mission: its consumables and the abilities they activate.
/// </summary>
public class Player : Human
{
    public float shotDamage = 100f;
    public List<Consumable> consumables;

    float _defenseFieldEnd;
    float _defenseFieldHP;

    /// <summary>
    /// Creates the consumables that the equipped costume allows, upgraded with the stats summary.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        consumables = Singleton.data.consumables.Values.Select(d => d.Create()).Where(c => c.IsAvailable()).ToList();
        foreach (var consumable in consumables)
        {
            consumable.ApplyUpgrade(Singleton.data.statsUpgradeSumNode);
            consumable.Init(this);
        }
    }

    public float Radius()
    {
        return 0.5f;
    }

    public void ActivateDefenseField(float duration, float hp)
    {
        _defenseFieldEnd = Time.time + duration;
        _defenseFieldHP = hp;
    }

    public bool IsDefenseFieldActive()
    {
        return Time.time < _defenseFieldEnd && _defenseFieldHP > 0;
    }

    /// <summary>
    /// An active defense field takes the damage until its HP are spent.
    /// </summary>
    protected override float ModifyDamage(float damage, DamageInfo info)
    {
        if (IsDefenseFieldActive())
        {
            var absorbed = Mathf.Min(damage, _defenseFieldHP);
            _defenseFieldHP -= absorbed;
            damage -= absorbed;
        }
        return base.ModifyDamage(damage, info);
    }

    /// <summary>
    /// For duration, the enemies and the covers take the given damage a second.
    /// </summary>
    public void ActivateHostileResponse(float duration, float damageVsEnemies, float damageVsCovers)
    {
        gameObject.AddComponent<MiniScript>().Charge(duration, null, null, delegate(MiniScript s)
        {
            DamageInReach(transform.position, float.MaxValue, damageVsEnemies * Time.deltaTime, damageVsCovers * Time.deltaTime, 0, null);
        });
    }

    /// <summary>
    /// A wall spreads from the player at speed from initialRadius to maxRadius, hitting each enemy,
    /// cover and destructible once as it passes.
    /// </summary>
    public void ActivatePulseWall(float initialRadius, float speed, float maxRadius, float coversDamage, float enemiesDamage, float destructiblesDamage, int colorIndex)
    {
        var center = transform.position;
        var hit = new HashSet<Object>();
        new GameObject("PulseWall" + colorIndex).AddComponent<MiniScript>().Charge((maxRadius - initialRadius) / speed, null, null,
            delegate(MiniScript s) { DamageInReach(center, initialRadius + speed * s.elapsed, enemiesDamage, coversDamage, destructiblesDamage, hit); },
            delegate(MiniScript s)
            {
                DamageInReach(center, maxRadius, enemiesDamage, coversDamage, destructiblesDamage, hit);
                Destroy(s.gameObject);
            });
    }

    /// <summary>
    /// rocketsPerTarget rockets of baseDamage at each alive enemy.
    /// </summary>
    public void ActivateRocketStrike(float baseDamage, int rocketsPerTarget)
    {
        foreach (var enemy in Scene.Hive.enemies.Where(e => e && e.IsAlive()).ToList())
        {
            for (int i = 0; i < rocketsPerTarget; i++)
                enemy.Damage(baseDamage, new DamageInfo());
        }
    }

    void DamageInReach(Vector3 center, float radius, float enemiesDamage, float coversDamage, float destructiblesDamage, HashSet<Object> hit)
    {
        var enemies = Scene.Hive.enemies.Where(e => e && e.IsAlive()).Cast<Component>();
        var others = FindObjectsOfType<Destructible>().Where(d => d != cover);
        foreach (var target in enemies.Concat(others).ToList())
        {
            if (Vector3.Distance(target.transform.position, center) > radius || (hit != null && !hit.Add(target)))
                continue;
            if (target is Character)
                ((Character)target).Damage(enemiesDamage, new DamageInfo());
            else
                ((Destructible)target).Damage(target is Cover ? coversDamage : destructiblesDamage);
        }
    }
}
