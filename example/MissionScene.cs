using UnityEngine;

/// <summary>
/// The objects a mission scene file holds, made as the engine makes them when it loads the scene:
/// the scene root with its hive and effects, the camera, the mission with a task (two places for
/// the Chicken and a spawn point for the player's drones), and the player at a cover.
/// </summary>
public static class MissionScene
{
    public static Player Load()
    {
        var root = new GameObject("Scene");
        root.AddComponent<Scene>();
        root.AddComponent<Hive>();
        root.AddComponent<EffectsManager>();
        Util.MoveTo(new GameObject("Camera"), new Vector3(0, 2, -3)).AddComponent<GameCamera>();

        var mission = new GameObject("Mission").AddComponent<Mission>();
        var task = Util.SetParent(new GameObject("Task"), mission.gameObject);
        task.AddComponent<MissionTask>();
        Util.SetParent(Util.MoveTo(new GameObject("PlaceLeft"), new Vector3(-8, 0, 24)), task).AddComponent<ChickenPlace>();
        Util.SetParent(Util.MoveTo(new GameObject("PlaceRight"), new Vector3(8, 0, 24)), task).AddComponent<ChickenPlace>();
        Util.SetParent(Util.MoveTo(new GameObject("PlayerDroneSpawn"), new Vector3(1, 2, -1)), task);

        var cover = Util.MoveTo(new GameObject("Cover"), new Vector3(0, 0, 1)).AddComponent<Cover>();
        var player = new GameObject("Player").AddComponent<Player>();
        player.cover = cover;
        return player;
    }
}
