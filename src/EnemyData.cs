using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// A row of Enemies_Main. The t* columns are the fight's phase times in seconds, the r* columns how
/// far each may vary.
/// </summary>
public class EnemyData : BaseData
{
    public string id;
    public string prefab;
    public float health;
    public float recoverChance;
    public float tBeforeShoot;
    public float tPreShoot;
    public float rPreShoot;
    public float tShoot;
    public float rShoot;
    public float tPostShoot;
    public float rPostShoot;
    public float tAfterShoot;
    public float tCovered;
    public float rCovered;
    /// <summary>Groups of values, "group:v0,v1,...;other:..."</summary>
    public string parameters;

    public T GetParam<T>(string group, int index, T defaultValue)
    {
        var values = (parameters ?? "").Split(';').Select(g => g.Split(':')).FirstOrDefault(g => g[0] == group && g.Length > 1)?[1].Split(',');
        if (values == null || index >= values.Length || values[index].Length == 0)
            return defaultValue;
        return (T)Convert.ChangeType(values[index], typeof(T), CultureInfo.InvariantCulture);
    }
}
