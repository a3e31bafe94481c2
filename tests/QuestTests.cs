/*
 * Tests GQuestWrapper against PlayGameServices. Register sets up a quest tied to the
 * robots-destroyed event. QuestEventOccured maps game event names to service event ids and counts
 * them. A completed quest grants money, RP or items and shows an InfoPopup once the home screen
 * opens. Backlog mode, chosen by Init(true) before Boot, holds events back until then. With
 * amazonBuild set, every call returns without effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.ASocial;

public class QuestTests : GameTest
{
    static GQuestWrapper Quests { get { return GQuestWrapper.Instance; } }

    static void Register(string name, int goal, Dictionary<string, string> reward)
    {
        PlayGameServices.RegisterQuest(name, "event_robots_destroyed", goal, reward, TimeSpan.FromDays(2));
    }

    static InfoPopup Popup()
    {
        return Singleton.nui.windowManager.FindActiveWindowOfType<InfoPopup>();
    }

    [Fact]
    public void EventsReachTheServiceAndKillsInFocusModeCountAsFocusKills()
    {
        var player = StartMission();
        Quests.QuestEventOccured("robot_killed", 2);
        Quests.QuestEventOccured("barrel_kill", 1);
        Quests.QuestEventOccured("no_such_event", 1);
        // robot_killed and barrel_kill map to their service ids. The unknown name is dropped and
        // adds no count.
        Assert.Equal((2, 1), (PlayGameServices.EventCount("event_robots_destroyed"), PlayGameServices.EventCount("event_enemies_killed_with_barrels")));
        Assert.Equal(0, PlayGameServices.EventCount("no_such_event"));

        var first = Grunt(new Vector3(0, 0, 10));
        first.Damage(2000, new DamageInfo());
        // A kill made outside point shooting adds no focus kill.
        Assert.Equal(0, PlayGameServices.EventCount("event_enemies_defeated_with_focus_mode"));
        var second = Grunt(new Vector3(0, 0, 10));
        second.health = 150;
        Get(player, "pointShooting").Consume();
        Assert.True(Quests.PointShootingActive);
        // At 150 health, a single point-shooting tap kills the grunt and counts one focus kill.
        Singleton.nui.hud.Tap(second, second.Center());
        Assert.Equal(1, PlayGameServices.EventCount("event_enemies_defeated_with_focus_mode"));
        Engine.Run(6.1f);
        Assert.False(Quests.PointShootingActive);
    }

    [Fact]
    public void InBacklogModeEventsAndRewardPopupsWaitForTheHomeScreen()
    {
        GQuestWrapper.Init(true);
        Boot();
        Register("Scrap Metal", 3, new Dictionary<string, string> { { "sc", "200" } });
        Quests.QuestEventOccured("robot_killed", 1);
        Quests.QuestEventOccured("robot_killed", 2);
        // In backlog mode neither kill reaches the service yet.
        Assert.Equal(0, PlayGameServices.EventCount("event_robots_destroyed"));

        NUIWindow.Open<BaseHomeScreen>();
        // Opening the home screen sends the three held kills, which completes the quest, pays 200
        // soft money and shows its popup.
        Assert.Equal(3, PlayGameServices.EventCount("event_robots_destroyed"));
        Assert.Equal(200, Singleton.playerInfo.stats.money["soft"]);
        Assert.Contains("\"Scrap Metal\" COMPLETE!", Popup().textLabel.text);
    }

    [Fact]
    public void ACompletedQuestGrantsItsRewardsAndIsConfirmed()
    {
        Boot();
        Register("Robot Hunter", 3, new Dictionary<string, string> { { "hc", "10" }, { "sc", "200" }, { "gc", "5" }, { "xp", "9" } });
        Quests.QuestEventOccured("robot_killed", 3);
        var stats = Singleton.playerInfo.stats;
        // The reward keys map hc to hard money, sc to soft money and gc to rp; xp is not checked
        // here.
        Assert.Equal((10, 200, 5), (stats.money["hard"], stats.money["soft"], stats.rp));
        Assert.Null(Popup());
        // Querying unclaimed quests again does not pay a second time, so hard money stays at 10.
        Quests.QueryUnclaimedQuests();
        Assert.Equal(10, stats.money["hard"]);

        NUIWindow.Open<BaseHomeScreen>();
        // The popup waits for the home screen, and its single button closes it.
        Assert.Equal("Quest Complete", Popup().titleLabel.text);
        Assert.Contains("10 Zenmetor Credits!", Popup().textLabel.text);
        Popup().GetComponentsInChildren<UIMainButton>().Single().SendMessage("OnClick");
        Engine.Step();
        Assert.Null(Popup());

        Register("Second", 4, new Dictionary<string, string> { { "hc", "1" } });
        Quests.QuestEventOccured("robot_killed", 1);
        // The event's running total is 3 + 1, which meets the goal of 4, so one kill pays 1 hard
        // money. The home screen is already open, so the popup shows at once.
        Assert.Equal(11, stats.money["hard"]);
        Assert.NotNull(Popup());

        Quests.AwardQuest(GQuestWrapper.enRewardType.ITEM, 1, "medkit");
        Assert.Equal(1, Singleton.playerInfo.consumables.GetConsumableCount("medkit"));
    }

    [Fact]
    public void BadgesRefreshOnlyWhenTheCountChangesAndTheQuestUIReachesTheService()
    {
        Boot();
        Quests.UpdateQuestCount();
        // The first update raises the refresh flag and an unchanged count clears it. Registering a
        // quest changes the count to 1 and raises the flag again.
        Assert.True(Quests.RefreshQuestBadges);
        Quests.UpdateQuestCount();
        Assert.False(Quests.RefreshQuestBadges);
        Register("Open", 5, new Dictionary<string, string>());
        Quests.UpdateQuestCount();
        Assert.Equal((true, 1), (Quests.RefreshQuestBadges, Quests.GetQuestCount()));

        // A quest registered for two days shows a little under that, so TimeSpan formatting gives
        // days, then hours.
        Assert.StartsWith("1.23:", Quests.GetQuestTime());
        Quests.ShowQuestUI();
        Assert.Equal("accept", PlayGameServices.shownUI);
        Quests.ShowQuestList();
        Assert.Equal("list", PlayGameServices.shownUI);
    }

    [Fact]
    public void OnTheAmazonBuildEveryCallReturnsAtOnce()
    {
        AJavaTools.Properties.amazonBuild = true;
        Boot();
        Assert.Null(PlayGameServices.onQuestCompletedHandler);
        Register("Robot Hunter", 1, new Dictionary<string, string> { { "hc", "10" } });
        Quests.QuestEventOccured("robot_killed", 1);
        Quests.ShowQuestUI();
        // On amazonBuild, no count is recorded, the quest count is -1, the time is empty and no UI
        // is shown.
        Assert.Equal((0, -1, "", null), (PlayGameServices.EventCount("event_robots_destroyed"), Quests.GetQuestCount(), Quests.GetQuestTime(), PlayGameServices.shownUI));
    }
}
