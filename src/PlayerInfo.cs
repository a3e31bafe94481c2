/*
 * Keeps the player's progress in five sections (consumables, costumes, stats, missions and
 * upgrades) and writes the whole object as one JSON string under a single PlayerPrefs key. Each
 * mutator changes its section and then calls Save on Singleton.playerInfo, so a change is
 * persisted through the instance installed there. Load reads the key back, or starts empty when it
 * is missing. GetCloudSaveData returns the same text that Save writes. CheckSavePersistence reads
 * Singleton.data, so it needs the game data loaded first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The player's save, kept in PlayerPrefs as JSON; the same text is the cloud save.
/// </summary>
public class PlayerInfo
{
    const string PrefsKey = "playerInfo";
    /// <summary>
    /// Fields are included because the whole save is made of fields, which System.Text.Json
    /// otherwise skips.
    /// </summary>
    static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true };

    public class ConsumablesInfo
    {
        /// <summary>
        /// Owned amount per consumable id; an id never set is absent and reads as 0.
        /// </summary>
        public Dictionary<string, int> counts = new Dictionary<string, int>();

        public int GetConsumableCount(string id)
        {
            return counts.GetValueOrDefault(id);
        }

        public void SetConsumableCount(string id, int count)
        {
            counts[id] = count;
            Singleton.playerInfo.Save();
        }
    }

    public class CostumesInfo
    {
        public string equipped;

        /// <summary>
        /// The first costume of the table until another is equipped.
        /// </summary>
        public CostumeData GetEquippedCostumeData()
        {
            CostumeData costume;
            // The ?? guard is needed because Dictionary lookups throw on a null key; First throws
            // on an empty costume table, so the table must hold at least one costume.
            return Singleton.data.costumes.TryGetValue(equipped ?? "", out costume) ? costume : Singleton.data.costumes.Values.First();
        }

        public void Equip(string id)
        {
            equipped = id;
            Singleton.playerInfo.Save();
        }
    }

    public class StatsInfo
    {
        public int level;
        public int rp;
        public Dictionary<string, int> money = new Dictionary<string, int>();

        public void EarnMoney(string currency, int amount, string category, string item, string source)
        {
            // A currency not yet earned starts from 0, so earning 50 first stores 50.
            money[currency] = money.GetValueOrDefault(currency) + amount;
            Singleton.playerInfo.Save();
        }

        public void EarnRP(int amount, string category, string item)
        {
            rp += amount;
            Singleton.playerInfo.Save();
        }
    }

    public class MissionsInfo
    {
        public string currentEventId;
        /// <summary>
        /// The private field is what gets serialized. The property below is JsonIgnore'd, so the
        /// value is written once and reading the save back never runs its setter, which would call
        /// Save.
        /// </summary>
        [JsonInclude]
        string _lastEventRewarded;
        /// <summary>Times each mission was completed.</summary>
        public Dictionary<string, int> completed = new Dictionary<string, int>();

        public void SetCurrentEvent(string id)
        {
            currentEventId = id;
            Singleton.playerInfo.Save();
        }

        /// <summary>
        /// The event last rewarded; setting it saves.
        /// </summary>
        [JsonIgnore]
        public string lastEventRewarded
        {
            get { return _lastEventRewarded; }
            set
            {
                _lastEventRewarded = value;
                Singleton.playerInfo.Save();
            }
        }

        /// <summary>
        /// No mission to complete counts as completed.
        /// </summary>
        public bool IsMissionCompleted(string id)
        {
            // A null or empty id counts as completed, so a missing requirement always passes.
            return string.IsNullOrEmpty(id) || completed.GetValueOrDefault(id) > 0;
        }

        /// <summary>
        /// count: the missions of the class completed at least times times; total: all of the class.
        /// </summary>
        public void ProgressOf(string missionClass, int times, out int count, out int total)
        {
            // Example: three missions of the class completed 2, 1 and 0 times, asked with times 2,
            // give count 1 and total 3.
            var missions = Singleton.data.MissionsOfClass(missionClass).ToList();
            total = missions.Count;
            count = missions.Count(m => completed.GetValueOrDefault(m.id) >= times);
        }
    }

    public class UpgradesInfo
    {
        /// <summary>"entityId/nodeId" of every completed node.</summary>
        public List<string> completed = new List<string>();

        public bool IsCompleted(string entityId, string nodeId)
        {
            return completed.Contains(entityId + "/" + nodeId);
        }

        public void CompleteUpgrade(string entityId, UpgradeTreeData.NodeData node)
        {
            completed.Add(entityId + "/" + node.id);
            Singleton.playerInfo.Save();
            // The save is written before onUpgradeCompleted is raised, so handlers run with the
            // completion already stored.
            Singleton.events.onUpgradeCompleted(entityId, node);
        }

        /// <summary>
        /// One stats node holding every completed stats node summed.
        /// </summary>
        public UpgradeTreeData.StatNodeData GetSummaryStatsUpgrade()
        {
            var sum = new UpgradeTreeData.StatNodeData();
            // DeclaredOnly keeps the inherited id, treeId and type out of the sum; each remaining
            // field is an int or a float.
            var fields = typeof(UpgradeTreeData.StatNodeData).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            foreach (var node in UpgradeTreeData.GetCompletedNodes<UpgradeTreeData.StatNodeData>(Data.StatsTreeId, Data.StatsEntityId))
            {
                foreach (var f in fields)
                {
                    // Ints add as ints and every other field is cast to float; e.g. playerHealth
                    // 10 and 5 from two nodes sum to 15.
                    f.SetValue(sum, f.FieldType == typeof(int) ? (object)((int)f.GetValue(sum) + (int)f.GetValue(node)) : (float)f.GetValue(sum) + (float)f.GetValue(node));
                }
            }
            return sum;
        }
    }

    public ConsumablesInfo consumables = new ConsumablesInfo();
    public CostumesInfo costumes = new CostumesInfo();
    public StatsInfo stats = new StatsInfo();
    public MissionsInfo missions = new MissionsInfo();
    public UpgradesInfo upgrades = new UpgradesInfo();

    public static PlayerInfo FromSaveData(string data)
    {
        // The default constructor runs first, so sections absent from the text keep their fresh
        // instances.
        return JsonSerializer.Deserialize<PlayerInfo>(data, _json);
    }

    public static PlayerInfo Load()
    {
        return PlayerPrefs.HasKey(PrefsKey) ? FromSaveData(PlayerPrefs.GetString(PrefsKey)) : new PlayerInfo();
    }

    public void Save()
    {
        PlayerPrefs.SetString(PrefsKey, GetCloudSaveData());
        // PlayerPrefs.Save writes the prefs to disk at once rather than on quit.
        PlayerPrefs.Save();
    }

    public string GetCloudSaveData()
    {
        return JsonSerializer.Serialize(this, _json);
    }

    /// <summary>
    /// After the data changed: an equipped costume that the data no longer holds is taken off.
    /// </summary>
    public void CheckSavePersistence()
    {
        // Clearing equipped makes GetEquippedCostumeData fall back to the first costume; a null
        // equipped needs no change.
        if (costumes.equipped != null && !Singleton.data.costumes.ContainsKey(costumes.equipped))
        {
            costumes.equipped = null;
            Save();
        }
    }
}
