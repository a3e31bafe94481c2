/*
 * Drone consumable that spawns two friendly drones; it can be used while moving, but only when an
 * enemy is alive and no friendly drone is. Drones go to the current task's player drone spawn
 * points when any exist, otherwise they are placed relative to the fighting position.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("drone")]
public class DroneConsumableData : ConsumableData
{
    public override Consumable Create()
    {
        return new DroneConsumable(this);
    }
}

public class DroneConsumable : Consumable
{
    public const int dronesTotal = 2;

    private DroneConsumableData _data;

    public DroneConsumable(DroneConsumableData data)
        : base(data)
    {
        _data = data;
    }

    public override bool IsReadyToConsume()
    {
        return base.IsReadyToConsume() && Scene.HasAnyAliveEnemy && !Scene.HasAnyAliveFriendlyDrones;
    }

    public override bool CanBeUsedDuringMovement()
    {
        return true;
    }

    protected override void OnConsume()
    {
        var spawns = Scene.Mission.GetCurrentTask().GetPlayerDroneSpawns();
        var id = Hive.NameToId("drone_friend");
        var parent = Util.FindOrCreate("/DroneConsumable");
        if (spawns.Count > 0)
        {
            for (int i = 0; i < dronesTotal; i++)
            {
                // Spawn points are reused cyclically: with one point both drones share it, with
                // three only the first two are used.
                Scene.Hive.SpawnPlayerDrone(id, spawns[i % spawns.Count], parent);
            }
        }
        else
        {
            for (int i = 0; i < dronesTotal; i++)
            {
                // Without spawn points both drones get the same spot, 2 units above and 2.5 units
                // behind the player-side fighting position along the fighting direction, facing
                // that direction.
                var droneTransform = Scene.Hive.Spawn(id, parent).transform;
                if (droneTransform != null)
                {
                    var dir = Scene.Mission.FightingDir();
                    droneTransform.position = Scene.Mission.FightingPos(Mission.CoverFilter.Player) + 2 * Vector3.up - 2.5f * dir;
                    droneTransform.forward = dir;
                }
            }
        }
    }
}
