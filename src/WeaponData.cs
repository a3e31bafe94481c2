using System.Linq;
using UnityEngine;

/// <summary>
/// A row of the Weapons sheets. Its upgrade tree has the weapon's name.
/// </summary>
public class WeaponData : BaseData
{
    public string name;
    public float damage;
    /// <summary>Shots a second.</summary>
    public float rate = 1f;

    float? _baseDamage;

    /// <summary>
    /// A new weapon object named after the row.
    /// </summary>
    public Weapon Create()
    {
        var weapon = (Weapon)new GameObject(name).AddComponent(this is LauncherData ? typeof(Launcher) : typeof(Weapon));
        weapon.data = this;
        return weapon;
    }

    /// <summary>
    /// The completed nodes of the weapon's tree add their damage to the table's value.
    /// </summary>
    public void RefreshUpgrades()
    {
        _baseDamage = _baseDamage ?? damage;
        damage = _baseDamage.Value + UpgradeTreeData.GetCompletedNodes<UpgradeTreeData.WeaponNodeData>(name, name).Sum(n => n.damage);
    }
}

public class FirearmData : WeaponData
{
}

public class LauncherData : WeaponData
{
    /// <summary>Rockets a salvo.</summary>
    public int launches = 1;
}
