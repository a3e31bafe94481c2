using UnityEngine;

/// <summary>
/// A window of the UI: Open creates it on its own object and activates it; Close removes it.
/// </summary>
public class NUIWindow : MonoBehaviour
{
    public static T Open<T>(object param = null) where T : NUIWindow
    {
        var window = new GameObject(typeof(T).Name).AddComponent<T>();
        Singleton.nui.windowManager.windows.Add(window);
        window.OnActivate();
        return window;
    }

    protected virtual void OnActivate()
    {
    }

    public virtual void Close()
    {
        Singleton.nui.windowManager.windows.Remove(this);
        Destroy(gameObject);
    }
}
