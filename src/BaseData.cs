using UnityEngine;

/// <summary>
/// Base of the rows and items read from the game's data files. Check runs after a row is loaded.
/// </summary>
public class BaseData
{
    public virtual void Check()
    {
    }

    protected void CheckResourcePath(string path)
    {
        if (!string.IsNullOrEmpty(path) && Resources.Load(path) == null)
            Debug.Log("Missing resource: " + path);
    }
}
