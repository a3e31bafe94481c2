/*
 * Handles cloud save snapshots through the PlayGameServices plugin. CheckScreenShot is meant to be
 * called every frame: while saving is allowed, it counts a one-second timer down by
 * Time.deltaTime, then sends one cloud save with a screenshot and turns saving off until CanSave
 * is set true again. RaiseConflict opens the matching conflict popup, and the popup's choice comes
 * back through ResolveConflict.
 */
using UnityEngine;

public class SnapshotWrapper
{
    private static SnapshotWrapper mInstance;

    public static SnapshotWrapper Instance
    {
        get
        {
            if (mInstance == null)
            {
                Init();
            }
            return mInstance;
        }
    }

    private float waitTimer;
    private bool canSave;

    /// <summary>
    /// Reads false whenever IsBuildAmazon reports true, whatever canSave holds.
    /// </summary>
    public bool CanSave
    {
        get
        {
            if (AJavaTools.Properties.IsBuildAmazon())
            {
                return false;
            }
            return canSave;
        }
        set
        {
            Debug.Log("KRV --> Snapshot --> Setting Save");
            this.canSave = value;
        }
    }

    public static void Init()
    {
        if (mInstance == null)
        {
            mInstance = new SnapshotWrapper();
            mInstance.canSave = true;
            mInstance.waitTimer = 1.0f;
        }
    }

    public void CheckScreenShot()
    {
        if (mInstance.CanSave)
        {
            if (mInstance.waitTimer > 0.0f)
            {
                // At 60 frames per second this takes about 60 calls before a save.
                mInstance.waitTimer -= Time.deltaTime;
            }
            else
            {
                mInstance.SaveScreenshot(false);
                mInstance.waitTimer = 1.0f;
            }
        }
    }

    public Texture2D GetSnapshotImage(bool getCloud)
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return null;

        return Zenmetor.Plugins.ASocial.PlayGameServices.GetSnapshotCoverImage(getCloud);
    }

    public void ResolveConflict(bool useCloud)
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        // The service is told which version to keep first, and then cloudStorage applies the
        // chosen side.
        Zenmetor.Plugins.ASocial.PlayGameServices.ResolveConflict(useCloud);
        Singleton.cloudStorage.SetValues(useCloud);
    }

    private void SaveScreenshot(bool screenOnly)
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        if (!screenOnly)
        {
            Debug.Log("KRV --> Snapshot --> Sending a cloud save w/ screen");
            Singleton.cloudStorage.SaveToCloud(Singleton.playerInfo.GetCloudSaveData(), true);
        }
        // Clearing the flag blocks CheckScreenShot from saving again until CanSave is set.
        mInstance.canSave = false;
    }
    public void RaiseConflict(string localData, string cloudData, bool appState = false)
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        Debug.Log("KRV --> Snapshot conflict!!!");
        if (!appState)
        {
            ConflictPopup popup = ConflictPopup.Open();
            popup.name = "ConflictPopup";
            popup.Init(Zenmetor.Localization.Strings.GetString("Game Save Conflict") + "!", string.Empty, localData, cloudData);
        }
        else
        {
            AppStateConflictPopup popup = AppStateConflictPopup.Open();
            popup.name = "ConflictPopup";
            popup.Init(Zenmetor.Localization.Strings.GetString("Game Save Conflict") + "!", string.Empty, localData, cloudData);

        }
    }
}
