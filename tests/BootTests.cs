/*
 * Boots the game from its data files and checks the loaded tables, upgrade effects, reloading,
 * saved player state and the errors raised by bad data. Each test calls Boot() from GameTest and
 * then reads Singleton.data, Singleton.playerInfo or Singleton.events. Tests that need altered
 * data first rewrite files in the folder that CopyResources() returns, before Boot() reads them.
 * Restart() boots again, so a test can check what survives into a new start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootLoadsEveryTable()
    {
        Boot();
        var data = Singleton.data;
        // m10 comes after m2, so the story list is not in ordinal string order, which would give
        // m1, m10, m2.
        Assert.Equal(new[] { "m1", "m2", "m10" }, data.MissionsOfClass("story").Select(m => m.id));
        Assert.Equal(new[] { "m1", "m2" }, data.MissionsOfClassTier("story", 1).Select(m => m.id));
        Assert.Empty(data.MissionsOfClass("unknown"));
        // The story mission count of 3 matches the three story ids checked above; tiers span 1 to
        // 3.
        Assert.Equal((1, 3, 3), (data.tierMin, data.tierMax, data.storyMissionsCount));
        Assert.Equal((2, 350, 250), (data.maxLevel, data.maxXP, data.GetLevelData(1).nextLevelXP));
        Assert.IsType<MedkitConsumableData>(data.consumables["medkit"]);
        Assert.IsType<RocketStrikeAbilityData>(data.consumables["rocketStrike"]);
        // Eleven distinct concrete consumable classes must come out of the consumables table, so
        // each added or dropped data class changes this count.
        Assert.Equal(11, data.consumables.Values.Select(c => c.GetType()).Distinct().Count());
        Assert.Equal(2, data.dailyDiscounts["medkit"].discounts.Count);
        Assert.Equal(new[] { "ChickenCannon", "ChickenMachinegun" }, data.customModifiers["heavy"].Keys.OrderBy(k => k));
        Assert.IsType<LauncherData>(data.weapons["ChickenRocketLauncher"]);
        Assert.Equal(2, data.missionEvents.list.Count);
    }
}

public class UpgradeAndSaveTests : GameTest
{
    static UpgradeTreeData.NodeData Node(string tree, string id)
    {
        return Singleton.data.upgradeTrees[tree].GetAllNodes().First(n => n.id == id);
    }

    [Fact]
    public void CompletingAnUpgradeRefreshesThatEntityAlone()
    {
        Boot();
        var raised = new System.Collections.Generic.List<string>();
        Singleton.events.onUpgradeCompleted += (entity, node) => raised.Add(entity + "/" + node.id);
        var upgrades = Singleton.playerInfo.upgrades;
        // The recruit node goes straight into the completed set without CompleteUpgrade, so
        // nothing refreshes recruit's data. That is why defenseFieldHP stays 200 until the
        // explicit RefreshUpgrades call lifts it to 250.
        upgrades.completed.Add("recruit/recruit_field_1");

        // Completing cannon_1 raises the event once and refreshes only ChickenCannon, whose damage
        // becomes 70.
        upgrades.CompleteUpgrade("ChickenCannon", Node("ChickenCannon", "cannon_1"));

        Assert.Equal(new[] { "ChickenCannon/cannon_1" }, raised);
        Assert.Equal(70f, Singleton.data.weapons["ChickenCannon"].damage);
        Assert.Equal(200f, Singleton.data.costumes["recruit"].defenseFieldHP);
        Singleton.data.RefreshUpgrades("recruit");
        Assert.Equal(250f, Singleton.data.costumes["recruit"].defenseFieldHP);
    }

    [Fact]
    public void StatsSummarySumsCompletedNodesAndSuitUnlockEquipsTheCostume()
    {
        Boot();
        var upgrades = Singleton.playerInfo.upgrades;
        upgrades.CompleteUpgrade(Data.StatsEntityId, Node("stats", "health_1"));
        upgrades.CompleteUpgrade(Data.StatsEntityId, Node("stats", "health_2"));
        upgrades.CompleteUpgrade(Data.StatsEntityId, Node("stats", "tap_1"));
        var sum = Singleton.data.statsUpgradeSumNode;
        // The stats sum node adds up the completed stats nodes: the two health nodes give 125
        // health, and the taps and cooldown values come from the completed nodes.
        Assert.Equal((125f, 2, -10f), (sum.playerHealth, sum.pointShootingTaps, sum.pointShootingCooldown));
        Assert.Equal((2, 2), (Singleton.data.healthUpgradesCompleted, Singleton.data.healthUpgradesTotal));
        Assert.Equal("recruit", Singleton.playerInfo.costumes.GetEquippedCostumeData().id);

        upgrades.CompleteUpgrade(Data.StatsEntityId, Node("stats", "suit_1"));
        Assert.Equal("vanguard", Singleton.playerInfo.costumes.GetEquippedCostumeData().id);
        // The expected bonus is written as its parts, 50 + 75 + 999 = 1124, and is read after
        // suit_1 has equipped vanguard.
        Assert.Equal(50 + 75 + 999f, Singleton.data.healthTotalBonus);
    }

    [Fact]
    public void TryReloadOnlyWhenRecommended()
    {
        Boot();
        var data = Singleton.data;
        var weapons = data.weapons;
        Singleton.playerInfo.costumes.equipped = "retired";
        // With reloadRecommended false, TryReload keeps the same weapons dictionary and leaves the
        // equipped costume as set.
        data.TryReload();
        Assert.Same(weapons, data.weapons);
        Assert.Equal("retired", Singleton.playerInfo.costumes.equipped);

        data.reloadRecommended = true;
        // Once the flag is set, TryReload builds a new weapons table, clears the equipped costume
        // to null and resets the flag.
        data.TryReload();
        Assert.NotSame(weapons, data.weapons);
        Assert.Null(Singleton.playerInfo.costumes.equipped);
        Assert.False(data.reloadRecommended);
    }

    [Fact]
    public void WhatThePlayerEarnedAndEquippedIsThereAfterANewStart()
    {
        Boot();
        Singleton.playerInfo.stats.EarnMoney("hard", 40, "Test", "item", "source");
        Singleton.playerInfo.stats.EarnRP(7, "Test", "item");
        // Equips the costume unlocked at suit level 1, which is vanguard according to the Restart
        // assertion below.
        Singleton.shopData.GetCostumeShopItemBySuitUnlockLevel(1).Equip();

        Restart();
        Assert.Equal((40, 7, "vanguard"), (Singleton.playerInfo.stats.money["hard"], Singleton.playerInfo.stats.rp, Singleton.playerInfo.costumes.equipped));
    }

    [Fact]
    public void AConsumableWhoseHudIconIsMissingIsReported()
    {
        var file = Path.Combine(CopyResources(), "Consumables.xml");
        // Inserts the attribute by plain text replacement, so this depends on Consumables.xml
        // containing exactly `<armor id="armor"`. If that text is absent, nothing changes and the
        // log assertion fails.
        File.WriteAllText(file, File.ReadAllText(file).Replace("<armor id=\"armor\"", "<armor id=\"armor\" hudIconTexturePath=\"Icons/no_such_icon\""));
        var stdout = System.Console.Out;
        var log = new StringWriter();
        // Console output is redirected only around Boot(), so the log holds just the boot
        // messages.
        System.Console.SetOut(log);
        Boot();
        System.Console.SetOut(stdout);
        Assert.Contains("Missing resource: Icons/no_such_icon", log.ToString());
    }

    /// <summary>
    /// Each case leaves one table empty of what boot requires: a missions file whose only mission
    /// is of class event, so there is no story mission, or a stats upgrade file with only its
    /// header.
    /// </summary>
    [Theory]
    [InlineData("Missions_All.tsv", "id\tmissionClass\ttier\ne1\tevent\t1\n")]
    [InlineData("Upgrades_Stats.tsv", "id\ttreeId\ttype\n")]
    public void DataWithoutAStoryMissionOrAStatsTreeThrows(string file, string content)
    {
        File.WriteAllText(Path.Combine(CopyResources(), file), content);
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Boot());
    }
}
