/// <summary>
/// Holds only the Side enum, naming top, center and bottom.
/// </summary>
public class UIAnchorCustom
{
    public enum Side
    {
        Top,
        Center,
        Bottom,
    }
}
