/// <summary>
/// Serializable record for a boss, with tier, order and image fields.
/// </summary>
public class BossData : BaseData
{
    public int tier;
    public int order;
    public string name;
    public string image;
    public bool isWide;
}
