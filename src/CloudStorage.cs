using UnityEngine;
using Zenmetor.Plugins.ASocial;

/// <summary>
/// The player's save in the Play Games cloud. A cloud save that differs from the local one at the
/// start is a conflict: the player picks one, and SetValues applies the pick.
/// </summary>
public class CloudStorage
{
    string _cloudData;

    public void SaveToCloud(string data, bool withScreenshot)
    {
        PlayGameServices.SaveSnapshot(data, withScreenshot ? new Texture2D() : null);
    }

    public void Load()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;
        var local = Singleton.playerInfo.GetCloudSaveData();
        _cloudData = PlayGameServices.LoadSnapshot(local);
        if (_cloudData != null && _cloudData != local)
            SnapshotWrapper.Instance.RaiseConflict(Describe(Singleton.playerInfo), Describe(PlayerInfo.FromSaveData(_cloudData)));
    }

    static string Describe(PlayerInfo info)
    {
        return "Level " + info.stats.level + ", " + info.stats.rp + " RP";
    }

    /// <summary>
    /// Keeps the local save, or takes the cloud's in its place.
    /// </summary>
    public void SetValues(bool useCloud)
    {
        if (useCloud && _cloudData != null)
        {
            Singleton.playerInfo = PlayerInfo.FromSaveData(_cloudData);
            Singleton.playerInfo.Save();
        }
    }

    public void SetAppStateValues(bool useCloud)
    {
        SetValues(useCloud);
    }
}
