using System;
using UnityEngine;

/// <summary>
/// A small timed behaviour: onStart at once, onUpdate each frame for duration, then onEnd and it
/// removes itself; onCancel when it is destroyed before the end.
/// </summary>
public class MiniScript : MonoBehaviour
{
    public float elapsed;
    float _duration;
    bool _done;
    Action<MiniScript> _onCancel, _onUpdate, _onEnd;

    public void Charge(float duration, Action<MiniScript> onStart, Action<MiniScript> onCancel, Action<MiniScript> onUpdate, Action<MiniScript> onEnd = null)
    {
        _duration = duration;
        _onCancel = onCancel;
        _onUpdate = onUpdate;
        _onEnd = onEnd;
        if (onStart != null)
            onStart(this);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (_onUpdate != null)
            _onUpdate(this);
        if (!_done && elapsed >= _duration)
        {
            _done = true;
            if (_onEnd != null)
                _onEnd(this);
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (!_done && _onCancel != null)
            _onCancel(this);
    }
}
