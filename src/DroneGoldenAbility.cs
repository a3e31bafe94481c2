/*
 * Golden drone ability, available only with a costume that unlocks it. It spawns two golden
 * friendly drones the same way as the drone consumable, but each drone is given a damage factor
 * and an ammo choice taken from the costume. Its cooldown is the XML value plus the costume's
 * extra cooldown, and it needs a living enemy and no living friendly drone.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("goldenDrones")]
public class GoldenDronesConsumableData : ConsumableData
{
    public override bool IsAvailbale()
    {
        if (Singleton.Exists())
        {
            var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
            return costumedata.goldenDrones;
        }
        else
        {
            return false;
        }
    }

    public override Consumable Create()
    {
        return new GoldenDronesAbility(this);
    }
}

public class GoldenDronesAbility : ActiveAbility
{
    private const int dronesCount = 2;

    private GoldenDronesConsumableData _data;

    public GoldenDronesAbility(GoldenDronesConsumableData data)
        : base(data)
    {
        _data = data;

        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        if (costumedata.goldenDrones)
        {
            // Example: XML cooldown 30 and costume bonus 10 give 40, and the last use is backdated
            // by 40 so the ability starts ready.
            _cooldown = _data.cooldown + costumedata.goldenDronesCooldown;
            _lastConsumeTime = Time.time - _cooldown;
        }
        else
        {
            // Without the unlock, the backdated time set by the base constructor already matches
            // this cooldown.
            _cooldown = _data.cooldown;
        }

    }

    public override bool IsReadyToConsume()
    {
        return base.IsReadyToConsume() && Scene.HasAnyAliveEnemy && !Scene.HasAnyAliveFriendlyDrones;
    }

    public override bool CanBeUsedDuringMovement()
    {
        return true;
    }

    GameObject AdjustDroneDamage(GameObject droneGO, float dpsFactor, bool switchAmmoType)
    {
        // Expects the spawned object to carry a Drone component; the object is returned so the
        // caller can chain into its transform.
        var drone = droneGO.GetComponent<Drone>();
        drone.dpsFactor = dpsFactor;
        drone.useSecondaryWeapon = switchAmmoType;
        return droneGO;
    }

    protected override void OnConsume()
    {
        var spawns = Scene.Mission.GetCurrentTask().GetPlayerDroneSpawns();
        var id = Hive.NameToId("golden_drone_friend");
        var parent = Util.FindOrCreate("/DroneConsumable");
        // The costume modifier adds to 1: a modifier of 0.25 gives drones a damage factor of 1.25.
        float damageMultiplier = 1.0f + Singleton.playerInfo.costumes.GetEquippedCostumeData().goldenDronesDamageMod;
        // Any positive ammo type switches the drones to their secondary weapon.
        bool switchAmmoTypes = Singleton.playerInfo.costumes.GetEquippedCostumeData().goldenDronesAmmoType > 0;

        if (spawns.Count > 0)
        {
            for (int i = 0; i < dronesCount; i++)
            {
                // Spawn points are reused cyclically, as in the drone consumable.
                AdjustDroneDamage(Scene.Hive.SpawnPlayerDrone(id, spawns[i % spawns.Count], parent), damageMultiplier, switchAmmoTypes);
            }
        }
        else
        {
            for (int i = 0; i < dronesCount; i++)
            {
                var droneTransform = AdjustDroneDamage(Scene.Hive.Spawn(id, parent), damageMultiplier, switchAmmoTypes).transform;
                if (droneTransform != null)
                {
                    var dir = Scene.Mission.FightingDir();
                    // Same fallback placement as the drone consumable, so both golden drones share
                    // one spot.
                    droneTransform.position = Scene.Mission.FightingPos(Mission.CoverFilter.Player) + 2 * Vector3.up - 2.5f * dir;
                    droneTransform.forward = dir;
                }
            }
        }
    }
}
