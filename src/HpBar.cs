using UnityEngine;

/// <summary>
/// The hp bar above a unit; _fill is the share of max hp (_beforeHp) left.
/// </summary>
public class HpBar : MonoBehaviour
{
    public float _fill = 1f;

    public void RefreshHp(bool immediately)
    {
        CharCharacter unit = GetComponentInParent<CharCharacter>();
        _fill = unit._beforeHp > 0 ? Mathf.Clamp01((float)unit._myStats.hp / unit._beforeHp) : 0f;
    }
}
