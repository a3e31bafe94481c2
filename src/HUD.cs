using UnityEngine;

/// <summary>
/// The mission HUD: messages, the scan (slowed time, then damage modifiers) and focus mode (a number
/// of taps on enemies at a damage modifier).
/// </summary>
public class HUD : MonoBehaviour
{
    public string info;
    public float accuracyModifier;
    public float damageModifier;
    public int taps;

    float _scanTimeLeft;
    float _modifiersTimeLeft;
    float _focusTimeLeft;
    float _tapDamageModifier;
    float _tapBossDamageModifier;

    public void ShowInfo(string text)
    {
        info = text;
        Debug.Log(text);
    }

    public void ActivateScan(float accuracy, float timeSpeed, float damage, float weakSpotDamage, float scanDuration, float modifierDuration)
    {
        Time.timeScale = timeSpeed;
        _scanTimeLeft = scanDuration;
        accuracyModifier = accuracy;
        damageModifier = damage;
        _modifiersTimeLeft = modifierDuration;
        foreach (var enemy in Scene.Hive.enemies)
        {
            if (enemy && enemy.IsAlive())
                enemy.Scan(weakSpotDamage, false);
        }
    }

    public bool IsPointShootingActive()
    {
        return _focusTimeLeft > 0;
    }

    public void ActivatePointShooting(float duration, int taps, float damageModifier, float bossDamageModifier)
    {
        _focusTimeLeft = duration;
        this.taps = taps;
        _tapDamageModifier = damageModifier;
        _tapBossDamageModifier = bossDamageModifier;
        GQuestWrapper.Instance.PointShootingActive = true;
    }

    /// <summary>
    /// A tap on an enemy in focus mode: one of the taps, a player's shot at the focus modifier,
    /// raised by the scan's damage modifier while it lasts.
    /// </summary>
    public void Tap(Character target, Vector3 point)
    {
        if (!IsPointShootingActive() || taps <= 0)
            return;
        taps--;
        var modifier = target.IsBoss() ? _tapBossDamageModifier : _tapDamageModifier;
        target.Damage(Scene.Player.shotDamage * (1 + damageModifier) * modifier, new HitInfo { hitObject = target.gameObject, hitPoint = point });
    }

    void Update()
    {
        var dt = Time.unscaledDeltaTime;
        if (_scanTimeLeft > 0 && (_scanTimeLeft -= dt) <= 0)
            Time.timeScale = 1f;
        if (_modifiersTimeLeft > 0 && (_modifiersTimeLeft -= dt) <= 0)
            accuracyModifier = damageModifier = 0;
        if (_focusTimeLeft > 0 && (_focusTimeLeft -= dt) <= 0)
        {
            taps = 0;
            GQuestWrapper.Instance.PointShootingActive = false;
        }
    }
}
