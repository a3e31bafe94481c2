/*
 * Runs a walking, shooting enemy through a chain of states: Sleeping, WakingUp and Waiting at
 * start, then walks between ChickenPlace points found under the current mission task, or runs
 * PreShoot, Shoot, PostShoot and a timed Waiting in a loop. Init mounts one weapon per named child
 * object and keeps a weapon-to-mount map. OnUpdate reads that map to aim, pick a weapon by
 * weights, drive the aiming lasers and plan damage. OnEnter copies each state to the animator
 * through the ordered statesMap and handles death. Scan picks a random weak-spot collider, and
 * ModifyDamage multiplies hits near it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmetor;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class Chicken: Character, IShooter
{

	/// <summary>
	/// Maps each created weapon to the mount object it is parented under. GetMuzzle returns the
	/// mount's transform, and OnEnter finds the rocket launchers by mount name.
	/// </summary>
	Dictionary<Weapon, GameObject> weapons = new Dictionary<Weapon, GameObject>();

	/// <summary>
	/// Dissolve delay and length for the tutorial death; their sum, 4.5 s, becomes the Dying
	/// state's duration.
	/// </summary>
	public const float ChickenDisappearanceDelay = 3.5f;
	public const float ChickenDisappearanceTime = 1.0f;

	/// <summary>
	/// Filled lazily while Waiting. Holds every ChickenPlace under the current task; place is the
	/// one last walked to, and it is left out when the next random walk target is picked.
	/// </summary>
	protected List<ChickenPlace> places;
	protected ChickenPlace place;

	/// <summary>
	/// The states are tested with `is`, so each subclass of Staying or Moving also matches its base
	/// type in statesMap and in the checks below.
	/// </summary>
	protected class Sleeping : Staying {}
	protected class WakingUp : Staying {}
	protected class Walking : Moving { public ChickenPlace to; public Walking(ChickenPlace to) : base(to.transform.position) { this.to = to; } }
	protected class Waiting : Staying {}
	protected class PreShoot : Staying {}
	/// <summary>
	/// IsActuallyShooting compares the enum name with the weapon name minus its "Chicken" prefix,
	/// so the names must stay Machinegun, Cannon and RocketLauncher.
	/// </summary>
	protected class Shoot : Staying { public enum With { Machinegun, Cannon, RocketLauncher }; public With with; public Shoot(With with) { this.with = with; } }
	protected class PostShoot : Staying {}

	/// <summary>
	/// Ordered pairs of state type and animator "state" integer. The field is static, so every
	/// instance shares it, and each Init rebuilds it. OnEnter takes the first entry whose type
	/// equals the state's type or is a base of it, so the order decides the result.
	/// </summary>
	static List<KeyValuePair<Type, int>> statesMap;

	/// <summary>
	/// Created in Awake and hidden by default; OnUpdate shows them only while aiming with the
	/// cannon or the rockets.
	/// </summary>
	Visual.Laser _laserRocket;
	Visual.Laser _laserGunR;
	Visual.Laser _laserGunL;
	Weapon _cannonLeft;

	/// <summary>
	/// True for the cannon and the rockets, false for the machinegun. It controls snipering and
	/// whether the lasers show.
	/// </summary>
	bool _useLaserAiming;
	/// <summary>
	/// The target's center, captured only while a Human target is in any cover; it is cleared when
	/// PreShoot or PostShoot is entered. _aimPointSmoothed eases toward it.
	/// </summary>
	Vector3? _aimPoint;
	Vector3 _aimPointSmoothed;

	public Texture laserRedTrail;

	public PhysicMaterial physicMaterial;

	Chicken.Shoot.With _selectedWeapon;
	float _pitchAngleSmoothed;

	/// <summary>
	/// Tutorial order: the first shot uses rockets, the second the cannon, and every later shot the
	/// machinegun.
	/// </summary>
	bool _hadShotWithRockets;
	bool _hadShotWithCannon;

	public Vector3 shootingTo { get; protected set; }

	public bool IsShootingCannon()
	{
		return this._selectedWeapon == Chicken.Shoot.With.Cannon;
	}

	public Transform turret;
	public Transform leftFoot;
	public Transform rightFoot;

	/// <summary>
	/// Set when the feet's heights differ by more than 0.2; cleared once they come within 0.05 and
	/// one step sound has played.
	/// </summary>
	bool _shouldStomp;

	Rigidbody[] limbs;
	Collider[] colliders;

	/// <summary>
	/// Chosen once, in Scan. Hits near it are multiplied by weakSpotDamageModifier and counted in
	/// weakSpotHits.
	/// </summary>
	Collider weakSpot;
	float weakSpotDamageModifier = 1.0f;
	int weakSpotHits;

	/// <summary>
	/// Caches every child rigidbody and collider for the ragdoll death and the weak-spot scan. The
	/// lasers are created here, before Init.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.limbs = this.GetComponentsInChildren<Rigidbody>();
		this.colliders = this.GetComponentsInChildren<Collider>();
		this.CreateLasers();
	}

	public override void Init(Hive.EnemyInfo newEnemyInfo)
	{
		this._rotationSpeed = 90f;
		this._minDistanceToReachPoint = 2.0f;
		this._isRotatedByAnimation = true;
		this._minAbsAngleToAutorotate = float.PositiveInfinity;
		this._movementType = Character.MovementType.AgentAnimator;

		// Sleeping and WakingUp subclass Staying, so they must come before it. Walking matches
		// Moving and gets 2; Waiting, PreShoot, Shoot and PostShoot fall through to Staying and
		// get 1.
		Chicken.statesMap = new Dictionary<Type, int>
		{
			{ typeof(Chicken.Sleeping), 3 },
			{ typeof(Chicken.WakingUp), 4 },

			{ typeof(Staying), 1 },
			{ typeof(Moving), 2 } // should always be last since inheritors of this state would match incorrecly instead of inheritors
		
		}.ToList();

		base.Init(newEnemyInfo);

		LogTo("Char.Chicken");

		this._animatorHelper.secondLayerWeight = 1.0f;

		// The key is the mount's child object name and the value is the weapon data key. Both
		// cannons share one data entry, and so do both rocket launchers.
		var weaponsByMount = new Dictionary<string, string>
		{
			{ "Machinegun", "ChickenMachinegun" },
			{ "CannonLeft", "ChickenCannon" },
			{ "CannonRight", "ChickenCannon" },
			{ "RocketLauncherLeft", "ChickenRocketLauncher" },
			{ "RocketLauncherRight", "ChickenRocketLauncher" }
		};
			
		foreach (var kvp in weaponsByMount)
		{
			var pos = kvp.Key;
			var name = kvp.Value;

			var p = Util.FindChildInHierarchy(this.gameObject, pos);

			// Each mount gets its own weapon instance, reset to the mount's local origin and owned
			// by this character.
			var w = Singleton.data.weapons[name].Create();
			Util.SetParentAndReset(w.transform, p.transform);
			w.SetOwner(this);

			this.weapons[w] = p;

			// Only the left cannon is kept; OnUpdate reads its IsShooting for the animator's
			// makeShot flag.
			if (kvp.Key == "CannonLeft")
				this._cannonLeft = w;
		}

		// Two mirrored glow points under Point021. EnableLamps toggles them: off once created, on
		// after waking up, off on dying.
		var glowL = Util.SetParent(new GameObject("LampGlowPos"), Util.FindChildInHierarchy(this, "Point021"));
		Util.MoveToLocal(glowL, new Vector3(0.2f, -1f, 0.3f), Quaternion.Euler(90f, 0f, 0f));

		var glowR = Util.SetParent(new GameObject("LampGlowPos"), Util.FindChildInHierarchy(this, "Point021"));
		Util.MoveToLocal(glowR, new Vector3(-0.2f, -1f, 0.3f), Quaternion.Euler(90f, 0f, 0f));
		this.EnableLamps(false);

		// Sleeps 1 s, wakes for 3 s, then waits with no duration set. OnUpdate treats a
		// zero-duration Waiting as a decision point.
		this.states.Change(new Chicken.Sleeping { duration = 1.0f },
		                   new Chicken.WakingUp { duration = 3.0f },
		                   new Chicken.Waiting { });
	}

	/// <summary>
	/// Each laser sits on a new "LaserPos" child, reset onto its mount, and that child is its
	/// barrel. The rockets get a laser on the left launcher only.
	/// </summary>
	void CreateLasers()
	{
		var rpos = Util.SetParentAndReset(new GameObject("LaserPos"), Util.FindChildInHierarchy(this, "RocketLauncherLeft")).transform;
		this._laserRocket = Visual.CreateLaser(rpos.gameObject, Color.red, alwaysVisible: false);
		this._laserRocket.barrel = rpos;
		this._laserRocket.renderer.material.mainTexture = this.laserRedTrail;

		var cpos = Util.SetParentAndReset(new GameObject("LaserPos"), Util.FindChildInHierarchy(this, "CannonLeft")).transform;
		this._laserGunL = Visual.CreateLaser(cpos.gameObject, Color.red, alwaysVisible: false);
		this._laserGunL.barrel = cpos;
		this._laserGunL.renderer.material.mainTexture = this.laserRedTrail;

		cpos = Util.SetParentAndReset(new GameObject("LaserPos"), Util.FindChildInHierarchy(this, "CannonRight")).transform;
		this._laserGunR = Visual.CreateLaser(cpos.gameObject, Color.red, alwaysVisible: false);
		this._laserGunR.barrel = cpos;
		this._laserGunR.renderer.material.mainTexture = this.laserRedTrail;

		this.EnableLamps(false);

	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Only the exact Staying type is replaced, so an idle fallback becomes a Waiting and reaches
	/// the decision logic in OnUpdate.
	/// </summary>
	protected override CharState Specify(CharState state)
	{
		if (state.GetType() == typeof(Staying))
			return new Chicken.Waiting { };

		return base.Specify(state);
	}

	protected override void OnEnter(CharState state)
	{

		// The destination is stored on entry, so place names the target even before it is reached.
		if (state is Chicken.Walking)
			this.place = ((state as Chicken.Walking).to);

		var shootState = state as Chicken.Shoot;
		if ((shootState != null) && (shootState.with == Chicken.Shoot.With.RocketLauncher))
		{
			// Gives each launcher 4 extra launches and scales each rocket so the volley totals
			// parameter 5. Example: a parameter of 400 and data.damage of 25 give a damageMod of
			// 400 / (8 × 25) = 2.
			int MORE_LAUNCHES = 4;

			// Looks up launchers by mount name; First throws if no mount has that name.
			var launcherL = this.weapons.First(w => w.Value.name == "RocketLauncherLeft").Key.GetComponent<Launcher>();
			var launcherR = this.weapons.First(w => w.Value.name == "RocketLauncherRight").Key.GetComponent<Launcher>();

			var rocketsDamageL = this.data.GetParam<float>("chicken", 5, launcherL.data.damage);
			launcherL.launches += MORE_LAUNCHES;
			launcherL.damageMod = rocketsDamageL / ((MORE_LAUNCHES + 4) * launcherL.data.damage);

			var rocketsDamageR = this.data.GetParam<float>("chicken", 5, launcherR.data.damage);
			launcherR.launches += MORE_LAUNCHES;
			launcherR.damageMod = rocketsDamageR / ((MORE_LAUNCHES + 4) * launcherR.data.damage);
		}

		// An interrupted PreShoot keeps its aim point. A fresh one clears it and, when laser
		// aiming, starts snipering for the state's duration.
		if (state is Chicken.PreShoot && !state.interrupted)
		{
			this._aimPoint = null;

			if (this._useLaserAiming)
				Scene.Hive.StartSnipering(this, state.duration);
		}

		if (state is Chicken.PostShoot)
		{
			this._aimPoint = null;
		}

		if (state is Chicken.Dying)
		{
			// In the tutorial the body turns into a ragdoll and dissolves. Otherwise it breaks
			// into flying pieces with explosions.
			if (Tutorial.IsRunning())
			{
				// Moves every collider to the ragdoll layer and hands every limb to physics.
				foreach (var c in this.colliders)
				{
					c.gameObject.layer = Const.LayerRagdoll;
				}

				foreach (var b in this.limbs)
				{
					b.isKinematic = false;

					// Each limb with no Joint has about a one-in-three chance of a death effect,
					// destroyed after 5 s.
					if (!b.GetComponent<Joint>() && this.deathEffect && Util.Chance(33f))
					{
						Destroy(Instantiate(this.deathEffect, b.transform.position, Quaternion.identity) as GameObject, 5.0f);
					}
				}

				foreach (var b in this.limbs)
				{
					// A FixedJoint with no connectedBody holds its body at a fixed point in world
					// space.
					if (b.gameObject.GetComponent<Joint>() && b.gameObject.GetComponent<SphereCollider>())
						b.gameObject.AddComponent<FixedJoint>();
				}

				if (this.dyingSound.Length > 0)
					Scene.EffectsManager.PlayCachedSound(this.dyingSound, this.limbs[Random.Range(0, this.limbs.Length)].transform.position);

				// With the animator and this component disabled, the pose stops animating and
				// Unity stops calling Update here.
				this._animator.enabled = false;
				this.enabled = false;

				// Dissolves for 1 s after 3.5 s; the disappearance time and the state's duration
				// both cover that 4.5 s total.
				this.Dissolve<MeshRenderer>(ChickenDisappearanceTime, delay: ChickenDisappearanceDelay, color: Util.ColorFromBytes(198, 107, 255, 0));
				this.DisappearanceTimeAtLeast(ChickenDisappearanceDelay + ChickenDisappearanceTime);
				state.duration = ChickenDisappearanceDelay + ChickenDisappearanceTime;
			}

			else
			{
				// Every renderer's object becomes a 10 kg physics piece, thrown up at 3 plus a
				// random vector of up to 5. A MiniScript charged for float.MaxValue keeps it
				// sparking by chance over time.
				var renderers = this.GetComponentsInChildren<Renderer>().ToList();
				foreach (var renderer in renderers)
				{
					var o = renderer.gameObject;

					o.layer = Const.LayerDynamic;

					var rbody = o.AddComponent<Rigidbody>();
					rbody.mass = 10.0f;
					rbody.velocity = Vector3.up * 3.0f + Random.insideUnitSphere * 5.0f;

					var collider = o.AddComponent<BoxCollider>();

					var mini = o.AddComponent<MiniScript>();

					mini.Charge(float.MaxValue, null, null, delegate(MiniScript s)
                    {
                        if (Util.ChancePerTime(10f, s, "spark", 0.2f))
                        {
						    Scene.EffectsManager.OnRobotDismemberment(s.transform.position, Random.onUnitSphere);
                        }
					});
				}

				// Places three blasts at random points on a sphere half the character's height in
				// radius. Random.Range(1, 3) on ints yields 1 or 2, and each "Boom" parent is
				// destroyed after 3 s.
				const int BOOOM = 3;
				for (int i = 0; i < BOOOM; ++i)
				{
					var point = this.Center() + Random.onUnitSphere * (this.Height() / 2.0f);
					Util.AttachInstantiated(Util.MoveTo(new GameObject("Boom"), point), "FxExplosion0" + Random.Range(1, 3))
						.AddComponent<MiniScript>().Charge(3f, null, null, null, delegate(MiniScript s) { Object.Destroy(s.gameObject.GetParent()); });

					Scene.EffectsManager.ShowDynamicLightFlash(point, this.gameObject, color: Util.ColorFromBytes(205, 136, 106, 255));
				}

				state.duration = 3.0f;
			}
		}

		if (state is Chicken.Dying)
		{
			this.EnableLamps(false);
		}
		
		// must be the last
		if (state is FullState)
		{
			foreach (var kvp in statesMap)
			{
				if ((state.GetType() == kvp.Key) || state.GetType().IsSubclassOf(kvp.Key))
				{
					this._animator.SetInteger(Animator.StringToHash("state"), kvp.Value);
					break;
				}
			}
		}

		base.OnEnter(state);
	}

	protected override void OnUpdate(CharState state)
	{
		var target = Hive.GetTarget(this);

		float angle = 0.0f;

		if (state is Staying)
		{
			// Aims at the held shooting point when there is one, otherwise at the target. The
			// origin is raised 3 units.
			var aimPoint = this._aimPoint.HasValue ? this.ShootingTo() : target.transform.position;


			var dir = aimPoint - (this.transform.position + new Vector3(0, 3, 0));

			// The normalized horizontal turn toward the aim, in degrees. States that are not
			// Staying leave angle at 0.
			var angleDiff = Quaternion.FromToRotation(this.transform.forward, Util.ZeroY(dir));
			float horAngle = Util.NormAngle(angleDiff.eulerAngles.y);
			angle = horAngle;

			this._animatorAngle = angle;

			float verSign = Mathf.Sign(dir.y);
			float curPitchAngle = verSign * Vector3.Angle(dir.normalized, Util.ZeroY(dir).normalized);
			// Eases the pitch toward the aim at up to 60 degrees per second before passing it to
			// the animator.
			this._pitchAngleSmoothed = Util.NormAngle(Mathf.MoveTowardsAngle(this._pitchAngleSmoothed, curPitchAngle, Time.deltaTime * 60.0f));
			this._animator.SetFloat(Animator.StringToHash("pitchAngle"), this._pitchAngleSmoothed);
		}

		if (state is Waiting)
		{
			// With no places yet, loads them from the current task and walks to the nearest one.
			// If none exist, it tries again on the next frame.
			if (this.places == null || !this.places.Any())
			{
				if (Scene.Mission.GetCurrentTask() != null)
					this.places = Scene.Mission.GetCurrentTask().GetComponentsInChildren<ChickenPlace>(true).ToList();

				if (this.places != null && this.places.Any())
				{
					var place = this.places.OrderBy(c => Vector3.Distance(c.transform.position, this.transform.position)).First();
					
					this.states.Change(new Walking(place));
					return;
				}
			}

			else if (state.duration == 0 && Mathf.Abs(angle) < 40f)
			{
				// Walks to a random other place if the first xhistory entry is not a Walking and
				// the recoverChance roll succeeds; otherwise plans a shooting cycle.
				if (!(this.states.xhistory.FirstOrDefault() is Chicken.Walking) && Util.Chance(this.data.recoverChance))
				{
					this.states.Plan(new Walking(Util.RandomFrom(this.places.Where(p => p != this.place))));
				}
				else
				{
					// Weights come from parameters 0 to 2 and default to 1 each, giving each
					// weapon a one-in-three chance.
					var types = new Dictionary<Chicken.Shoot.With, float>
					{
						{ Chicken.Shoot.With.Machinegun, this.data.GetParam<float>("chicken", 0, 1.0f) },
						{ Chicken.Shoot.With.Cannon, this.data.GetParam<float>("chicken", 1, 1.0f) },
						{ Chicken.Shoot.With.RocketLauncher, this.data.GetParam<float>("chicken", 2, 1.0f) }
					};

					var type = Util.RandomByWeights(types);

					if (Tutorial.IsRunning())
					{
						if (!this._hadShotWithRockets)
						{
							type = Chicken.Shoot.With.RocketLauncher;
							this._hadShotWithRockets = true;
						}

						else if (!this._hadShotWithCannon)
						{
							type = Chicken.Shoot.With.Cannon;
							this._hadShotWithCannon = true;
						}

						else
						{
							type = Chicken.Shoot.With.Machinegun;
						}
					}

					this._selectedWeapon = type;
					this._useLaserAiming = type != Chicken.Shoot.With.Machinegun;

					var pre = new Chicken.PreShoot();
					// The mission modifier stretches PreShoot: a tPreShoot of 2 and a modifier of
					// 0.5 give 3 s before randomness.
					pre.duration = Util.ApplyRandomness(this.data.tPreShoot, this.data.rPreShoot) * (1.0f + Scene.Mission.PreShootTimeMod(false));

					var shoot = new Chicken.Shoot(type);
					shoot.duration = Util.ApplyRandomness(this.data.tShoot, this.data.rShoot);

					var post = new Chicken.PostShoot();
					post.duration = Util.ApplyRandomness(this.data.tPostShoot, this.data.rPostShoot);

					var cover = new Chicken.Waiting();
					cover.duration = Util.ApplyRandomness(this.data.tCovered, this.data.rCovered);
					
					// Queues the whole cycle; Done below then ends the current Waiting so the plan
					// begins.
					this.states.Plan(pre, shoot, post, cover);
				}

				this.states.Done();
				return;
			}
		}

		// The rockets refresh the aim point every frame. The other weapons capture it once and
		// keep it until it is cleared.
		if (this._aimPoint == null ||
			this._selectedWeapon == Chicken.Shoot.With.RocketLauncher)
		{
			if (this._useLaserAiming)
			{
				if (state is Chicken.PreShoot || state is Chicken.Shoot)
				{
					if (target is Human && (target as Human).IsInCoverAny())
					{
						if (!this._aimPoint.HasValue)
						{
							// The first capture puts the smoothed point up to 3 units off, so the
							// laser sweeps in toward the target.
							this._aimPointSmoothed = target.Center() + Util.RandomInCircle() * 3.0f;
						}

						this._aimPoint = target.Center();
					}
				}
			}
		}

		if (this._aimPoint.HasValue)
		{
			this._aimPointSmoothed = Vector3.Lerp(this._aimPointSmoothed, this._aimPoint.Value, Time.deltaTime * 5.0f);
		}

		if (state is Chicken.PreShoot && this._aimPoint.HasValue)
		{
			const float AMPL = 0.5f;
			const float WAVE_FREQ = 0.75f;
			const float FREQ = 4.0f;

			// A wobble of up to 0.5 units, facing the target, that shrinks to zero as PreShoot
			// progresses.
			var offset = (1.0f - state.progress) * AMPL * (Quaternion.LookRotation(target.Center() - Center()) * new Vector3(
				Mathf.Sin(5.0f * Time.time / WAVE_FREQ + Mathf.PI / 2.0f),
				Mathf.Cos(FREQ * Time.time / WAVE_FREQ)));

			this.shootingTo = this._aimPoint.Value + offset;
		}

		var shootState = state as Chicken.Shoot;
		if (shootState != null)
		{
			// Parameters 3, 4 and 5 give per-second damage for the three weapons. Example: on the
			// first Shoot, with tBeforeShoot 1, tPreShoot 2, modifier 0 and tShoot 3, the time is
			// 3 + 1 + 2 + 3 = 9 s, and 300 × 9 = 2700 needed; the minimum is the smaller of 1350
			// and plannedDamage.
			var paramIndex = shootState.with == Chicken.Shoot.With.Machinegun ? 3 : (shootState.with == Chicken.Shoot.With.Cannon ? 4 : 5);
			var damage = this.data.GetParam<float>("chicken", paramIndex, 300f);
			var targetDamage = this.plannedDamage;

			float timeTillShootEnd;
			var firstShoot = Util.FirstOfType<Chicken.Shoot, FullState>(this.states.xhistory);

			if (firstShoot == null)
				timeTillShootEnd = (3f + this.data.tBeforeShoot + this.data.tPreShoot * (1f + Scene.Mission.PreShootTimeMod(false)) + this.data.tShoot);
			else
				timeTillShootEnd = (this.data.tPostShoot + this.data.tAfterShoot + this.data.tCovered + this.data.tBeforeShoot + this.data.tPreShoot * (1f + Scene.Mission.PreShootTimeMod(false)) + this.data.tShoot);

			var neededDamage = damage * timeTillShootEnd;
			var minNeededDamage = Mathf.Min(neededDamage * 0.5f, targetDamage);

			// Only weapons whose names match the current Shoot kind are planned.
			this.PlanShooting(neededDamage, minNeededDamage, this.weapons.Keys.Where(w => this.IsActuallyShooting(w)).ToArray());

			if (this._aimPoint.HasValue && target != null)
			{
				// Slides the shot from the smoothed aim toward the target's center, reaching 80%
				// of the way by the end of Shoot.
				this.shootingTo = Vector3.Lerp(this._aimPointSmoothed, target.Center(), state.progress * 0.8f);
			}
			else
			{
				this.shootingTo = target.Center();
			}
		}

		this._animator.SetBool(Animator.StringToHash("makeShot"), _selectedWeapon == Chicken.Shoot.With.Cannon && this._cannonLeft != null && this._cannonLeft.IsShooting());

		// The rocket laser shows through PreShoot and Shoot; the cannon lasers show only during
		// PreShoot.
		if (this._laserRocket != null)
		{
			Visual.UpdateLaser(this._laserRocket, (state is Chicken.PreShoot || state is Chicken.Shoot) && this._useLaserAiming && this._selectedWeapon == Chicken.Shoot.With.RocketLauncher, state.progress, ShootingTo());
		}

		if (this._laserGunL != null)
		{
			Visual.UpdateLaser(this._laserGunL, state is Chicken.PreShoot && this._useLaserAiming && this._selectedWeapon == Chicken.Shoot.With.Cannon, state.progress, ShootingTo());
		}

		if (this._laserGunR != null)
		{
			Visual.UpdateLaser(this._laserGunR, state is Chicken.PreShoot && this._useLaserAiming && this._selectedWeapon == Chicken.Shoot.With.Cannon, state.progress, ShootingTo());
		}

		if (IsAlive())
		{
			// A wide gap between the feet arms the stomp, and a near-equal height then fires the
			// step sound and a camera shake once.
			var dt = Mathf.Abs(this.leftFoot.position.y - this.rightFoot.position.y);

			if (dt > 0.2f)
			{
				this._shouldStomp = true;
			}

			else if (this._shouldStomp && dt < 0.05f)
			{
				Scene.EffectsManager.PlayCachedSound("ED290_step", transform.position);
                Scene.Camera.OnExplosion(this.transform.position, scale: 0.5f);
				this._shouldStomp = false;
			}
		}

		// Timed states end when progress reaches 1. PreShoot also waits until it faces within 40
		// degrees with the base layer in Base.Staying, so it can run past its duration. Only a
		// Waiting with a nonzero duration, the cover wait, is timed here.
		if (state is Chicken.Sleeping ||
			state is Chicken.WakingUp ||
			(state is Chicken.PreShoot && Mathf.Abs(angle) < 40f && this._animator.GetCurrentAnimatorStateInfo(this._animatorHelper.baseLayerIndex).nameHash == Animator.StringToHash("Base.Staying")) ||
		    state is Chicken.Shoot ||
			state is Chicken.PostShoot || 
			state is Chicken.Waiting && state.duration != 0)
		{
			if (state.progress >= 1.0f)
			{
				this.states.Done();
				return;
			}
		}

		base.OnUpdate(state);
	}

	protected override void OnLeave(CharState state)
	{
		if (state is Chicken.WakingUp)
		{
			// The lamps switch on only once waking up has finished.
			this.EnableLamps(true);
		}

		// Ends the snipering that a laser-aimed PreShoot started on entry.
		if (state is Chicken.PreShoot && this._useLaserAiming)
		{
			Scene.Hive.StopSnipering(this);
		}

		base.OnLeave(state);
	}

	protected override void OnHurt()
	{
		base.OnHurt();
	}

	void SetPain(int pain)
	{
		// OnBaseLayerTransitionStarted resets this parameter to 0 once a transition named "pain"
		// begins.
		this._animator.SetInteger(UnityEngine.Animator.StringToHash("pain"), pain);
	}

	protected override float ModifyDamage(float damage, DamageInfo info)
	{
		if (info is HitInfo)
		{
			var hitInfo = info as HitInfo;
			// A hit near the weak spot is multiplied and counted both here and in the mission
			// statistics, then reported with a sound and a red "Critical Hit!" message.
			if (hitInfo.hitObject && IsWeakSpotHit(weakSpot, hitInfo.hitPoint, hitInfo.weakSpotDistance))
			{
				damage *= weakSpotDamageModifier;

				weakSpotHits++;
				Singleton.statistics.missionStatistics.weakSpotHits++;
				Scene.EffectsManager.PlayCachedSound("weak_spot", Vector3.zero);
				
				CharacterStatus status = GetComponent<CharacterStatus>();
				if (status)
				{
					status.ReportQuick(UIUtil.ToNGUIString(Color.red) + Zenmetor.Localization.Strings.GetString("Critical Hit!"));
				}
			}
		}

		return base.ModifyDamage(damage, info);
	}

	protected override void OnBaseLayerTransitionStarted(AnimatorTransitionInfo transitionInfo)
	{
		if (transitionInfo.userNameHash == Animator.StringToHash("pain"))
		{
			this.SetPain(0);
		}
	}

	/// <summary>
	/// Toggles every child named "LampGlowPos", including the two glow points created in Init.
	/// </summary>
	public void EnableLamps(bool enable)
	{
		this.FindCustomChildren(o => o.name == "LampGlowPos").ToList().ForEach(o => o.SetActive(enable));
	}

	protected override void UpdateColliderSizes()
	{
	}

	public override void Scan(float damageModifier, bool scanExplosivePoints)
	{
		// Picks the weak spot only once, on the first scan; later scans go straight to the base
		// call.
		if (isInvulnerable)
			return;

		if (!IsScanned())
		{
			string[] ignoreBones = new string[] {};
			string[] onlyBones = new string[] {};

			// The tutorial allows only Point020. Otherwise every collider is a candidate except
			// the listed names and any with a CharacterController.
			if (Tutorial.IsRunning())
			{
				onlyBones = new string[] { "Point020" };
			}
			else
			{
				ignoreBones = new string[] { "Bone001", "Bone009", "root", "Chicken", "IK Chain004", "Point033", "IK Chain002", "Point032" };
			}

			var cs = new List<Collider>();
			foreach (var c in this.colliders)
			{
				var candidate = false;
			
				if (ignoreBones.Length > 0)
				{
					var ignore = false;
					for (int i = 0; i < ignoreBones.Length; ++i)
					{
						if ((c.name == ignoreBones[i]) || c.GetComponent<CharacterController>())
						{
							ignore = true;
							break;
						}
					}

					candidate = !ignore;
				}
				else if (onlyBones.Length > 0)
				{
					var only = false;
					for (int i = 0; i < onlyBones.Length; ++i)
					{
						if (c.name == onlyBones[i] && !c.GetComponent<CharacterController>())
						{
							only = true;
							break;
						}
					}

					candidate = only;
				}

				if (candidate)
				{
					cs.Add(c);
				}
			}

			// Picks a random candidate and stores the scan's modifier for ModifyDamage to use.
			var tr = cs[Random.Range(0, cs.Count)].transform;
			this.weakSpot = tr.collider;

			weakSpotDamageModifier = damageModifier;
		}

		base.Scan(damageModifier, scanExplosivePoints);
	}

	public override Collider GetWeakSpot()
	{
		// Returns null until the character has been scanned.
		return IsScanned() ? weakSpot : null;
	}

	public override int GetWeakSpotHits()
	{
		return weakSpotHits;
	}

	public virtual void OnWeaponShot()
	{
	}

	public bool WantToShoot()
	{
		return this.state is Chicken.PreShoot;
	}

	public bool IsShooting()
	{
		return this.state is Chicken.Shoot;
	}

	public bool IsShootingWithMachinegun()
	{
		return (this.state is Chicken.Shoot) ? (this.state as Chicken.Shoot).with == Chicken.Shoot.With.Machinegun : false;
	}

	public bool IsShootingWithCannon()
	{
		return (this.state is Chicken.Shoot) ? (this.state as Chicken.Shoot).with == Chicken.Shoot.With.Cannon : false;
	}

	public bool IsShootingWithRockets()
	{
		return (this.state is Chicken.Shoot) ? (this.state as Chicken.Shoot).with == Chicken.Shoot.With.RocketLauncher : false;
	}

	/// <summary>
	/// A null weapon asks whether any Shoot is running. Otherwise "ChickenCannon" matches only a
	/// Shoot with Cannon, and likewise for the other weapons.
	/// </summary>
	public bool IsActuallyShooting(Weapon weapon)
	{
		var shootState = this.state as Chicken.Shoot;

		if (!weapon)
			return shootState != null;

		if (shootState == null)
			return false;

		if (Util.WithoutPrefix(weapon.name, "Chicken") != shootState.with.ToString())
			return false;

		return true;
	}

	public Character ShootingToCharacter()
	{
		return Hive.GetTarget(this);
	}

	public Vector3 ShootingTo()
	{
		return this.shootingTo;
	}

	/// <summary>
	/// The barrel index is not used; every barrel maps to its mount's transform.
	/// </summary>
	public Transform GetMuzzle(Weapon weapon, int barrel)
	{
		return this.weapons[weapon].transform;
	}

	public bool IsInCover()
	{
		return false;
	}
}
