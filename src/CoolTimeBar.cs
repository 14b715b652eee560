using System;
using UnityEngine;

/// <summary>
/// A skill's cool-time bar. When the time is up it calls onEnd, and runs again while onEnd returns
/// true.
/// </summary>
public class CoolTimeBar : MonoBehaviour
{
    public float _fill;
    public bool _visible;

    private float _coolTime;
    private float _pastTime;
    private Func<bool> _onEnd;

    public void StartCoolTime(float time, bool visible, Func<bool> onEnd)
    {
        _coolTime = time;
        _pastTime = 0f;
        _visible = visible;
        _onEnd = onEnd;
    }

    private void Update()
    {
        if (_onEnd == null)
            return;

        _pastTime += Time.deltaTime;
        _fill = _coolTime > 0f ? Mathf.Clamp01(_pastTime / _coolTime) : 1f;
        if (_pastTime < _coolTime)
            return;

        Func<bool> onEnd = _onEnd;
        _onEnd = null;
        if (onEnd())
            StartCoolTime(_coolTime, _visible, onEnd);
        else
            _visible = false;
    }
}
