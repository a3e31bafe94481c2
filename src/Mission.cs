using System.Linq;
using UnityEngine;

/// <summary>
/// The mission of a scene: its tasks (children), and where and which way the player fights.
/// </summary>
public class Mission : MonoBehaviour
{
    public enum CoverFilter
    {
        Player,
    }

    public float preShootTimeMod;

    public MissionTask GetCurrentTask()
    {
        return GetComponentsInChildren<MissionTask>().FirstOrDefault();
    }

    public float PreShootTimeMod(bool forSniper)
    {
        return preShootTimeMod;
    }

    /// <summary>
    /// The way the player faces.
    /// </summary>
    public Vector3 FightingDir()
    {
        return Util.ZeroY(Scene.Player.transform.forward).normalized;
    }

    public Vector3 FightingPos(CoverFilter filter)
    {
        return Scene.Player.cover ? Scene.Player.cover.transform.position : Scene.Player.transform.position;
    }
}
