using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A stage of a mission. Its children named PlayerDroneSpawn are where the player's drones appear.
/// </summary>
public class MissionTask : MonoBehaviour
{
    public List<Transform> GetPlayerDroneSpawns()
    {
        return GetComponentsInChildren<Transform>().Where(t => t.name == "PlayerDroneSpawn").ToList();
    }
}
