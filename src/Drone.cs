using UnityEngine;

/// <summary>
/// A friendly drone: for its lifetime it fires at the enemy that the hive gives it.
/// </summary>
public class Drone : Character
{
    public float dps = 50f;
    public float secondaryDps = 80f;
    public float lifetime = 20f;
    public float dpsFactor = 1f;
    public bool useSecondaryWeapon;

    protected override void Start()
    {
        base.Start();
        Destroy(gameObject, lifetime);
    }

    protected override void OnUpdate(CharState state)
    {
        base.OnUpdate(state);
        var target = Hive.GetTarget(this);
        if (IsAlive() && target)
            target.Damage((useSecondaryWeapon ? secondaryDps : dps) * dpsFactor * Time.deltaTime, new DamageInfo());
    }
}
