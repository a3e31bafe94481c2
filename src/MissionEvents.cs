/*
 * Picks the current, upcoming or class-matching event from a loaded list and handles its reward.
 * RefreshAndGetCurrentEvent reads the player's stored current event id and writes it back, so
 * every caller of it also updates player state. EventData works out availability, timing and
 * mission progress from player state and the server-time clock. It returns false or zero when
 * server time is unavailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Random = UnityEngine.Random;
using System.Xml;
using System.Xml.Serialization;

public class MissionEvents
{
    public List<EventData> list;

    public EventData RefreshAndGetCurrentEvent()
    {
        var curEventId = Singleton.playerInfo.missions.currentEventId;

        // A stored event is kept as current while its reward is still pending, even after it has
        // ended.
        EventData res = list.Find(e => e.id == curEventId);

        if(res != null && res.shouldBeRewarded) return res;
        
        // Otherwise the first running event in list order becomes current.
        res = list.Find(e => e.IsRunning());

        // Store the running event as current, or clear it when none is running
        Singleton.playerInfo.missions.SetCurrentEvent(res != null ? res.id : string.Empty);

        return res;
    }

    /// <summary>
    /// When no event is current, returns the upcoming event that starts soonest
    /// </summary>
    public EventData GetUpcomingEvent()
    {
        // Returns null while any event is current; otherwise it returns the soonest to start.
        if(RefreshAndGetCurrentEvent() == null)
        {
            return list.Where(e => e.IsUpcoming()).OrderBy(e => e.timeTillStart).FirstOrDefault();
        }

        return null;
    }

    public EventData GetEventForMission(MissionData mission)
    {
        return mission != null ? GetEventForMissionClass(mission.missionClass) : null;
    }

    public EventData GetEventForMissionClass(string missionClass)
    {
        // The fallback order is a running event, then the soonest upcoming one, then the first
        // event of the class in any state. It is null only if the class has no events.
        var events = list.Where(e => e.missionsClass == missionClass);
        var result = events.FirstOrDefault(e => e.IsRunning());
        if(result == null)
        {
            result = events.Where(e => e.IsUpcoming()).OrderBy(e => e.timeTillStart).FirstOrDefault();
        }

        if(result == null)
        {
            result = events.FirstOrDefault();
        }
        return result;
    }
}

public class EventData
{
    [XmlAttribute("id")] public string id { get; set; }
    [XmlAttribute("missionsClass")] public string missionsClass { get; set; }
    [XmlAttribute("startDateUtc")] public DateTime startDateUtc { get; set; }
    [XmlAttribute("finishDateUtc")] public DateTime finishDateUtc { get; set; }
    [XmlAttribute("startAfterMission")] public string startAfterMission { get; set; }
    [XmlAttribute("logoImage")] public string logoImage { get; set; }

    [XmlAttribute("rewardValue")]
    public int rewardValue { get; set; }
    
    [XmlAttribute("rewardCurrency")]
    public string rewardCurrency { get; set; }

    [XmlAttribute("missionsToCompleteForReward")]
    public int missionsToCompleteForReward { get; set; }

    [XmlAttribute("name")]
    public string name { get; set; }

    [XmlAttribute("description")]
    public string description { get; set; }

    public Texture logoImageTexture
    {
        get { return Util.LoadFromResourcesOrBundles<Texture>("Assets/UI/Event/Textures/Bundles", logoImage); }
    }

    bool isAvailable
    {
        get
        {
            // Needs both server time and completion of startAfterMission; otherwise IsRunning,
            // IsInPast and IsUpcoming are all false.
            return Util.IsServerTimeAvailable()
                && Singleton.playerInfo.missions.IsMissionCompleted(startAfterMission);
        }
    }

    public bool IsCompleted()
    {
        int total;
        var current = GetCompletedMissionsCount(out total);
        // With a total of 0 this is true, since 0 >= 0.
        return current >= total;
    }

    public bool IsRunning()
    {
        if (isAvailable)
        {
            DateTime now = Util.ReliableUtcNow;
            // Strict comparisons, so at exactly startDateUtc or finishDateUtc the event is not
            // running.
            return startDateUtc < now && now < finishDateUtc;
        }

        return false;
    }

    public bool IsInPast()
    {
        if (isAvailable)
        {
            DateTime now = Util.ReliableUtcNow;
            return now > finishDateUtc;
        }
        return false;
    }

    public bool IsUpcoming()
    {
        if (isAvailable)
        {
            DateTime now = Util.ReliableUtcNow;
            return now < startDateUtc;
        }
        return false;
    }

    /// <summary>
    /// This goes negative once the finish date has passed.
    /// </summary>
    public TimeSpan timeLeft => Util.IsServerTimeAvailable() ? finishDateUtc - Util.ReliableUtcNow : TimeSpan.Zero;

    public TimeSpan timeTillStart => Util.IsServerTimeAvailable() ? startDateUtc - Util.ReliableUtcNow : TimeSpan.Zero;

    [XmlIgnore]
    public bool wasRewarded
    {
        get
        {
            return Singleton.playerInfo.missions.lastEventRewarded == id;
        }
        private set
        {
            // Only true is stored; setting false leaves lastEventRewarded unchanged.
            if(value)
            {
                Singleton.playerInfo.missions.lastEventRewarded = id;
            }
        }
    }

    public bool shouldBeRewarded
    {
        get
        {
            int total;
            // Needs three things: not yet rewarded, ended or completed, and at least one mission
            // completed.
            return (!wasRewarded) && (IsInPast() || IsCompleted()) && GetCompletedMissionsCount(out total) > 0;
        }
    }

    public bool isRewardReal
    {
        get
        {
            int total;
            return GetCompletedMissionsCount(out total) >= missionsToCompleteForReward;
        }
    }

    public void Reward()
    {
        if (shouldBeRewarded)
        {
            // The event is marked rewarded even when no money is paid. For example, with 3 of 5
            // required missions done after the end, it is consumed without payment.
            wasRewarded = true;
            if (isRewardReal)
            {
                Singleton.playerInfo.stats.EarnMoney(rewardCurrency, rewardValue, "EventEnd", "Reward", "CREDIT_GC_PURCHASE");
            }
        }
    }
    
    int GetCompletedMissionsCount(out int total)
    {
        int count = 0;
        // Reads the progress count and total for this event's mission class from the player's
        // mission data.
        Singleton.playerInfo.missions.ProgressOf(missionsClass, 1, out count, out total);
        return count;
    }
}
