/// <summary>
/// A popup with a title, a text and buttons that close it.
/// </summary>
public class InfoPopup : BasePopup
{
    public UILabel titleLabel;
    public UILabel textLabel;

    public static InfoPopup Open()
    {
        return NUIWindow.Open<InfoPopup>();
    }

    public void Init(string title, string text)
    {
        // The title spans the popup's full width, placed 60 units below the background's top; the
        // text label is 100 narrower.
        titleLabel = AttachLabel(48, width);
        titleLabel.text = title;
        LayoutAbsolute(titleLabel, UIAnchorCustom.Side.Top, 0, -60, _background);
        textLabel = AttachLabel(34, width - 100);
        textLabel.text = text;
    }

    public UIMainButton AddButton(string text)
    {
        var button = AttachPrefab<UIMainButton>("MainButton", transform);
        button.SetText(text);
        // Each added button closes the popup on click, and each is placed 100 units above the
        // background's bottom.
        button.onClick = Close;
        LayoutAbsolute(button, UIAnchorCustom.Side.Bottom, 0, 100, _background);
        return button;
    }
}
