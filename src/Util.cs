/*
 * Shared helpers: a natural string order, a clock kept from one server time sync, random rolls,
 * and shortcuts for finding, parenting and placing GameObjects. SyncServerTime must succeed before
 * ReliableUtcNow is read. ChancePerTime keeps one timestamp per owner and key in a static
 * dictionary shared by all callers. FindChildInHierarchy, SetLayer and FindCustomChildren include
 * inactive children and the root itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public static class Util
{
    /// <summary>
    /// Orders strings with their digit runs compared as numbers, so "m2" comes before "m10".
    /// </summary>
    public class NaturalComparer : IComparer<string>
    {
        public int Compare(string a, string b)
        {
            // The capture group keeps digit runs in the split, so text and numbers alternate:
            // "m10" splits to "m", "10", "" and "m2" to "m", "2", "", and 2 < 10 decides.
            var pa = Regex.Split(a ?? "", "([0-9]+)");
            var pb = Regex.Split(b ?? "", "([0-9]+)");
            for (int i = 0; i < Math.Min(pa.Length, pb.Length); i++)
            {
                // Parts compare as numbers only when both parse. A digit run too long for a long,
                // or an empty part, falls back to ordinal comparison.
                int c = long.TryParse(pa[i], out var na) && long.TryParse(pb[i], out var nb)
                    ? na.CompareTo(nb) : string.CompareOrdinal(pa[i], pb[i]);
                if (c != 0)
                    return c;
            }
            // With all shared parts equal, the string with fewer parts sorts first.
            return pa.Length.CompareTo(pb.Length);
        }
    }

    static DateTime? _serverTime;
    static DateTime _syncedAtLocal;

    /// <summary>
    /// Asks the game's server for the time once; ReliableUtcNow then runs on from it.
    /// </summary>
    public static void SyncServerTime()
    {
        // Cleared first so that a failed sync leaves no earlier time in use.
        _serverTime = null;
        if (GameServer.TryGetTime(out var time))
        {
            _serverTime = time;
            _syncedAtLocal = DateTime.UtcNow;
        }
    }

    public static bool IsServerTimeAvailable()
    {
        return _serverTime.HasValue;
    }

    public static DateTime ReliableUtcNow
    {
        // Server time plus the local time elapsed since the sync. Value throws while no sync has
        // succeeded, so check IsServerTimeAvailable first.
        get { return _serverTime.Value + (DateTime.UtcNow - _syncedAtLocal); }
    }

    /// <summary>
    /// value give or take up to randomness, never below zero.
    /// </summary>
    public static float ApplyRandomness(float value, float randomness)
    {
        // E.g. value 5 with randomness 10 draws from -5 to 15, and a negative result is clamped to
        // 0.
        return Mathf.Max(0, value + Random.Range(-randomness, randomness));
    }

    public static bool Chance(float percent)
    {
        return Random.Range(0f, 100f) < percent;
    }

    static readonly Dictionary<(object, string), float> _chanceTimes = new Dictionary<(object, string), float>();

    /// <summary>
    /// Rolls Chance(percent) at most once every interval seconds for each owner and key.
    /// </summary>
    public static bool ChancePerTime(float percent, object owner, string key, float interval)
    {
        // The timestamp is stored before rolling, so a failed roll still blocks that owner and key
        // for interval seconds; the first call always rolls.
        if (_chanceTimes.TryGetValue((owner, key), out var last) && Time.time - last < interval)
            return false;
        _chanceTimes[(owner, key)] = Time.time;
        return Chance(percent);
    }

    public static Color ColorFromBytes(byte r, byte g, byte b, byte a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static T RandomFrom<T>(IEnumerable<T> items)
    {
        var list = items.ToList();
        // The list must not be empty, since index 0 of an empty list throws.
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomByWeights<T>(Dictionary<T, float> weights)
    {
        // Walks the weights in enumeration order, subtracting each. E.g. with weights 1 then 3, a
        // roll of 2.5 skips the first (2.5 ≥ 1) and picks the second (1.5 < 3).
        var roll = Random.Range(0f, weights.Values.Sum());
        foreach (var pair in weights)
        {
            if (roll < pair.Value)
                return pair.Key;
            roll -= pair.Value;
        }
        // Reached when the roll is not below any remaining weight, as when it lands exactly on the
        // total; it takes the last key with positive weight.
        return weights.Keys.Last(k => weights[k] > 0);
    }

    public static Vector3 RandomInCircle()
    {
        var angle = Random.Range(0f, 2 * Mathf.PI);
        // The square root spreads points evenly over the unit disc's area; the point lies in the
        // XY plane.
        return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * Mathf.Sqrt(Random.value);
    }

    /// <summary>
    /// An angle in degrees brought into -180..180.
    /// </summary>
    public static float NormAngle(float angle)
    {
        // E.g. 270 becomes -90.
        return Mathf.DeltaAngle(0, angle);
    }

    public static Vector3 ZeroY(Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static string WithoutPrefix(string s, string prefix)
    {
        return s.StartsWith(prefix) ? s.Substring(prefix.Length) : s;
    }

    public static T FirstOfType<T, TBase>(IEnumerable<TBase> items) where T : class, TBase
    {
        return items.OfType<T>().FirstOrDefault();
    }

    public static T GetCachedOrLoad<T>(ref T cache, string path) where T : Object
    {
        // UnityEngine.Object's equality makes a destroyed cached asset compare equal to null, so
        // it is loaded again.
        if (cache == null)
            cache = Resources.Load<T>(path);
        return cache;
    }

    /// <summary>
    /// Asset bundles are not shipped apart, so every asset comes from Resources.
    /// </summary>
    public static T LoadFromResourcesOrBundles<T>(string bundlesPath, string name) where T : Object
    {
        return Resources.Load<T>(name);
    }

    public static GameObject FindChildInHierarchy(GameObject root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).Where(t => t.name == name).Select(t => t.gameObject).FirstOrDefault();
    }

    public static GameObject FindChildInHierarchy(Component root, string name)
    {
        return FindChildInHierarchy(root.gameObject, name);
    }

    /// <summary>
    /// The root object at a path such as "/Drones", created when missing.
    /// </summary>
    public static GameObject FindOrCreate(string path)
    {
        var name = path.TrimStart('/');
        // Only root objects match, and a missing one is created at the root; "/Drones" looks for a
        // root named Drones.
        var found = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.parent == null && t.name == name);
        return found ? found.gameObject : new GameObject(name);
    }

    public static GameObject AttachInstantiated(GameObject parent, string prefab)
    {
        var go = (GameObject)Object.Instantiate(Resources.Load(prefab));
        SetParentAndReset(go, parent);
        return go;
    }

    public static GameObject SetParent(GameObject child, GameObject parent)
    {
        child.transform.parent = parent.transform;
        return child;
    }

    public static Transform SetParentAndReset(Transform child, Transform parent)
    {
        child.parent = parent;
        // Local values are reset after parenting, so the child sits at the parent's origin with no
        // rotation and unit scale.
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
        return child;
    }

    public static GameObject SetParentAndReset(GameObject child, GameObject parent)
    {
        SetParentAndReset(child.transform, parent.transform);
        return child;
    }

    public static GameObject MoveTo(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        return go;
    }

    public static GameObject MoveToLocal(GameObject go, Vector3 localPosition, Quaternion localRotation)
    {
        go.transform.localPosition = localPosition;
        go.transform.localRotation = localRotation;
        return go;
    }

    public static void SetScale(Transform t, float x, float y, float z)
    {
        t.localScale = new Vector3(x, y, z);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        foreach (var t in go.GetComponentsInChildren<Transform>(true))
            t.gameObject.layer = layer;
    }

    public static GameObject GetParent(this GameObject go)
    {
        return go.transform.parent ? go.transform.parent.gameObject : null;
    }

    public static IEnumerable<GameObject> FindCustomChildren(this Component root, Func<GameObject, bool> predicate)
    {
        return root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(predicate);
    }
}
