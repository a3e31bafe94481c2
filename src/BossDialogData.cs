/// <summary>
/// Serializable line of boss dialog, tied to a boss by name.
/// </summary>
public class BossDialogData : BaseData
{
    public string boss;
    public int moment;
    public int num;
    public int speaker;
    public string text;
}
