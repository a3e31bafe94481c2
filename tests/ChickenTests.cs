/*
 * Drives the Chicken enemy and the grenade beacon frame by frame and checks what they do.
 * ChickenTests spawn one chicken through Scene.Hive near a mission's player, advance time with
 * Engine.Step or Engine.Run, and read the chicken's state class name, its animator hash, the
 * player's health and objects found in the scene. Watch, NextShootDamage and StepWhile turn that
 * stepping into a state trace or a damage figure, and Watch counts each Engine.Step as 1/30 s.
 * GrenadeBeaconTests place hand-built grenades and check Scene.Hive.grenades and who takes damage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChickenTests : GameTest
{
    Player _player;

    /// <summary>
    /// Spawns a chicken 40 units ahead of the mission's player. When tutorial is true, the Tutorial
    /// object is created before the chicken, and parameters, when given, replace the chicken's data
    /// string after spawning.
    /// </summary>
    Chicken Spawn(bool tutorial = false, string parameters = null)
    {
        _player = StartMission();
        // A very large health pool keeps the player alive through runs of up to a minute of
        // chicken fire, so health loss can be measured instead of ending the mission.
        _player.health = _player.healthTotal = 100000;
        if (tutorial)
            new GameObject("Tutorial").AddComponent<Tutorial>();
        var chicken = Scene.Hive.Spawn(Hive.NameToId("chicken"), null).GetComponent<Chicken>();
        Util.MoveTo(chicken.gameObject, new Vector3(-2, 0, 40));
        if (parameters != null)
            chicken.data.parameters = parameters;
        return chicken;
    }

    static GameObject Child(Component root, string name)
    {
        return Util.FindChildInHierarchy(root, name);
    }

    static string State(Chicken chicken)
    {
        return chicken.state.GetType().Name;
    }

    static int AnimatorState(Chicken chicken)
    {
        return chicken.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash;
    }

    /// <summary>The states the chicken goes through, one entry a change, for the given time.</summary>
    static List<string> Watch(Chicken chicken, float seconds, System.Action<Chicken> eachFrame = null)
    {
        var seen = new List<string>();
        // At 1/30 s per step, 45 seconds is about 1350 frames; the loop stops early if the chicken
        // is destroyed.
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            Engine.Step();
            if (!chicken)
                break;
            eachFrame?.Invoke(chicken);
            // The weapon checks run in this order, so a frame where several report shooting is
            // labelled Machinegun first, then Cannon, then RocketLauncher.
            var name = State(chicken) + (chicken.IsShootingWithMachinegun() ? ":Machinegun" : chicken.IsShootingWithCannon() ? ":Cannon" : chicken.IsShootingWithRockets() ? ":RocketLauncher" : "");
            // Only changes are recorded, so a state that lasts many frames appears once, while two
            // separate Shoots with other states between appear twice.
            if (seen.Count == 0 || seen.Last() != name)
                seen.Add(name);
        }
        return seen;
    }

    /// <summary>The player's health lost over the chicken's next Shoot.</summary>
    float NextShootDamage(Chicken chicken)
    {
        // The first wait finishes any Shoot already under way, so the measurement always covers
        // one whole new Shoot. Health is sampled once the state has turned to Shoot.
        StepWhile(() => State(chicken) == "Shoot");
        StepWhile(() => State(chicken) != "Shoot");
        var health = _player.health;
        StepWhile(() => State(chicken) == "Shoot");
        return health - _player.health;
    }

    static void StepWhile(System.Func<bool> condition)
    {
        for (var frames = 0; condition(); frames++)
        {
            // 3000 frames is 100 seconds at 30 frames a second, so a state that never changes
            // fails the test instead of looping forever.
            Assert.True(frames < 3000);
            Engine.Step();
        }
    }

    [Fact]
    public void StartMountsWeaponsSleepsWakesWithLampsAndWalksToTheNearestPlace()
    {
        var chicken = Spawn();
        // Each of the five mounts holds exactly one Weapon, named after the mount without Left or
        // Right; for example, CannonLeft holds ChickenCannon. Only the rocket mounts hold a
        // Launcher.
        foreach (var mount in new[] { "Machinegun", "CannonLeft", "CannonRight", "RocketLauncherLeft", "RocketLauncherRight" })
        {
            var weapon = Child(chicken, mount).GetComponentsInChildren<Weapon>().Single();
            Assert.Equal("Chicken" + mount.Replace("Left", "").Replace("Right", ""), weapon.name);
            Assert.Equal(mount.StartsWith("Rocket"), weapon is Launcher);
        }
        var lamps = chicken.FindCustomChildren(o => o.name == "LampGlowPos").ToList();
        Assert.Equal(2, lamps.Count);
        Assert.All(lamps, l => Assert.Equal("Point021", l.GetParent().name));

        Engine.Step();
        // Timeline: Sleeping after the first frame, WakingUp at 1 s, and Walking by 4 s, where the
        // animator plays Base.Moving and the lamps are on.
        Assert.Equal(("Sleeping", Animator.StringToHash("Base.Sleeping")), (State(chicken), AnimatorState(chicken)));
        Engine.Run(1f);
        Assert.Equal(("WakingUp", Animator.StringToHash("Base.WakingUp")), (State(chicken), AnimatorState(chicken)));
        Engine.Run(3f);
        Assert.Equal(("Walking", Animator.StringToHash("Base.Moving")), (State(chicken), AnimatorState(chicken)));
        Assert.All(lamps, l => Assert.True(l.activeSelf));
        Engine.Run(10f);
        // After 10 more seconds of walking, the chicken stands within 2.1 units of the point (-8,
        // 0, 24).
        Assert.True(Vector3.Distance(chicken.transform.position, new Vector3(-8, 0, 24)) <= 2.1f);
    }

    [Fact]
    public void FightAimsAndShootsTheWeightedWeaponNeverWalksTwiceAndStomps()
    {
        CopyResources("Sounds/ED290_step.wav");
        // Going by the other tests, the first three values choose the weapon: 1,0,0 gives
        // machinegun, 0,1,0 cannon and 0,0,1 rockets. Here only the cannon fires.
        var chicken = Spawn(parameters: "chicken:0,1,0,60,120,400");
        // With recoverChance set to 100, the chicken goes through PostShoot and back to Waiting
        // after each Shoot, as the expected trace shows.
        chicken.data.recoverChance = 100;
        var laser = Child(chicken, "CannonLeft").GetComponentsInChildren<MeshRenderer>(true).Single();
        bool laserOn = false, sniping = false, facing = false;
        var health = _player.health;
        var seen = Watch(chicken, 45, c =>
        {
            // Laser, sniper registration and facing are sampled only during PreShoot frames. Each
            // flag needs to be true in just one such frame.
            if (State(c) != "PreShoot")
                return;
            laserOn |= laser.enabled;
            sniping |= Scene.Hive.snipers.ContainsKey(c);
            var toPlayer = Util.ZeroY(_player.transform.position - c.transform.position);
            facing |= Vector3.Angle(c.transform.forward, toPlayer) < 40;
        });
        Assert.True(laserOn && sniping && facing);
        // Skip(3) drops the first three recorded changes, so the checked run starts at a Walking
        // entry. In it, Walking is always followed by Waiting, never by a second Walking.
        Assert.Equal(new[] { "Walking", "Waiting", "PreShoot", "Shoot:Cannon", "PostShoot", "Waiting", "Walking", "Waiting", "PreShoot", "Shoot:Cannon" }, seen.Skip(3).Take(10));
        Assert.True(health > _player.health);
        // The health lost is a whole number of 60-point steps.
        Assert.Equal(0, (health - _player.health) % 60);

        // Raising the left foot 0.3 units for one frame and putting it back counts as a step. The
        // step plays ED290_step, whose file CopyResources copied in above, and shakes the camera.
        chicken.leftFoot.position += Vector3.up * 0.3f;
        Engine.Step();
        chicken.leftFoot.position -= Vector3.up * 0.3f;
        Engine.Step();
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.name == "ED290_step");
        Assert.True(Scene.Camera.shake > 0);
    }

    [Fact]
    public void TheShootHitsAddUpToNoMoreThanThePerSecondParamPlans()
    {
        var chicken = Spawn(parameters: "chicken:1,0,0,3,120,400");
        Engine.Step();
        // 3 a second over the first window of 3 + 1 + 2 + 3 s plans 27: one machinegun hit of 20.
        Assert.Equal(20f, NextShootDamage(chicken));
        chicken.data.parameters = "chicken:1,0,0,300,120,400";
        var damage = NextShootDamage(chicken);
        // Every hit of a Shoot of at least 2.5 s, at no fewer than 7.5 shots a second at 30 frames a second.
        Assert.True(damage >= 20 * 18 && damage % 20 == 0);
    }

    [Fact]
    public void EveryRocketSalvoFiresEightRocketsALauncherWorthParamFive()
    {
        var chicken = Spawn(parameters: "chicken:0,0,1,60,120,400");
        Engine.Step();
        // Two consecutive salvos each take 800 health, so the damage does not vary from salvo to
        // salvo.
        Assert.Equal((800f, 800f), (NextShootDamage(chicken), NextShootDamage(chicken)));
    }

    [Fact]
    public void TutorialShootsRocketsThenCannonThenMachinegun()
    {
        var chicken = Spawn(tutorial: true);
        // Setting recoverChance to 0 keeps these trace entries free of PostShoot; only the first
        // four Shoot entries are compared.
        chicken.data.recoverChance = 0;
        var shots = Watch(chicken, 60).Where(s => s.StartsWith("Shoot")).Take(4);
        Assert.Equal(new[] { "Shoot:RocketLauncher", "Shoot:Cannon", "Shoot:Machinegun", "Shoot:Machinegun" }, shots);
    }

    [Fact]
    public void ScanPicksAWeakSpotThatMultipliesHitsNearIt()
    {
        var chicken = Spawn();
        Engine.Step();
        var point020 = Child(chicken, "Point020").transform.position;
        // A hit at Point020 before any Scan costs exactly its 100 points (5000 to 4900), and no
        // weak spot exists yet.
        chicken.Damage(100, new HitInfo { hitObject = chicken.gameObject, hitPoint = point020 });
        Assert.Equal((4900f, (Collider)null), (chicken.health, chicken.GetWeakSpot()));

        chicken.Scan(3f, false);
        var spot = chicken.GetWeakSpot();
        // After Scan, a hit 0.3 units from the weak spot costs 300 instead of 100 (4900 to 4600).
        // It counts one weak-spot hit for both the chicken and the mission statistics, and it
        // shows the red Critical Hit text.
        chicken.Damage(100, new HitInfo { hitObject = chicken.gameObject, hitPoint = spot.transform.position + new Vector3(0.3f, 0, 0) });
        Assert.Equal((4600f, 1, 1), (chicken.health, chicken.GetWeakSpotHits(), Singleton.statistics.missionStatistics.weakSpotHits));
        Assert.Equal("[ff0000]Critical Hit!", chicken.GetComponent<CharacterStatus>().text);

        // Thirty fresh chickens, each scanned once, must pick only among these five parts and must
        // pick more than one of them, so the choice is not fixed.
        var picked = Enumerable.Range(0, 30).Select(i =>
        {
            var c = Scene.Hive.Spawn(Hive.NameToId("chicken"), null).GetComponent<Chicken>();
            c.Scan(2f, false);
            return c.GetWeakSpot().name;
        }).ToHashSet();
        Assert.Subset(new HashSet<string> { "Hips", "LeftFoot", "Point020", "RightFoot", "Turret" }, picked);
        Assert.True(picked.Count > 1);

        // With a Tutorial object present, the scan always picks Point020.
        new GameObject("Tutorial").AddComponent<Tutorial>();
        var tutorialChicken = Scene.Hive.Spawn(Hive.NameToId("chicken"), null).GetComponent<Chicken>();
        tutorialChicken.Scan(2f, false);
        Assert.Equal("Point020", tutorialChicken.GetWeakSpot().name);
    }

    [Fact]
    public void MissionDeathThrowsEveryRendererAsAChunkWithThreeExplosions()
    {
        var chicken = Spawn();
        Engine.Step();
        chicken.Damage(10000, new DamageInfo());
        var renderers = chicken.GetComponentsInChildren<Renderer>(true);
        // On a mission death, each renderer becomes a loose 10-mass chunk with a BoxCollider on
        // the dynamic layer and is thrown with some velocity.
        Assert.All(renderers, r => Assert.Equal((10f, Const.LayerDynamic, true), (r.GetComponent<Rigidbody>().mass, r.gameObject.layer, r.GetComponent<BoxCollider>() != null)));
        Assert.All(renderers, r => Assert.True(r.GetComponent<Rigidbody>().velocity.magnitude > 0));
        var booms = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Boom").ToList();
        // Three Boom objects appear, each with an explosion effect as its first child. By 3.1 s,
        // both they and the chicken are gone.
        Assert.Equal(3, booms.Count);
        Assert.All(booms, b => Assert.StartsWith("FxExplosion0", b.GetChild(0).name));
        Engine.Run(3.1f);
        Assert.False(chicken);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Boom");
    }

    [Fact]
    public void TutorialDeathIsARagdollThatDissolvesOverFourAndAHalfSeconds()
    {
        var chicken = Spawn(tutorial: true);
        Engine.Step();
        chicken.Damage(10000, new DamageInfo());
        // A tutorial death instead turns every collider to the ragdoll layer, makes every body
        // non-kinematic and pins Point020 with a FixedJoint.
        Assert.All(chicken.GetComponentsInChildren<Collider>(true), c => Assert.Equal(Const.LayerRagdoll, c.gameObject.layer));
        Assert.All(chicken.GetComponentsInChildren<Rigidbody>(true), b => Assert.False(b.isKinematic));
        Assert.NotNull(Child(chicken, "Point020").GetComponent<FixedJoint>());
        var mesh = chicken.GetComponentsInChildren<MeshRenderer>(true).First();
        Engine.Run(4f);
        // At 4 s the mesh alpha is about half, and by 4.6 s the chicken is destroyed.
        Assert.InRange(mesh.material.color.a, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.False(chicken);
    }
}

public class GrenadeBeaconTests : GameTest
{
    /// <summary>
    /// Builds a grenade at the given position that carries an ExplosiveProjectile and a
    /// GrenadeBeacon heading for flyingTo. Its beaconEffect is an empty object.
    /// </summary>
    static GrenadeBeacon Throw(Vector3 at, Vector3 flyingTo)
    {
        var go = Util.MoveTo(new GameObject("Grenade"), at);
        go.AddComponent<ExplosiveProjectile>();
        var beacon = go.AddComponent<GrenadeBeacon>();
        beacon.beaconEffect = new GameObject("BeaconEffect");
        beacon.flyingTo = flyingTo;
        return beacon;
    }

    [Fact]
    public void TheHiveGrenadesNearTheTargetStopsAwayAndTheGrenadeGoesOffAtItsTimeout()
    {
        var player = StartMission();
        var health = player.health;
        var beacon = Throw(new Vector3(0, 0, 2), new Vector3(0, 0, 2.5f));
        Engine.Step();
        // A grenade 2 units from the player is tracked with the value 3, and the grenade goes off
        // 2.8 + 0.2 = 3 s later.
        Assert.Equal(3f, Scene.Hive.grenades[beacon]);
        // At 20 units away the grenade drops out of the tracked set; moving it back near the
        // player puts it back in.
        beacon.transform.position = new Vector3(0, 0, 20);
        Engine.Step();
        Assert.Empty(Scene.Hive.grenades);
        beacon.transform.position = new Vector3(0, 0, 2);
        Engine.Run(2.8f);
        // At 2.8 s the grenade still exists, is tracked and has not hurt the player; by 3.0 s it
        // has exploded, dropped out of the set and taken health.
        Assert.True(beacon && Scene.Hive.grenades.ContainsKey(beacon) && player.health == health);
        Engine.Run(0.2f);
        Assert.False(beacon);
        Assert.Empty(Scene.Hive.grenades);
        Assert.True(player.health < health);
    }

    [Fact]
    public void ItExplodesOnContactInsideTheFieldOrOnArrivalWithThePlayerClear()
    {
        var player = StartMission();
        var near = Grunt(new Vector3(0, 0, 10.5f));
        var half = Grunt(new Vector3(0, 0, 12.5f));
        var arrived = Throw(new Vector3(0, 0, 10), new Vector3(0, 0, 10));
        // A grenade already at its target, 10 units from the player, goes off on the first frame.
        // The grunt 0.5 units away ends at 900 health and the one 2.5 units away ends at 950.
        Engine.Step();
        Assert.False(arrived);
        Assert.Equal((900f, 950f), (near.health, half.health));

        var waiting = Throw(new Vector3(0, 0, 2), new Vector3(0, 0, 2));
        var flying = Throw(new Vector3(0, 0, 6), new Vector3(0, 0, 3));
        Engine.Step();
        // Neither grenade near the player goes off on its own: one is waiting at its target and
        // the other is still in flight.
        Assert.True(waiting && flying);
        // Setting the contact flag and one collision makes the flying grenade explode on the next
        // frame.
        flying.explodeOnContanct = true;
        flying.GetComponent<ExplosiveProjectile>().NumCollisions = 1;
        Engine.Step();
        Assert.False(flying);

        // The player's defenseField consumable is used first; the waiting grenade, moved to 0.5
        // units from the player, then goes off on the next frame.
        Get(player, "defenseField").Consume();
        waiting.transform.position = new Vector3(0, 0, 0.5f);
        Engine.Step();
        Assert.False(waiting);
    }
}
