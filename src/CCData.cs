using UnityEngine;

/// <summary>
/// One crowd-control effect as CharSkillCC.AddCC takes it. What _value, _value2 and _time2 mean
/// depends on _type.
/// </summary>
public class CCData
{
    public eCCType _type;
    public float _time;
    public float _time2;
    public float _value;
    public float _value2;
    public float _curTime;
    public bool _isPlaying;
    public CharCharacter _sender;
    public eStunType _stunType;
    public eCCEffectType _effectType;
    public Vector3 _vec3Value;
    public string _effName;
}
