/// <summary>
/// The home screen. Opening it shows what the quests held back for it.
/// </summary>
public class BaseHomeScreen : NUIWindow
{
    protected override void OnActivate()
    {
        base.OnActivate();
        GQuestWrapper.Instance.ProcessBackLog();
    }
}
