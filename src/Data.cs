/*
 * Loads each game config table into keyed dictionaries and builds lookups from them. Reload fills
 * the tables first, then rebuilds mission orderings, custom modifiers, upgrade trees and
 * consumables, because these read the tables just loaded. Init hooks upgrade completion to
 * RefreshUpgrades and then loads. PostInit has to follow a load, because RefreshUpgrades reads
 * upgradeTrees and the player's upgrade state. TryReload runs that same sequence only while
 * reloadRecommended is set, then clears the flag. Cached values such as maxXP and the mission
 * groupings stay valid only until the next Reload replaces the tables.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class Data : MonoBehaviourExt
{
    /// <summary>
    /// Level keys are the level numbers as strings (see GetLevelData), so with 11 entries the
    /// highest reachable level is 10.
    /// </summary>
    public int maxLevel => levels.Count - 1;

    /// <summary>
    /// Key of the upgrade tree read by RefreshStatsUpgrades; if that tree is missing, the lookup
    /// throws.
    /// </summary>
    public const string StatsTreeId = "stats";
    /// <summary>
    /// Entity id that both RefreshUpgrades and the completed-node counts use for stats upgrades.
    /// </summary>
    public const string StatsEntityId = "player";

    public Dictionary<string, ConsumableData> consumables;

    /// <summary>
    /// Outer key is the modifier name and inner key is the weapon name, filled by
    /// ReloadCustomModifiers.
    /// </summary>
    public Dictionary<string, Dictionary<string, CustomModifierData>> customModifiers;
    public Dictionary<string, WeaponData> weapons;
    public Dictionary<string, CostumeData> costumes;
    public Dictionary<string, ColorData> colors;
    public Dictionary<string, IntensityData> intensity;
    public Dictionary<string, EnemyData> enemies;
    public Dictionary<string, EnemyOption> enemiesOptions;
    public Dictionary<string, MissionData> missions;
    public Dictionary<string, MissionOption> missionOptions;
    public Dictionary<string, WaveData> waves;
    public Dictionary<string, BoxData> boxes;
    public Dictionary<string, BossData> bosses;
    public Dictionary<string, BossDialogData> bossDialogs;
    public Dictionary<string, ShopPackData> ftbPacks;
    public Dictionary<string, AchievementData> achievements;
    public Dictionary<string, LoadingTipData> loadingTips;
    public Dictionary<string, CoverTierData> covers;
    public Dictionary<string, DLCPackData> dlcPacks;
    public Dictionary<string, CVAPlacementData> cvaPlacements;
    public Dictionary<string, BreakthroughChancesText> breakthroughText;
    public Dictionary<string, DailyMissionsDiscountData> dailyDiscounts;

    public CommonData common;
    public MissionEvents missionEvents;
    public MGMCodes mgmCodes;
    /// <summary>
    /// Read and cleared by TryReload; while it is false, TryReload does nothing.
    /// </summary>
    public bool reloadRecommended;

    protected Dictionary<string, LevelData> levels;

    /// <summary>
    /// -1 means "not summed yet"; maxXP fills it on first read and keeps that value until Reload.
    /// </summary>
    int _maxXP = -1;

    /// <summary>
    /// Like _maxXP, -1 until ReloadMissions counts the "story" class.
    /// </summary>
    int _storyMissionsCount = -1;
    List<MissionData> _missionsOrdered;
    Dictionary<string, List<MissionData>> _missionsByClass;

    void ReloadConsumables()
    {
        // Collects one XmlArrayItem entry for each subclass of ConsumableData in its assembly.
        // XmlSerializer can then read the derived element types in the consumables array, not just
        // the base type.
        var itemTypes = new XmlAttributes();
        var assembly = typeof(ConsumableData).Assembly;
        foreach (var type in assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(ConsumableData)))
            {
                itemTypes.XmlArrayItems.Add(new XmlArrayItemAttribute(type));
            }
        }
        var overrides = new XmlAttributeOverrides();
        // Applies those item types to the "consumables" member of ConsumablesData only.
        overrides.Add(typeof(ConsumablesData), "consumables", itemTypes);
        ConsumablesData configData = new ConsumablesData();
        ConfigsToData.LoadFromXml(ref configData, "Consumables.xml", overrides);
        // Each entry runs its own Check before indexing.
        foreach (var consumable in configData.consumables)
            consumable.Check();
        // ToDictionary throws on a repeated id, so duplicate consumable ids in the XML fail the
        // load.
        consumables = configData.consumables.ToDictionary(c => c.id, c => c);
    }

    void ReloadCustomModifiers()
    {
        // Replaced with a fresh map on each call, so data from an earlier load is dropped.
        customModifiers = new Dictionary<string, Dictionary<string, CustomModifierData>>();
        var customModifierList = new Dictionary<string, CustomModifierData>();
        ConfigsToData.Load(ref customModifierList, "CustomModifiers_Sheet1", typeof(CustomModifierData));
        foreach (var item in customModifierList)
        {
            // Creates the inner map the first time a modifier name appears.
            if (!customModifiers.ContainsKey(item.Value.modifierName))
            {
                customModifiers[item.Value.modifierName] = new Dictionary<string, CustomModifierData>();
            }
            // Add throws if one modifier lists the same weapon name twice.
            customModifiers[item.Value.modifierName].Add(item.Value.weaponName, item.Value);
        }
    }
    void Awake()
    {
        LogTo("Data.Data");
    }

    /// <summary>
    /// Each call adds another handler to onUpgradeCompleted. Completing an upgrade refreshes only
    /// the entity named in the event.
    /// </summary>
    public void Init(Events events)
    {
        events.onUpgradeCompleted += (e, u) => RefreshUpgrades(e);
        Reload();
    }

    public void Reload_Android()
    {
        Reload();
    }

    void Reload()
    {
        // Both weapon sheets land in one dictionary. The second call passes true and a different
        // concrete type, so firearms and launchers share the weapons map.
        ConfigsToData.Load(ref weapons, "Weapons_Firearms", typeof(FirearmData));
        ConfigsToData.Load(ref weapons, "Weapons_Launchers", true, typeof(LauncherData));
        ConfigsToData.Load(ref costumes, "Costumes");
        ConfigsToData.Load(ref colors, "Colors");
        ConfigsToData.Load(ref intensity, "Intensity");
        ConfigsToData.Load(ref enemiesOptions, "Enemies_Options");
        ConfigsToData.Load(ref enemies, "Enemies_Main");
        ConfigsToData.Load(ref missionOptions, "Missions_Options");
        ConfigsToData.Load(ref missions, "Missions_All");
        ConfigsToData.Load(ref waves, "Waves_Story");
        ConfigsToData.Load(ref waves, "Waves_Special", true);
        ConfigsToData.Load(ref boxes, "Boxes");
        // Clearing _maxXP straight after the levels load makes the next maxXP read sum the new
        // table.
        ConfigsToData.Load(ref levels, "Levels");
        _maxXP = -1;
        ConfigsToData.Load(ref bosses, "Bosses_Bosses");
        ConfigsToData.Load(ref bossDialogs, "Bosses_Dialogs");
        ConfigsToData.Load(ref ftbPacks, "FTBPacks");
        ConfigsToData.Load(ref achievements, "Achievements");
        ConfigsToData.Load(ref loadingTips, "LoadingTips");
        ConfigsToData.Load(ref covers, "CustomModifiers_CoverTier", typeof(CoverTierData));
        ConfigsToData.Load(ref dlcPacks, "DLCPacks");
        ConfigsToData.Load(ref cvaPlacements, "CVAPlacements");
        ConfigsToData.Load(ref breakthroughText, "Upgrades_BreakthroughNodeChancesTexts", typeof(BreakthroughChancesText));
        // Runs after the table loads above and before the XML files; it fills dailyDiscounts from
        // its own sheet.
        LoadDailyDiscounts();
        ConfigsToData.LoadFromXml(ref common, "Common.xml");
        ConfigsToData.LoadFromXml(ref mgmCodes, "MGMCodes.xml");
        ConfigsToData.LoadFromXml(ref missionEvents, "Event.xml");

        // These run last because they build on missions, the custom modifier sheet, the upgrade
        // sheets and the consumables XML.
        ReloadMissions();
        ReloadCustomModifiers();
        ReloadUpgradeTrees();
        ReloadConsumables();
    }

    private void LoadDailyDiscounts()
    {
        // Groups rows from the discount sheet by itemId. Several rows for the same item are added
        // to one DailyMissionsDiscountData.
        dailyDiscounts = new Dictionary<string, DailyMissionsDiscountData>();
        var dailyDiscountsList = new Dictionary<string, DailyMissionsDiscountData.DiscountData>();
        ConfigsToData.Load(ref dailyDiscountsList, "Weapons_DailyDiscounts");
        foreach (var pair in dailyDiscountsList)
        {
            var data = pair.Value;
            DailyMissionsDiscountData discountData = null;
            if (!dailyDiscounts.TryGetValue(data.itemId, out discountData))
            {
                discountData = new DailyMissionsDiscountData(data.itemId);
                dailyDiscounts.Add(data.itemId, discountData);
            }

            discountData.AddDiscount(data);
        }
    }

    public void PostInit()
    {
        // A null id refreshes every weapon, costume and the stats, so upgradeTrees must already be
        // built by Reload.
        RefreshUpgrades(null);
    }

    public void TryReload()
    {
        if (reloadRecommended)
        {
            // The order matters: reload the tables, rebuild upgrades, then have the player data
            // check its saved state against the new configs.
            Reload();
            PostInit();
            Singleton.playerInfo.CheckSavePersistence();
            reloadRecommended = false;
        }
    }

    // Refresh upgrades of the given entity, or of all entities when none is given
    public void RefreshUpgrades(string entityId)
    {
        // A null or empty id means every entity is refreshed.
        bool forAll = string.IsNullOrEmpty(entityId);
        // Weapons
        foreach (var pair in weapons)
        {
            // Weapons match on their name field.
            if (forAll || pair.Value.name == entityId)
            {
                pair.Value.RefreshUpgrades();
            }
        }
        // Costumes
        foreach (var pair in costumes)
        {
            // Costumes match on their id field.
            if (forAll || pair.Value.id == entityId)
            {
                pair.Value.RefreshUpgrades();
            }
        }
        // Stats
        if (forAll || entityId == StatsEntityId)
        {
            RefreshStatsUpgrades();
        }
    }

    public int maxXP
    {
        get
        {
            // Sums nextLevelXP over each level once and caches it. For example, levels with 100,
            // 250 and 0 give 350.
            if (_maxXP == -1)
            {
                int value = 0;
                foreach (KeyValuePair<string, LevelData> pair in levels)
                {
                    value += pair.Value.nextLevelXP;
                }
                _maxXP = value;
            }
            return _maxXP;
        }
    }

    public LevelData GetLevelData(int level)
    {
        // The key is the level number as text, so a level with no entry throws
        // KeyNotFoundException.
        return levels[level.ToString()];
    }

    public LevelData GetCurrentLevelData()
    {
        return GetLevelData(Singleton.playerInfo.stats.level);
    }

    void ReloadMissions()
    {
        // Sorts every mission by id with Util.NaturalComparer. GroupBy keeps that order inside
        // each class group.
        _missionsOrdered = missions.Values.OrderBy(m => m.id, new Util.NaturalComparer()).ToList();

        // grouping missions in class and order them
        _missionsByClass = _missionsOrdered
            .GroupBy(m => m.missionClass)
            .ToDictionary(g => g.Key, g=>g.ToList());

        // This throws if no mission has class "story", and so does each lookup below. The group is
        // never empty, so Min and Max are safe once it exists.
        _storyMissionsCount = _missionsByClass["story"].Count;

        // The tier range comes only from story missions.
        _tierMin = _missionsByClass["story"].Select(m=>m.tier).Min();

        _tierMax = _missionsByClass["story"].Select(m=>m.tier).Max();
    }

    public static MissionData Mission(string id){
        // Reads the shared instance through Singleton; an unknown id throws.
        return Singleton.data.missions[id];
    }

    public IEnumerable<MissionData> MissionsOfClass(string missionClass){
        return MissionsOfClassTier(missionClass, -1);
    }

    public IEnumerable<MissionData> MissionsOfClassTier(string missionClass, int tier){

        // A tier of -1 means any tier. An unknown class gives an empty list. The result is a lazy
        // filter over the cached group.
        if(_missionsByClass.ContainsKey(missionClass))
            return _missionsByClass[missionClass].Where(m=>tier==-1 || m.tier == tier);
        else
            return new List<MissionData>();
    }

    int _tierMin;
    public int tierMin => _tierMin;
    int _tierMax;
    public int tierMax => _tierMax;

    public int storyMissionsCount => _storyMissionsCount;

    public Dictionary<string, UpgradeTreeData> upgradeTrees;
    // Upgrades:
    void ReloadUpgradeTrees()
    {
        // Nodes from all three sheets share one dictionary, each sheet typed to its own node
        // class. They are then grouped into trees by treeId.
        upgradeTrees = new Dictionary<string, UpgradeTreeData>();
        var upgradeNodesList = new Dictionary<string, UpgradeTreeData.NodeData>();
        ConfigsToData.Load(ref upgradeNodesList, "Upgrades_Weapons", typeof(UpgradeTreeData.WeaponNodeData));
        ConfigsToData.Load(ref upgradeNodesList, "Upgrades_Stats", true, typeof(UpgradeTreeData.StatNodeData));
        ConfigsToData.Load(ref upgradeNodesList, "Upgrades_Costumes", true, typeof(UpgradeTreeData.CostumeNodeData));

        foreach (var pair in upgradeNodesList)
        {
            UpgradeTreeData.NodeData data = pair.Value;
            UpgradeTreeData treeData = null;
            // Creates a tree on the first node that names it.
            if (!upgradeTrees.TryGetValue(data.treeId, out treeData))
            {
                treeData = new UpgradeTreeData(data.treeId);
                upgradeTrees.Add(treeData.id, treeData);
            }
            treeData.AddNode(data);
        }

        // Build runs only after every node is added, so each tree is complete when it is built.
        foreach (var pair in upgradeTrees)
        {
            pair.Value.Build();
        }
    }

    public int healthUpgradesCompleted { get; private set; }
    public int scanUpgradesCompleted { get; private set; }
    public int pointShootingUpgradesCompleted { get; private set; }

    public int healthUpgradesTotal { get; private set; }
    public int scanUpgradesTotal { get; private set; }
    public int pointShootingUpgradesTotal { get; private set; }

    /// <summary>
    /// Combines the summed playerHealth of the stats nodes with the two breakthrough node counts.
    /// </summary>
    public float healthTotalBonus =>
        healthUpgradesTotalBonus + (weaponsBTNodesCount + suitBTNodesCount) * 999f;
    private float healthUpgradesTotalBonus { get; set; }
    /// <summary>
    /// Not set inside this class; only suitBTNodesCount is recounted here.
    /// </summary>
    public int weaponsBTNodesCount { get; set; }
    public int suitBTNodesCount { get; set; }
    public UpgradeTreeData.StatNodeData statsUpgradeSumNode { get; private set; }

    void RefreshStatsUpgrades()
    {
        // Stays -1 on the first refresh, so no costume is equipped then.
        int oldSuitUnlock = -1;
        if (statsUpgradeSumNode != null)
        {
            oldSuitUnlock = statsUpgradeSumNode.suitUnlock;
        }
        // The previous suitUnlock is read before this line replaces the summary node.
        statsUpgradeSumNode = Singleton.playerInfo.upgrades.GetSummaryStatsUpgrade();

        // Throws if the "stats" tree was not built.
        var tree = upgradeTrees[StatsTreeId];
        healthUpgradesTotal = tree.GetNodesCountOfType(UpgradeTreeData.UpgradeType.StatsHealth);
        scanUpgradesTotal = tree.GetNodesCountOfType(UpgradeTreeData.UpgradeType.StatsScan);
        pointShootingUpgradesTotal = tree.GetNodesCountOfType(UpgradeTreeData.UpgradeType.StatsTapToFire);

        healthUpgradesCompleted = tree.GetCompletedNodesCountOfType(UpgradeTreeData.UpgradeType.StatsHealth, StatsEntityId);
        scanUpgradesCompleted = tree.GetCompletedNodesCountOfType(UpgradeTreeData.UpgradeType.StatsScan, StatsEntityId);
        pointShootingUpgradesCompleted = tree.GetCompletedNodesCountOfType(UpgradeTreeData.UpgradeType.StatsTapToFire, StatsEntityId);

        // Both totals restart at zero and then cover every node that GetAllNodes returns, whether
        // or not it is completed.
        healthUpgradesTotalBonus = 0.0f;
        suitBTNodesCount = 0;
        foreach (var node in tree.GetAllNodes())
        {
            // Each BreakThrough node in the stats tree adds one to suitBTNodesCount.
            if(node.GetUpgradeType() == UpgradeTreeData.UpgradeType.BreakThrough)
            {
                suitBTNodesCount++;
            }

            var statNodeData = node as UpgradeTreeData.StatNodeData;
            if(statNodeData != null)
            {
                healthUpgradesTotalBonus += statNodeData.playerHealth;
            }
        }

        if (oldSuitUnlock >= 0)
        {
            // Equips only when the unlock level went up. For example, 1 to 2 looks up the costume
            // for level 2; an unchanged or lower level does nothing.
            if (statsUpgradeSumNode.suitUnlock > oldSuitUnlock)
            {
                CostumeShopItem item = Singleton.shopData.GetCostumeShopItemBySuitUnlockLevel(statsUpgradeSumNode.suitUnlock);
                if (item != null)
                {
                    item.Equip();
                }
            }
        }
    }
}
