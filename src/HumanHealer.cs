/*
 * Component that heals its Character over time: HealthToHeal is spread evenly across Duration
 * seconds without exceeding healthTotal, and whatever remains is granted at the end before the
 * component removes itself and its effect.
 */
using UnityEngine;

public class HumanHealer: MonoBehaviour
{
    public ParticleSystem HealEffect;

    public float HealthToHeal = 100.0f;
    public float Duration = 1.0f;

    private Character _ch;
    private float _toHeal;
    private float _duration;
    private ParticleSystem _effect;

    void Start()
    {
        _ch = GetComponent<Character>();
        _toHeal = HealthToHeal;
        _duration = Duration;

        if (HealEffect != null)
        {
            _effect = Instantiate(HealEffect) as ParticleSystem;
            _effect.transform.parent = transform;
            _effect.transform.localPosition = Vector3.zero;
        }

        // A non-player character gets the whole amount at once, since Done adds all of _toHeal.
        if (!(_ch is Player))
        {
            Done();
        }
    }

    void Update()
    {
        // Example: 100 health over 2 seconds at 0.02 seconds per frame heals 1 per frame, capped
        // by the amount still owed.
        float tick = HealthToHeal * Time.deltaTime / Duration;

        tick = Mathf.Min(tick, _toHeal);
        _toHeal -= tick;

        _ch.health = Mathf.Min(_ch.healthTotal, _ch.health + tick);

        _duration -= Time.deltaTime;
        if (_duration <= 0)
        {
            Done();
        }
    }

    void Done()
    {
        // Tops up whatever frame timing left unhealed, still capped at healthTotal.
        _ch.health = Mathf.Min(_ch.healthTotal, _ch.health + _toHeal);
        _toHeal = 0;

        if (_effect != null)
        {
            Destroy(_effect.gameObject);
        }

        Destroy(this);
    }
}
