using UnityEngine;

public static class UIUtil
{
    public static Vector2 GetTextSize(UILabel label)
    {
        return label.printedSize;
    }

    /// <summary>
    /// NGUI's colour code, "[rrggbb]", that colours the text after it.
    /// </summary>
    public static string ToNGUIString(Color color)
    {
        return string.Format("[{0:x2}{1:x2}{2:x2}]", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
    }
}
