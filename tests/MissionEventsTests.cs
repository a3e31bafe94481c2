/*
 * Tests mission events against server time. At sets the faked server clock to noon UTC on a given
 * day, syncs the game's time, and marks missions as completed. Events and Missions read the booted
 * event data and the saved mission progress. Spring is list[0] and summer is list[1]. An event
 * runs only when there is server time and its start mission is done.
 */
using System;
using Xunit;

public class MissionEventsTests : GameTest
{
    static MissionEvents Events { get { return Singleton.data.missionEvents; } }
    static PlayerInfo.MissionsInfo Missions { get { return Singleton.playerInfo.missions; } }

    static void At(string utc, params string[] completed)
    {
        // The string ends in Z, and ToUniversalTime turns the parsed value back to noon UTC
        // whatever the machine's time zone.
        GameServer.utcNow = DateTime.Parse(utc + "T12:00:00Z").ToUniversalTime();
        Util.SyncServerTime();
        foreach (var id in completed)
            Missions.completed[id] = 1;
    }

    [Fact]
    public void CurrentIsTheRunningEventOrTheEndedOneOwedAReward()
    {
        Boot();
        At("2026-03-15", "m1");
        Assert.Equal("spring", Events.RefreshAndGetCurrentEvent().id);
        // Refreshing also writes currentEventId into the saved playerInfo JSON.
        Assert.Contains("\"currentEventId\":\"spring\"", UnityEngine.PlayerPrefs.GetString("playerInfo"));
        Assert.Null(Events.GetUpcomingEvent());

        At("2026-05-01", "e1");
        // Spring has ended but stays current while its reward is owed. Once lastEventRewarded
        // names it, there is no current event, the stored id becomes empty, and summer is
        // upcoming.
        Assert.Equal("spring", Events.RefreshAndGetCurrentEvent().id);
        Missions.lastEventRewarded = "spring";
        Assert.Null(Events.RefreshAndGetCurrentEvent());
        Assert.Equal(string.Empty, Missions.currentEventId);
        Assert.Equal("summer", Events.GetUpcomingEvent().id);
    }

    [Fact]
    public void EventForAClassIsTheRunningOneElseTheSoonestUpcomingElseTheFirst()
    {
        Boot();
        At("2026-03-15", "m1");
        Assert.Equal("spring", Events.GetEventForMission(Data.Mission("e2")).id);
        At("2026-02-01");
        // When nothing is running, the class gets its soonest upcoming event, and when none is
        // upcoming, the first event. A class with no events gives null, and so does a null
        // mission.
        Assert.Equal("spring", Events.GetEventForMissionClass("event").id);
        At("2026-05-01");
        Assert.Equal("summer", Events.GetEventForMissionClass("event").id);
        At("2026-08-01");
        Assert.Equal("spring", Events.GetEventForMissionClass("event").id);
        Assert.Null(Events.GetEventForMissionClass("story"));
        Assert.Null(Events.GetEventForMission(null));
    }

    [Fact]
    public void AnEventNeedsServerTimeAndItsStartMission()
    {
        Boot();
        At("2026-03-15");
        var spring = Events.list[0];
        Assert.False(spring.IsRunning());
        Missions.completed["m1"] = 1;
        Assert.True(spring.IsRunning());
        Assert.True(spring.timeLeft > TimeSpan.Zero);

        GameServer.reachable = false;
        Util.SyncServerTime();
        // Without reachable server time, the event is in none of the three states, and both spans
        // are zero.
        Assert.False(spring.IsRunning() || spring.IsInPast() || spring.IsUpcoming());
        Assert.Equal((TimeSpan.Zero, TimeSpan.Zero), (spring.timeLeft, spring.timeTillStart));
        Assert.Null(Events.RefreshAndGetCurrentEvent());
    }

    [Fact]
    public void RewardIsPaidOnceWhenEnoughMissionsAreDoneAndMarkedAcrossAStart()
    {
        Boot();
        At("2026-08-01", "m1");
        var spring = Events.list[0];
        spring.Reward();
        // Rewarding spring before enough of its missions are done pays nothing and does not mark
        // it.
        Assert.False(spring.wasRewarded);

        Missions.completed["e1"] = 1;
        Events.list[1].Reward();
        Assert.False(Singleton.playerInfo.stats.money.ContainsKey("soft"));
        Restart();
        At("2026-08-01", "m1", "e1", "e2");
        var summer = Events.list[1];
        // After the Restart, with e2 also done, summer reads as rewarded and no longer owed.
        Assert.Equal((true, false), (summer.wasRewarded, summer.shouldBeRewarded));

        Events.list[0].Reward();
        Events.list[0].Reward();
        // Calling Reward twice pays spring's 100 hard money only once.
        Assert.Equal(100, Singleton.playerInfo.stats.money["hard"]);
    }
}
