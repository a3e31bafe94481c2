// Stand-in for the NGUI library (not the library): the widgets the game's UI code sets. Nothing is
// drawn; a label's printed size is measured from its text, a fixed advance a character.
using System.Linq;
using UnityEngine;

public class UIFont : UnityEngine.Object { }

public class UIWidget : MonoBehaviour
{
    public float width = 100, height = 100;
    public float alpha = 1f;
}

public class UISprite : UIWidget { }

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public UIFont font;
    public int fontSize = 32;
    public float lineWidth;

    public Vector2 printedSize
    {
        get
        {
            var lines = text.Split('\n');
            var longest = lines.Max(l => l.Length) * fontSize * 0.5f;
            return new Vector2(lineWidth > 0 ? Mathf.Min(longest, lineWidth) : longest, lines.Length * fontSize);
        }
    }
}

public class UITexture : UIWidget
{
    public Material material;
    public Texture mainTexture;
}
