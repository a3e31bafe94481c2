using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's UI: the mission HUD and the open windows.
/// </summary>
public class NUI
{
    public class WindowManager
    {
        public readonly List<NUIWindow> windows = new List<NUIWindow>();

        public T FindActiveWindowOfType<T>() where T : NUIWindow
        {
            return windows.OfType<T>().FirstOrDefault(w => w && w.gameObject.activeInHierarchy);
        }
    }

    public HUD hud;
    public WindowManager windowManager = new WindowManager();
}
