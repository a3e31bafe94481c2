/*
 * Attached to a grenade projectile, it shows a beacon effect, tells the hive each frame whether
 * the grenade has reached its target, and triggers the explosion when any of three conditions
 * holds.
 */
using UnityEngine;

public class GrenadeBeacon : MonoBehaviour
{
    public GameObject beaconEffect;
    private GameObject effect;
    [System.NonSerialized]
    public Vector3 flyingTo;
    [System.NonSerialized]
    public bool explodeOnContanct;

    public float attractionDistance = 12.0f;

    void Start()
    {
        // The effect is parented at the grenade's origin so it travels with it.
        effect = Instantiate(beaconEffect) as GameObject;
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
    }

    void OnDestroy()
    {
        // Makes the hive stop tracking this grenade once it is destroyed, as long as a scene still
        // exists.
        if (Scene.Exists())
        {
            Scene.Hive.StopGrenading(this);
        }
    }

    void Update()
    {
        var ep = GetComponent<ExplosiveProjectile>();
        if (Vector3.Distance(transform.position, flyingTo) < 1.0f)
        {
            // Within 1 unit of the target the hive is told to start grenading with the projectile
            // timeout; otherwise it is told to stop, on every frame.
            Scene.Hive.StartGrenading(this, ep.timeout);
        }
        else
        {
            Scene.Hive.StopGrenading(this);
        }

        // Explodes on any collision when contact explosion is set, when an active defense field
        // has the player inside the inner radius, or on reaching the target (within 0.1) while the
        // player is beyond inner radius plus outer radius plus player radius.
        if ((explodeOnContanct && ep.NumCollisions > 0) ||
            (Scene.Player.IsDefenseFieldActive() &&
                Vector3.Distance(transform.position, Scene.Player.transform.position) < ep.ActionInnerRadius) ||
            (Vector3.Distance(transform.position, flyingTo) < 0.1f && Vector3.Distance(transform.position, Scene.Player.transform.position) > ep.ActionInnerRadius + ep.ActionRadius + Scene.Player.Radius()))
        {
            ep.Action();
        }
    }
}
