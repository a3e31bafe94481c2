using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Spawns the enemies and the player's drones of a mission, gives each its target, and keeps which
/// enemies are aiming at the player (snipering) and which grenades are about to go off.
/// </summary>
public class Hive : MonoBehaviour
{
    public class EnemyInfo
    {
        public int id;
        public string name;
        public EnemyData data;
    }

    public readonly List<Character> enemies = new List<Character>();
    public readonly List<Character> drones = new List<Character>();
    public readonly Dictionary<Character, float> snipers = new Dictionary<Character, float>();
    public readonly Dictionary<GrenadeBeacon, float> grenades = new Dictionary<GrenadeBeacon, float>();

    /// <summary>
    /// The index of the enemy in Enemies_Main.
    /// </summary>
    public static int NameToId(string name)
    {
        return Singleton.data.enemies.Keys.ToList().IndexOf(name);
    }

    /// <summary>
    /// Enemies fight the player; the player's drones, the nearest alive enemy.
    /// </summary>
    public static Character GetTarget(Character character)
    {
        if (!(character is Drone))
            return Scene.Player;
        return Scene.Hive.enemies.Where(e => e && e.IsAlive())
            .OrderBy(e => Vector3.Distance(e.transform.position, character.transform.position)).FirstOrDefault();
    }

    public GameObject Spawn(int id, GameObject parent)
    {
        var data = Singleton.data.enemies.Values.ElementAt(id);
        var go = (GameObject)Instantiate(Resources.Load(data.prefab));
        if (parent)
            go.transform.parent = parent.transform;
        var character = go.GetComponent<Character>();
        character.Init(new EnemyInfo { id = id, name = data.id, data = data });
        (character is Drone ? drones : enemies).Add(character);
        return go;
    }

    public GameObject SpawnPlayerDrone(int id, Transform spawnPoint, GameObject parent)
    {
        var go = Spawn(id, parent);
        go.transform.position = spawnPoint.position;
        go.transform.rotation = spawnPoint.rotation;
        return go;
    }

    public void StartSnipering(Character character, float duration)
    {
        snipers[character] = duration;
    }

    public void StopSnipering(Character character)
    {
        snipers.Remove(character);
    }

    public void StartGrenading(GrenadeBeacon beacon, float timeout)
    {
        grenades[beacon] = timeout;
    }

    public void StopGrenading(GrenadeBeacon beacon)
    {
        grenades.Remove(beacon);
    }
}
