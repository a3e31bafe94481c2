using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Anything that fights: health and the damage path, and a machine of states (planned ahead, left
/// ones kept newest first) that the subclasses drive from OnEnter, OnUpdate and OnLeave.
/// </summary>
public class Character : MonoBehaviourExt
{
    public enum MovementType
    {
        Agent,
        AgentAnimator,
    }

    public class CharState
    {
        public float duration;
        public float elapsed;
        public bool interrupted;

        /// <summary>
        /// 0 to 1 over duration; a state with no duration stays at 0.
        /// </summary>
        public float progress
        {
            get { return duration > 0 ? Mathf.Clamp01(elapsed / duration) : 0; }
        }
    }

    public class FullState : CharState { }
    public class Staying : FullState { }
    public class Moving : FullState { public Vector3 to; public Moving(Vector3 to) { this.to = to; } }
    public class Dying : FullState { }

    public class StateMachine
    {
        readonly Character _owner;
        readonly Queue<FullState> _plan = new Queue<FullState>();
        public FullState current;
        /// <summary>The states left, newest first.</summary>
        public readonly List<FullState> xhistory = new List<FullState>();

        public StateMachine(Character owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Drops the plan, interrupts the current state and enters the first given; the rest follow.
        /// </summary>
        public void Change(params FullState[] states)
        {
            _plan.Clear();
            if (current != null)
                current.interrupted = true;
            Plan(states);
            Done();
        }

        public void Plan(params FullState[] states)
        {
            foreach (var s in states)
                _plan.Enqueue(s);
        }

        /// <summary>
        /// Leaves the current state for the next planned one, or for staying.
        /// </summary>
        public void Done()
        {
            if (current != null)
            {
                var left = current;
                current = null;
                _owner.OnLeave(left);
                xhistory.Insert(0, left);
            }
            current = (FullState)_owner.Specify(_plan.Count > 0 ? _plan.Dequeue() : new Staying());
            _owner.OnEnter(current);
        }
    }

    public class AnimatorHelper
    {
        public float secondLayerWeight;
        public int baseLayerIndex;
    }

    public float health = 100f;
    public float healthTotal = 100f;
    public float height = 2f;
    public bool isInvulnerable;
    public float plannedDamage;
    public GameObject deathEffect;
    public string dyingSound = "";
    public EnemyData data;
    public Hive.EnemyInfo enemyInfo;
    public StateMachine states;

    protected float _rotationSpeed = 180f;
    protected float _minDistanceToReachPoint = 0.5f;
    protected bool _isRotatedByAnimation;
    protected float _minAbsAngleToAutorotate = 10f;
    protected float _movementSpeed = 2f;
    protected MovementType _movementType = MovementType.Agent;
    protected Animator _animator;
    protected float _animatorAngle;
    protected AnimatorHelper _animatorHelper = new AnimatorHelper();

    bool _scanned;
    float _disappearanceTime;
    float _plannedDamageDealt;
    CharState _shootingState;
    int _baseLayerState;

    public FullState state
    {
        get { return states.current; }
    }

    protected virtual void Awake()
    {
        states = new StateMachine(this);
        _animator = GetComponentsInChildren<Animator>(true).FirstOrDefault();
    }

    protected virtual void Start()
    {
    }

    public virtual void Init(Hive.EnemyInfo newEnemyInfo)
    {
        enemyInfo = newEnemyInfo;
        data = newEnemyInfo.data;
        health = healthTotal = data.health;
    }

    protected virtual CharState Specify(CharState state)
    {
        return state;
    }

    protected virtual void OnEnter(CharState state)
    {
        if (state is Dying)
            Destroy(gameObject, Mathf.Max(state.duration, _disappearanceTime));
    }

    protected virtual void OnLeave(CharState state)
    {
    }

    protected virtual void Update()
    {
        if (states.current == null)
            states.Done();
        states.current.elapsed += Time.deltaTime;
        OnUpdate(states.current);
        UpdateColliderSizes();

        if (_animator)
        {
            var baseState = _animator.GetCurrentAnimatorStateInfo(_animatorHelper.baseLayerIndex).nameHash;
            if (baseState != _baseLayerState)
                OnBaseLayerTransitionStarted(new AnimatorTransitionInfo { userNameHash = _baseLayerState = baseState });
        }
    }

    /// <summary>
    /// Walks a Moving state to its point, and turns toward _animatorAngle: as the animation would
    /// when rotated by animation, else once the angle passes the autorotation threshold.
    /// </summary>
    protected virtual void OnUpdate(CharState state)
    {
        if (!IsAlive())
            return;
        var moving = state as Moving;
        if (moving != null)
        {
            var way = Util.ZeroY(moving.to - transform.position);
            if (way.magnitude <= _minDistanceToReachPoint)
            {
                states.Done();
                return;
            }
            _animatorAngle = Util.NormAngle(Quaternion.FromToRotation(transform.forward, way).eulerAngles.y);
            transform.position += way.normalized * Mathf.Min(_movementSpeed * Time.deltaTime, way.magnitude);
        }
        if (_isRotatedByAnimation || Mathf.Abs(_animatorAngle) >= _minAbsAngleToAutorotate)
        {
            var step = Mathf.Clamp(_animatorAngle, -_rotationSpeed * Time.deltaTime, _rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, step, 0) * transform.rotation;
        }
    }

    protected virtual void OnBaseLayerTransitionStarted(AnimatorTransitionInfo transitionInfo)
    {
    }

    protected virtual void UpdateColliderSizes()
    {
    }

    /// <summary>
    /// The damage path: modified, taken from health, and fatal at zero.
    /// </summary>
    public void Damage(float damage, DamageInfo info)
    {
        if (!IsAlive() || isInvulnerable)
            return;
        health -= ModifyDamage(damage, info);
        OnHurt();
        if (health <= 0)
        {
            health = 0;
            states.Change(new Dying { duration = 2f });
            if (Scene.Exists() && Scene.Hive.enemies.Contains(this))
            {
                GQuestWrapper.Instance.QuestEventOccured("enemy_killed", 1);
                if (IsBoss())
                    GQuestWrapper.Instance.QuestEventOccured("boss_killed", 1);
            }
        }
    }

    protected virtual float ModifyDamage(float damage, DamageInfo info)
    {
        return damage;
    }

    protected virtual void OnHurt()
    {
    }

    public bool IsAlive()
    {
        return health > 0 && !(state is Dying);
    }

    public bool IsBoss()
    {
        return enemyInfo != null && Singleton.data.bosses.ContainsKey(enemyInfo.name);
    }

    public virtual void Scan(float damageModifier, bool scanExplosivePoints)
    {
        _scanned = true;
    }

    public bool IsScanned()
    {
        return _scanned;
    }

    public virtual Collider GetWeakSpot()
    {
        return null;
    }

    public virtual int GetWeakSpotHits()
    {
        return 0;
    }

    public bool IsWeakSpotHit(Collider weakSpot, Vector3 point, float distance)
    {
        return weakSpot && Vector3.Distance(weakSpot.transform.position, point) <= distance;
    }

    public Vector3 Center()
    {
        return transform.position + Vector3.up * (height / 2);
    }

    public float Height()
    {
        return height;
    }

    /// <summary>
    /// Fires the given weapons this frame, planning the damage their hits in this state add up to.
    /// </summary>
    protected void PlanShooting(float neededDamage, float minNeededDamage, Weapon[] weapons)
    {
        plannedDamage = Mathf.Max(neededDamage, minNeededDamage);
        if (_shootingState != state)
        {
            _shootingState = state;
            _plannedDamageDealt = 0;
        }
        foreach (var weapon in weapons)
            weapon.Fire();
    }

    /// <summary>
    /// Whether a planned hit lands: only while the state's hits stay within plannedDamage.
    /// </summary>
    public bool TakePlannedHit(float damage)
    {
        if (_plannedDamageDealt + damage > plannedDamage)
            return false;
        _plannedDamageDealt += damage;
        return true;
    }

    /// <summary>
    /// After delay, fades the renderers of type T out over duration from color.
    /// </summary>
    protected void Dissolve<T>(float duration, float delay = 0f, Color color = default(Color)) where T : Renderer
    {
        var renderers = GetComponentsInChildren<T>(true);
        gameObject.AddComponent<MiniScript>().Charge(delay + duration, null, null, delegate(MiniScript s)
        {
            color.a = 1 - Mathf.Clamp01((s.elapsed - delay) / duration);
            foreach (var r in renderers)
                r.material.color = color;
        });
    }

    /// <summary>
    /// A dying character stays at least this long.
    /// </summary>
    protected void DisappearanceTimeAtLeast(float time)
    {
        _disappearanceTime = Mathf.Max(_disappearanceTime, time);
    }
}
