using UnityEngine;

/// <summary>
/// A grenade or rocket: Action explodes it, with full damage within ActionInnerRadius, falling off
/// to nothing ActionRadius further out. It goes off by itself timeout seconds after it started.
/// </summary>
public class ExplosiveProjectile : MonoBehaviour
{
    public float timeout = 3f;
    public float damage = 100f;
    public float ActionInnerRadius = 1f;
    public float ActionRadius = 3f;
    public int NumCollisions;
    float _startTime;

    void Start()
    {
        _startTime = Time.time;
    }

    void Update()
    {
        if (Time.time - _startTime >= timeout)
            Action();
    }

    public void Action()
    {
        foreach (var target in FindObjectsOfType<Character>())
        {
            var distance = Vector3.Distance(target.transform.position, transform.position);
            var falloff = 1f - Mathf.Clamp01((distance - ActionInnerRadius) / ActionRadius);
            if (falloff > 0)
                target.Damage(damage * falloff, new DamageInfo());
        }
        Destroy(gameObject);
    }
}
