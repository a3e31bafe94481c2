/*
 * Builds the popup's background sprite on activation at the width and height fields, and gives
 * helpers that attach prefab or label children and place them; SetSize keeps the fields and the
 * background the same size.
 */
using UnityEngine;

/// <summary>
/// A popup window on a background of its size, with helpers to attach and lay out its elements.
/// </summary>
public class BasePopup : NUIWindow
{
    public float width = 1000f;
    public float height = 600f;
    public bool closeButtonEnabled = true;
    protected UIWidget _background;

    protected override void OnActivate()
    {
        _background = new GameObject("Background").AddComponent<UISprite>();
        Util.SetParentAndReset(_background.transform, transform);
        _background.width = width;
        _background.height = height;
    }

    /// <summary>
    /// Needs OnActivate to have run first, since it writes through _background.
    /// </summary>
    public virtual void SetSize(float width, float height)
    {
        this.width = _background.width = width;
        this.height = _background.height = height;
    }

    protected T AttachPrefab<T>(string prefab, Transform parent) where T : Component
    {
        return Util.AttachInstantiated(parent.gameObject, prefab).GetComponent<T>();
    }

    protected T AttachElement<T>(string prefab, Transform parent) where T : Component
    {
        return AttachPrefab<T>(prefab, parent);
    }

    protected UILabel AttachLabel(int fontSize, float width)
    {
        var label = new GameObject("Label").AddComponent<UILabel>();
        Util.SetParentAndReset(label.transform, transform);
        label.fontSize = fontSize;
        label.lineWidth = width;
        return label;
    }

    protected void SetZOrder(Component element, float z)
    {
        var p = element.transform.localPosition;
        element.transform.localPosition = new Vector3(p.x, p.y, z);
    }

    /// <summary>
    /// Places the element at (x, y) from the top, centre or bottom of the widget.
    /// </summary>
    protected void LayoutAbsolute(Component element, UIAnchorCustom.Side side, float x, float y, UIWidget relativeTo)
    {
        // The offset from the widget's centre is half its height up for Top, half down for Bottom,
        // and zero otherwise; with height 600, Top and y = -50 give a local y of 250.
        var edge = side == UIAnchorCustom.Side.Top ? relativeTo.height / 2 : side == UIAnchorCustom.Side.Bottom ? -relativeTo.height / 2 : 0;
        // The element keeps its own z, so a depth set by SetZOrder survives layout.
        element.transform.localPosition = new Vector3(x, edge + y, element.transform.localPosition.z);
    }
}
