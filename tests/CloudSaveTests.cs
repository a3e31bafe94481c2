/*
 * Tests the cloud save through the GameTest harness. SeedCloud stores a snapshot in
 * PlayGameServices before Boot, so the boot finds a cloud save that differs from the fresh local
 * player. Tests then advance Engine time to check when snapshots are written, press conflict popup
 * buttons through Click, and read popup text through Labels. Restart keeps the save and the
 * services, so the theory can check that the chosen save still holds on a new start.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.ASocial;

public class CloudSaveTests : GameTest
{
    /// <summary>
    /// The seeded snapshot differs from the new local player, which is at level 0, only by its
    /// level; that difference is what causes a conflict at boot.
    /// </summary>
    static void SeedCloud(int level)
    {
        PlayGameServices.SaveSnapshot(new PlayerInfo { stats = { level = level } }.GetCloudSaveData(), new Texture2D());
    }

    static void Click(BasePopup popup, string caption)
    {
        // Single throws when no button, or more than one, has the caption, so a wrong caption
        // fails the test; Engine.Step lets the click take effect before the asserts run.
        popup.GetComponentsInChildren<UIMainButton>().Single(b => b.label2.text == caption).SendMessage("OnClick");
        Engine.Step();
    }

    static string[] Labels(Component popup)
    {
        return popup.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
    }

    [Fact]
    public void TheSaveGoesToTheCloudOneSecondAfterCanSaveOnce()
    {
        Boot();
        // At 0.9 s nothing has been written, and by 1.1 s a cover image exists, so the first save
        // lands close to one second after boot.
        Engine.Run(0.9f);
        Assert.Null(PlayGameServices.GetSnapshotCoverImage(true));
        Engine.Run(0.2f);
        Assert.NotNull(PlayGameServices.GetSnapshotCoverImage(true));
        var saved = Singleton.playerInfo.GetCloudSaveData();
        // After that first save, a change alone does not upload again: two seconds later the
        // snapshot still equals the earlier data, until CanSave is set and another second passes.
        Singleton.playerInfo.stats.EarnRP(5, "Test", "item");
        Engine.Run(2f);
        Assert.Equal(saved, PlayGameServices.LoadSnapshot(saved));

        SnapshotWrapper.Instance.CanSave = true;
        Engine.Run(1.1f);
        Assert.Equal(Singleton.playerInfo.GetCloudSaveData(), PlayGameServices.LoadSnapshot(Singleton.playerInfo.GetCloudSaveData()));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AConflictAtTheStartOpensThePopupAndTheChoiceIsAppliedAndKept(bool useCloud)
    {
        SeedCloud(5);
        Boot();
        Engine.Run(1.1f);
        var popup = Singleton.nui.windowManager.FindActiveWindowOfType<ConflictPopup>();
        Assert.Equal(new[] { "Level 0, 0 RP", "Level 5, 0 RP" }, popup.GetComponentsInChildren<UIMainButton>().Select(b => b.label2.text));
        Assert.Contains("Which saved game do you want to keep?", Labels(popup));
        Assert.Contains("GAME SAVE CONFLICT!", Labels(popup));
        // This overload checks that exactly one label reads "No Image!", while the cloud side
        // shows a texture.
        Assert.Single(Labels(popup), "No Image!");
        Assert.NotNull(popup.CloudImage.GetComponent<UITexture>().mainTexture);

        Click(popup, useCloud ? "Level 5, 0 RP" : "Level 0, 0 RP");
        Assert.Equal(useCloud ? 5 : 0, Singleton.playerInfo.stats.level);
        Assert.Equal(useCloud ? 5 : 0, PlayerInfo.Load().stats.level);
        Assert.Null(Singleton.nui.windowManager.FindActiveWindowOfType<ConflictPopup>());
        Assert.Null(PlayGameServices.GetSnapshotCoverImage(false));

        Restart();
        Assert.Equal(useCloud ? 5 : 0, Singleton.playerInfo.stats.level);
        Assert.Null(Singleton.nui.windowManager.FindActiveWindowOfType<ConflictPopup>());
    }

    [Fact]
    public void TheAppStatePopupAppliesThroughAppStateValues()
    {
        SeedCloud(7);
        Boot();
        SnapshotWrapper.Instance.RaiseConflict("Local", "Cloud", true);
        var popup = Singleton.nui.windowManager.FindActiveWindowOfType<AppStateConflictPopup>();
        Assert.Equal(2, Labels(popup).Count(t => t == "No Image!"));
        // Choosing Cloud applies the seeded level 7 and closes this popup, and a ConflictPopup is
        // open afterwards.
        Click(popup, "Cloud");
        Assert.Equal(7, Singleton.playerInfo.stats.level);
        Assert.Null(Singleton.nui.windowManager.FindActiveWindowOfType<AppStateConflictPopup>());
        Assert.NotNull(Singleton.nui.windowManager.FindActiveWindowOfType<ConflictPopup>());
    }

    [Fact]
    public void TheAmazonBuildHasNoSaveNoCoverAndNoConflict()
    {
        AJavaTools.Properties.amazonBuild = true;
        SeedCloud(5);
        Boot();
        // With amazonBuild set, no window opens and no cover exists, and two seconds of running
        // leave the stored snapshot unchanged.
        Assert.Empty(Singleton.nui.windowManager.windows);
        Assert.Null(SnapshotWrapper.Instance.GetSnapshotImage(true));
        var cloud = PlayGameServices.LoadSnapshot("");
        Engine.Run(2f);
        Assert.Equal(cloud, PlayGameServices.LoadSnapshot(""));
    }
}
