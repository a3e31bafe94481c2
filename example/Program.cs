// The host example: it does Unity's part and no more. It loads the boot scene (the object with the
// start component), then a mission scene, spawns the boss through the hive and steps frames,
// printing what Debug.Log prints and, each second, what the boss is doing.
using UnityEngine;

class Program
{
    static void Main()
    {
        new GameObject("Boot").AddComponent<Singleton>();
        Engine.Run(2f);

        var player = MissionScene.Load();
        player.health = player.healthTotal = 100000;
        var chicken = Scene.Hive.Spawn(Hive.NameToId("chicken"), null).GetComponent<Chicken>();
        Util.MoveTo(chicken.gameObject, new Vector3(0, 0, 40));
        chicken.transform.forward = -Vector3.forward;

        for (int second = 1; second <= 40; second++)
        {
            Engine.Run(1f);
            var with = chicken.IsShootingWithMachinegun() ? "machinegun" : chicken.IsShootingWithCannon() ? "cannon" : chicken.IsShootingWithRockets() ? "rockets" : "";
            Debug.Log(string.Format("{0,2} s  boss: {1,-10}{2,-11} at {3}  player health: {4}", second, chicken.state.GetType().Name, with, chicken.transform.position, player.health));
        }
    }
}
