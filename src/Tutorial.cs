using UnityEngine;

/// <summary>
/// The tutorial: it runs while its component is in the loaded scene.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public static bool IsRunning()
    {
        return FindObjectOfType<Tutorial>();
    }
}
