using UnityEngine;

/// <summary>
/// A MonoBehaviour that names the log channel it writes to.
/// </summary>
public class MonoBehaviourExt : MonoBehaviour
{
    protected string logChannel;

    public void LogTo(string channel)
    {
        logChannel = channel;
    }
}
