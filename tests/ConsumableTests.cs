/*
 * Tests each consumable inside a mission started by GameTest.StartMission. Stock sets the saved
 * count of an item, and Get finds the player's consumable by id. A test calls Consume, advances
 * Engine time, and checks health, time scale, HUD modifiers, drones or enemy health. Grunt enemies
 * start at 1000 health, and the damage figures below are measured from that. The vanguard costume
 * changes which consumables are available, so tests that need goldenDrones, pulseWall,
 * rocketStrike or hostileResponse start with it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConsumableTests : GameTest
{
    static void Stock(string id, int count)
    {
        Singleton.playerInfo.consumables.SetConsumableCount(id, count);
    }

    [Fact]
    public void StockCooldownEventAndCostumeGates()
    {
        var player = StartMission();
        Assert.Equal(new[] { "armor", "defenseField", "drone", "medkit", "pointShooting", "revive", "scan" }, player.consumables.Select(c => c.id).OrderBy(i => i));
        var consumed = new List<string>();
        Singleton.events.onConsumed += (p, c) => consumed.Add(c.id);
        Stock("revive", 2);
        var revive = Get(player, "revive");
        var health = player.health;

        // The first revive lowers the saved count from 2 to 1 and leaves health as it was.
        revive.Consume();
        Assert.Equal(1, PlayerInfo.Load().consumables.GetConsumableCount("revive"));
        Assert.Equal(health, player.health);
        Assert.False(revive.IsReadyToConsume());
        // Recharge takes about one second. Progress is 0 right after use and about 0.5 after 0.5
        // s. A Consume during recharge does nothing, so the count stays 1. Progress reaches 1 by
        // 1.1 s.
        Assert.Equal(0f, revive.GetRechargeProgress(), 2);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, revive.GetRechargeProgress(), 1);
        revive.Consume();
        Assert.Equal(1, revive.count);
        Engine.Run(0.6f);
        Assert.Equal(1f, revive.GetRechargeProgress());
        revive.Consume();
        // By now the stock is used up, so this call leaves the count at 0 and raises no third
        // revive event.
        revive.Consume();
        Assert.Equal(0, revive.count);

        var scan = Get(player, "scan");
        scan.Consume();
        // Only two of the three scan attempts are recorded, as the consumed list shows; the 19 s
        // and 3 s steps put one attempt inside a recharge window.
        Engine.Run(19f);
        scan.Consume();
        Engine.Run(3f);
        scan.Consume();
        Assert.Equal(1, scan.count);
        Assert.Equal(new[] { "revive", "revive", "scan", "scan" }, consumed);

        // With vanguard, defenseField drops out of the available data, and goldenDrones,
        // hostileResponse, pulseWall and rocketStrike appear.
        Singleton.playerInfo.costumes.Equip("vanguard");
        Assert.Equal(new[] { "armor", "drone", "goldenDrones", "hostileResponse", "medkit", "pointShooting", "pulseWall", "revive", "rocketStrike", "scan" },
            Singleton.data.consumables.Values.Where(d => d.IsAvailbale()).Select(d => d.id).OrderBy(i => i));
    }

    [Fact]
    public void MedkitHealsOverItsDurationUpToMaxHealthWithItsSound()
    {
        // A blank medkit_use.wav is added so the sound can load; its AudioSource takes the file
        // name, so it can be found by name.
        CopyResources("Sounds/medkit_use.wav");
        var player = StartMission();
        Stock("medkit", 2);
        player.healthTotal = 100;
        player.health = 40;
        var medkit = Get(player, "medkit");
        medkit.Consume();
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.name == "medkit_use");
        // From 40 of 100, a heal of 50 brings health to 90 over about 2.5 s. Health is between 60
        // and 70 after one second. The HumanHealer is then removed.
        Assert.Equal("Healing 50 hp", Singleton.nui.hud.info);
        Engine.Run(1f);
        Assert.InRange(player.health, 60, 70);
        Engine.Run(1.5f);
        Assert.Equal(90f, player.health, 1);
        Assert.Null(player.GetComponent<HumanHealer>());

        Engine.Run(5f);
        // At 99.5 of 100 the medkit reports that it is not ready. At 80 it heals, but health stops
        // at 100 instead of reaching 130, and the second stocked medkit is used up.
        player.health = 99.5f;
        Assert.False(medkit.IsReadyToConsume());
        player.health = 80;
        medkit.Consume();
        Engine.Run(3f);
        Assert.Equal(100f, player.health);
        Assert.Equal(0, medkit.count);
    }

    [Fact]
    public void ArmorRaisesMaxAndCurrentHealthWithUpgrades()
    {
        Boot();
        // Completing health_1 in the stats tree before the mission loads gives both maximum and
        // current health of 200.
        Singleton.playerInfo.upgrades.CompleteUpgrade(Data.StatsEntityId, Singleton.data.upgradeTrees["stats"].GetAllNodes().First(n => n.id == "health_1"));
        var player = MissionScene.Load();
        Engine.Step();
        Assert.Equal((200f, 200f), (player.healthTotal, player.health));
    }

    [Fact]
    public void ScanSlowsTimeRaisesShotsAndScansTheEnemiesWithUpgrades()
    {
        Boot();
        Singleton.playerInfo.upgrades.CompleteUpgrade(Data.StatsEntityId, Singleton.data.upgradeTrees["stats"].GetAllNodes().First(n => n.id == "scan_1"));
        var player = MissionScene.Load();
        Engine.Step();
        var grunt = Grunt(new Vector3(0, 0, 10));
        var hud = Singleton.nui.hud;
        Get(player, "scan").Consume();
        // After scan_1, a scan sets time scale 0.4, accuracy modifier 0.3 and damage modifier 0.4,
        // and it marks the grunt as scanned.
        Assert.Equal((0.4f, 0.3f, 0.4f), (Time.timeScale, hud.accuracyModifier, hud.damageModifier));
        Assert.True(grunt.IsScanned());
        Get(player, "pointShooting").Consume();
        hud.Tap(grunt, grunt.Center());
        // As the expression reads, a tap deals 100 doubled by point shooting and raised by the 0.4
        // damage modifier: 1000 - 280 = 720.
        Assert.Equal(1000 - 100 * 2 * 1.4f, grunt.health);
        Engine.Run(3.5f);
        // Time scale is still 0.4 at 3.5 s and back to 1 at 4.5 s. The accuracy modifier lasts
        // longer and reaches 0 only after 12.1 s in all.
        Assert.Equal(0.4f, Time.timeScale);
        Engine.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.3f, hud.accuracyModifier);
        Engine.Run(7.6f);
        Assert.Equal(0f, hud.accuracyModifier);
    }

    [Fact]
    public void PointShootingTapsAtTheModifierOrTheBossModifier()
    {
        var player = StartMission();
        var focus = Get(player, "pointShooting");
        focus.Consume();
        // With no enemy in the scene, point shooting does not become active.
        Assert.False(Singleton.nui.hud.IsPointShootingActive());

        var grunt = Grunt(new Vector3(0, 0, 10));
        var chicken = Scene.Hive.Spawn(Hive.NameToId("chicken"), null).GetComponent<Character>();
        focus.Consume();
        var hud = Singleton.nui.hud;
        hud.Tap(grunt, grunt.Center());
        hud.Tap(chicken, chicken.Center());
        // Each grunt tap deals 200 (1000 to 800), the chicken takes the boss modifier instead, and
        // taps reads 3 after two taps.
        Assert.Equal((800f, 4850f, 3), (grunt.health, chicken.health, hud.taps));
        for (int i = 0; i < 4; i++)
            hud.Tap(grunt, grunt.Center());
        // Only three of the four further taps land: 800 - 3 × 200 = 200.
        Assert.Equal(200f, grunt.health);
        Engine.Run(6.1f);
        Assert.False(hud.IsPointShootingActive());
    }

    [Fact]
    public void DronesSpawnAtTheTaskOrBehindTheCoverAndFightUntilGone()
    {
        var player = StartMission();
        Stock("drone", 3);
        var drone = Get(player, "drone");
        drone.Consume();
        // With no enemy present, the drone use is not spent, so the count stays at 3.
        Assert.Equal(3, drone.count);
        var grunt = Grunt(new Vector3(0, 0, 10));
        drone.Consume();
        var drones = Scene.Hive.drones.Cast<Drone>().ToList();
        Assert.Equal(2, drones.Count);
        // Both drones appear at the spawn point, compared as formatted strings.
        Assert.All(drones, d => Assert.Equal(new Vector3(1, 2, -1).ToString(), d.transform.position.ToString()));
        Assert.All(drones, d => Assert.Equal("DroneConsumable", d.transform.parent.name));
        Engine.Run(1f);
        Assert.Equal(900f, grunt.health, 0);
        Engine.Run(10f);
        drone.Consume();
        // The count still reads 2 after this call, so this use is not spent.
        Assert.Equal(2, drone.count);

        Engine.Run(10f);
        // Removing the spawn point makes the drones spawn behind the player's cover, relative to
        // where the player faces; here that is (-2.5, 2, 1), facing right, with dps factor 1.
        Object.DestroyImmediate(Object.FindObjectsOfType<Transform>().First(t => t.name == "PlayerDroneSpawn").gameObject);
        player.transform.forward = Vector3.right;
        Grunt(new Vector3(10, 0, 1));
        drone.Consume();
        // Skip(2) leaves out the first pair of drones, so only the new ones are checked.
        var late = Scene.Hive.drones.Skip(2).Cast<Drone>().ToList();
        Assert.Equal(2, late.Count);
        Assert.All(late, d => Assert.Equal(new Vector3(-2.5f, 2, 1).ToString(), d.transform.position.ToString()));
        Assert.All(late, d => Assert.Equal((1f, Vector3.right.ToString()), (d.dpsFactor, d.transform.forward.ToString())));
    }

    [Fact]
    public void GoldenDronesTakeTheCostumesDamageFactorAndAmmo()
    {
        var player = StartMission("vanguard");
        Grunt(new Vector3(0, 0, 10));
        Get(player, "goldenDrones").Consume();
        var drones = Scene.Hive.drones.Cast<Drone>().ToList();
        Assert.Equal(2, drones.Count);
        // With vanguard, golden drones get dps factor 1.25 and use the secondary weapon.
        Assert.All(drones, d => Assert.Equal((1.25f, true), (d.dpsFactor, d.useSecondaryWeapon)));
    }

    [Fact]
    public void DefenseFieldOnlyInCoverAbsorbsItsHPForItsDuration()
    {
        var player = StartMission();
        var field = Get(player, "defenseField");
        var cover = player.cover;
        player.cover = null;
        field.Consume();
        // Without cover, the defense field does not activate.
        Assert.False(player.IsDefenseFieldActive());

        player.cover = cover;
        field.Consume();
        var health = player.health;
        player.Damage(150, new DamageInfo());
        // The field absorbs 200 in all: the whole 150 hit, then 50 of the 100 hit. The other 50
        // gets through, and the field is used up.
        Assert.Equal(health, player.health);
        player.Damage(100, new DamageInfo());
        Assert.Equal(health - 50, player.health);
        Assert.False(player.IsDefenseFieldActive());
    }

    [Fact]
    public void HostileResponsePulseWallAndRocketStrikeHitWhatIsInReach()
    {
        var player = StartMission("vanguard");
        var grunt = Grunt(new Vector3(0, 0, 10));
        var far = Grunt(new Vector3(0, 0, 30));
        var cover = Util.MoveTo(new GameObject("EnemyCover"), new Vector3(2, 0, 10)).AddComponent<Cover>();
        var crate = Util.MoveTo(new GameObject("Crate"), new Vector3(0, 0, 15)).AddComponent<Destructible>();
        cover.health = crate.health = 1000;

        Get(player, "pulseWall").Consume();
        Engine.Run(2.5f);
        // After 2.5 s, the pulse wall has taken 200 from the grunt at 10 m and nothing from the
        // one at 30 m. The enemy cover loses 100 and the crate 300. The player's cover is at 100.
        Assert.Equal((800f, 1000f, 900f, 700f, 100f), (grunt.health, far.health, cover.health, crate.health, player.cover.health));

        Get(player, "rocketStrike").Consume();
        // Rocket strike takes 300 from each grunt, the far one included: 800 to 500, and 1000 to
        // 700.
        Assert.Equal((500f, 700f), (grunt.health, far.health));

        Get(player, "hostileResponse").Consume();
        Engine.Run(6f);
        // Over 6 s, hostile response kills the near grunt and brings the far one to about 200 and
        // the enemy cover to about 650. The player's own cover stays at 100.
        Assert.Equal(0f, grunt.health);
        Assert.InRange(far.health, 195, 205);
        Assert.InRange(cover.health, 645, 655);
        Assert.Equal(100f, player.cover.health);
    }
}
