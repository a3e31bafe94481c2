using UnityEngine;

public class DamageInfo
{
}

/// <summary>
/// A shot that hit: what, where, and how near a weak spot counts as hitting it.
/// </summary>
public class HitInfo : DamageInfo
{
    public GameObject hitObject;
    public Vector3 hitPoint;
    public float weakSpotDistance = 0.5f;
}
