/*
 * Base for every usable item or ability: it tracks a cooldown measured from the last use, reads
 * and writes a stored count keyed by id, and runs one shared Consume sequence. Consume checks
 * IsReadyToConsume, stamps the time, decrements count, plays the configured sound, then calls the
 * subclass hook OnConsume and raises the consumed event. Subclasses narrow readiness or replace
 * the cooldown in their constructors.
 */
using UnityEngine;

public abstract class Consumable
{
    private Texture2D _hudIcon;
    protected float _lastConsumeTime;
    protected float _cooldown;
    private ConsumableData _data;

    public Consumable(ConsumableData data)
    {
        _data = data;
        _cooldown = _data.cooldown;
        // Backdating the last use by one cooldown makes the consumable ready as soon as it is
        // created.
        _lastConsumeTime = Time.time - _cooldown;
    }

    public string id
    {
        get { return _data.id; }
    }

    public virtual bool IsShownInActivePause()
    {
        return true;
    }

    public Texture2D hudIconTexture
    {
        get { return Util.GetCachedOrLoad(ref _hudIcon, _data.hudIconTexturePath); }
    }

    public virtual int count
    {
        get { return Singleton.playerInfo.consumables.GetConsumableCount(_data.id); }
        set { Singleton.playerInfo.consumables.SetConsumableCount(_data.id, value); }
    }

    public float GetRechargeTimeLeft()
    {
        // Example: cooldown 10, used at t=100, now t=104 gives 6 seconds left; once the cooldown
        // has elapsed the result stays at 0.
        return Mathf.Max(0, _cooldown - (Time.time - _lastConsumeTime));
    }

    public float GetRechargeProgress()
    {
        // A zero cooldown counts as fully charged and avoids dividing by zero; with 6 of 10
        // seconds left the progress is 0.4.
        return _cooldown > 0 ? (1 - Mathf.Clamp01(GetRechargeTimeLeft() / _cooldown)) : 1;
    }

    public bool IsAvailable()
    {
        return _data.IsAvailbale();
    }

    public virtual bool IsReadyToConsume()
    {
         return (GetRechargeTimeLeft() <= 0) && (count > 0);
    }

    public virtual bool CanBeUsedDuringMovement()
    {
        return false;
    }

    public virtual void ApplyUpgrade(UpgradeTreeData.StatNodeData upgrade)
    {
    }

    public Player owner
    {
        get; private set;
    }

    public virtual void Init(Player player)
    {
        this.owner = player;
    }

    protected virtual void OnConsume()
    {
    }

    public void Consume()
    {
        if (!IsReadyToConsume())
            return;
        _lastConsumeTime = Time.time;

        // Goes through the virtual count, so abilities with a fixed count ignore this decrement.
        count--;
        
        // An empty sound name skips playback; the effect handle is disposed right after Play is
        // issued.
        if (_data.consumeSound.Length  > 0)
        {
            Zenmetor.SoundManager.ISoundEffect seHandle = Zenmetor.SoundManager.SoundManager.Instance.GetEffect(_data.consumeSound);
            if (seHandle != null)
            {
                seHandle.Play();
                seHandle.Dispose();
            }
        }

        OnConsume();
        Singleton.events.onConsumed.Invoke(Scene.Player, this);
    }
}
