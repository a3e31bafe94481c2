using UnityEngine;

/// <summary>
/// A weapon of a shooter: while its owner fires it, it shoots at the owner's target at its rate.
/// </summary>
public class Weapon : MonoBehaviour
{
    public WeaponData data;
    public float damageMod = 1f;
    protected IShooter owner;
    bool _firing;
    float _lastShotTime = float.MinValue;

    public void SetOwner(IShooter shooter)
    {
        owner = shooter;
    }

    /// <summary>
    /// Fires this frame.
    /// </summary>
    public void Fire()
    {
        _firing = true;
    }

    public bool IsShooting()
    {
        return _firing;
    }

    protected virtual void Update()
    {
        if (_firing && Time.time - _lastShotTime >= 1f / data.rate)
        {
            _lastShotTime = Time.time;
            Shoot();
        }
        _firing = false;
    }

    protected virtual void Shoot()
    {
        owner.OnWeaponShot();
        var target = owner.ShootingToCharacter();
        var damage = data.damage * damageMod;
        if (target && owner.TakePlannedHit(damage))
            target.Damage(damage, new HitInfo { hitObject = target.gameObject, hitPoint = owner.ShootingTo() });
    }
}
