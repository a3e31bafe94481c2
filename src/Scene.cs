/*
 * Gives static access to a mission's parts, each property searching the loaded scene anew on every
 * read, so a caller gets null when that component is not loaded.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The component of a mission scene's root. Its parts are found in the loaded scene.
/// </summary>
public class Scene : MonoBehaviour
{
    public static bool Exists()
    {
        // Unity's Object-to-bool conversion turns the found component, or null, into true or
        // false.
        return FindObjectOfType<Scene>();
    }

    public static Player Player { get { return FindObjectOfType<Player>(); } }
    public static Hive Hive { get { return FindObjectOfType<Hive>(); } }
    public static Mission Mission { get { return FindObjectOfType<Mission>(); } }
    public static EffectsManager EffectsManager { get { return FindObjectOfType<EffectsManager>(); } }
    public static GameCamera Camera { get { return FindObjectOfType<GameCamera>(); } }

    public static bool HasAnyAliveEnemy
    {
        // The e && test skips destroyed or null entries before IsAlive is called.
        get { return Hive.enemies.Any(e => e && e.IsAlive()); }
    }

    public static bool HasAnyAliveFriendlyDrones
    {
        get { return Hive.drones.Any(d => d && d.IsAlive()); }
    }
}
