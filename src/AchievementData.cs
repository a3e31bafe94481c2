/*
 * Serializable record for an achievement; it adds its own fields to the base data.
 */
using System.Xml.Serialization;

public class AchievementData : BaseData
{
    public string gcId;
    public AchievementType type = AchievementType.Invalid;
    public string param;
    public int maxValue = 1;
    public bool isBinary = true;
    public string name;
    public string description;
}
