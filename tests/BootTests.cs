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
        Assert.Equal(new[] { "m1", "m2", "m10" }, data.MissionsOfClass("story").Select(m => m.id));
        Assert.Equal(new[] { "m1", "m2" }, data.MissionsOfClassTier("story", 1).Select(m => m.id));
        Assert.Empty(data.MissionsOfClass("unknown"));
        Assert.Equal((1, 3, 3), (data.tierMin, data.tierMax, data.storyMissionsCount));
        Assert.Equal((2, 350, 250), (data.maxLevel, data.maxXP, data.GetLevelData(1).nextLevelXP));
        Assert.IsType<MedkitConsumableData>(data.consumables["medkit"]);
        Assert.IsType<RocketStrikeAbilityData>(data.consumables["rocketStrike"]);
        Assert.Equal(11, data.consumables.Values.Select(c => c.GetType()).Distinct().Count());
        Assert.Equal(2, data.dailyDiscounts["medkit"].discounts.Count);
        Assert.Equal(new[] { "ChickenCannon", "ChickenMachinegun" }, data.customModifiers["heavy"].Keys.OrderBy(k => k));
        Assert.IsType<LauncherData>(data.weapons["ChickenRocketLauncher"]);
        Assert.Equal(2, data.missionEvents.list.Count);
    }
}
