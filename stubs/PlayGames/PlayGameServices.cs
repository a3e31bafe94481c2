// Stand-in for the Play Games services plugin (not the service): events and quests, and saved-game
// snapshots. Quests are the service's data: its caller registers them. A quest completes when its
// event reaches the goal; its reward is claimed once the game confirms it. A snapshot loaded with
// other local data than the cloud's is in conflict until it is resolved; a save sent meanwhile
// goes to the local side.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenmetor.Plugins.ASocial
{
    public class QuestEventArgs : System.EventArgs
    {
        internal PlayGameServices.Quest quest;

        public string GetQuestName() => quest.name;
        public Dictionary<string, string> GetRewardData() => quest.reward;

        public void Confirm()
        {
            quest.claimed = true;
            PlayGameServices.onQuestRewardClaimedHandler?.Invoke(null, this);
        }
    }

    public static class PlayGameServices
    {
        internal class Quest
        {
            public string name, eventId;
            public int goal;
            public Dictionary<string, string> reward;
            public bool claimed;
            public DateTime end;
        }

        class Snapshot
        {
            public string data;
            public Texture2D cover;
        }

        static readonly List<Quest> _quests = new List<Quest>();
        static readonly Dictionary<string, int> _events = new Dictionary<string, int>();
        static int _openQuests = -1;
        static Snapshot _cloud, _local;

        public static EventHandler<QuestEventArgs> onQuestCompletedHandler;
        public static EventHandler<QuestEventArgs> onQuestRewardClaimedHandler;
        public static EventHandler<QuestEventArgs> onQuestRewardPreviouslyClaimedHandler;

        /// <summary>The UI the service last showed: "accept" or "list".</summary>
        public static string shownUI;

        public static void RegisterQuest(string name, string eventId, int goal, Dictionary<string, string> reward, TimeSpan duration)
        {
            _quests.Add(new Quest { name = name, eventId = eventId, goal = goal, reward = reward, end = DateTime.UtcNow + duration });
        }

        public static void Reset()
        {
            _quests.Clear(); _events.Clear(); _openQuests = -1; _cloud = _local = null; shownUI = null;
            onQuestCompletedHandler = onQuestRewardClaimedHandler = onQuestRewardPreviouslyClaimedHandler = null;
        }

        static bool IsComplete(Quest q) => _events.GetValueOrDefault(q.eventId) >= q.goal;

        public static int EventCount(string eventId) => _events.GetValueOrDefault(eventId);

        public static void UpdateEvent(string eventId, int increment)
        {
            var before = _quests.Where(IsComplete).ToList();
            _events[eventId] = _events.GetValueOrDefault(eventId) + increment;
            foreach (var q in _quests.Where(q => IsComplete(q) && !before.Contains(q)).ToList())
                onQuestCompletedHandler?.Invoke(null, new QuestEventArgs { quest = q });
        }

        public static int GetQuestCount => _openQuests;

        public static void QueryOpenQuests() => _openQuests = _quests.Count(q => !IsComplete(q));

        public static void QueryUnclaimedQuestRewards()
        {
            foreach (var q in _quests.Where(q => IsComplete(q) && !q.claimed).ToList())
                onQuestCompletedHandler?.Invoke(null, new QuestEventArgs { quest = q });
        }

        public static string GetQuestTimeRemaining()
        {
            var q = _quests.FirstOrDefault(x => !IsComplete(x));
            return q == null ? string.Empty : (q.end - DateTime.UtcNow).ToString(@"d\.hh\:mm");
        }

        public static void ShowAcceptQuestUI() => shownUI = "accept";

        public static void ShowQuestList() => shownUI = "list";

        public static void SaveSnapshot(string data, Texture2D cover)
        {
            var snapshot = new Snapshot { data = data, cover = cover };
            if (_local != null) _local = snapshot; else _cloud = snapshot;
        }

        /// <summary>The cloud's data; other local data puts the snapshot in conflict.</summary>
        public static string LoadSnapshot(string localData)
        {
            if (_cloud != null && _cloud.data != localData) _local = new Snapshot { data = localData };
            return _cloud?.data;
        }

        public static Texture2D GetSnapshotCoverImage(bool cloud) => (cloud ? _cloud : _local)?.cover;

        public static void ResolveConflict(bool useCloud)
        {
            if (!useCloud && _local != null) _cloud = _local;
            _local = null;
        }
    }
}
