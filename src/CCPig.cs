using UnityEngine;

/// <summary>
/// Turns a unit into a pig for a time: its skeleton is hidden, it does nothing, and it stays on
/// MNBattle's pig list until it turns back.
/// </summary>
public class CCPig : MonoBehaviour
{
    private CharCharacter _unit;
    private float _time;

    public void HitPig(CharCharacter unit, float time, float value)
    {
        _unit = unit;
        _time = time;
        unit._ccPig = this;
        MNBattle.instance._pigList.Add(unit);
        transform.SetParent(unit.transform);
        transform.localPosition = Vector3.zero;
        if (unit._myAnimation != null)
            unit._myAnimation.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (_unit == null)
            return;

        _time -= Time.deltaTime;
        if (_time > 0f && !_unit._isDeath)
            return;

        CharCharacter unit = _unit;
        _unit = null;
        unit._ccPig = null;
        MNBattle.instance._pigList.Remove(unit);
        if (unit._myAnimation != null)
            unit._myAnimation.gameObject.SetActive(true);
        if (!unit._isDeath)
            unit.SetAnimation(eState.Move);
        MNObjectPool.Instance.PushToPool("CCPig", gameObject);
    }
}
