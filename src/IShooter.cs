using UnityEngine;

/// <summary>
/// What a weapon asks of its owner.
/// </summary>
public interface IShooter
{
    Vector3 ShootingTo();
    Character ShootingToCharacter();
    Transform GetMuzzle(Weapon weapon, int barrel);
    bool IsInCover();
    void OnWeaponShot();
    bool TakePlannedHit(float damage);
}
