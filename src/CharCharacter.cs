using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of every unit: its stats from the card it was made from, the walk / delay / attack state
/// machine that the Spine clips drive, hits, healing and death.
/// </summary>
public class CharCharacter : CharEntity
{
    // DelayAfter의 _delayTime은 프레임 단위(초당 60프레임 기준)
    private const float DelayFramesPerSecond = 60f;

    public CardData _cardData;
    public CardData _myStats;
    public eTeamType _teamType;
    public eTeamType _teamTypeTemp;
    public int _rNo;
    public eState _myState;
    public bool _isDeath;
    public bool _stun;
    public bool _knockBack;
    public bool _protected;
    public bool _reservedSeduction;
    public int _moveLock;
    public int _beforeHp;
    public float _delayTime;
    public float _aniAttackDuration;
    public CCPig _ccPig;
    public CharCharacter _enemyCheckTarget;
    public CharCharacter _provTarget;
    public GameObject _goFxProvoke;
    public CharSkillCC _ccSkill;
    public Transform _transform;
    public SkeletonAnimation _myAnimation;
    public Transform _centerPos;
    public float _hpBarPosY;
    public eUnitSize _eUnitSize;
    public HpBar _hpBar;
    public CoolTimeBar _coolTimeBar;
    [SerializeField] private GameObject _goDashEffect;

    private bool _spineHooked;

    /// <summary>
    /// 1 walking right (my team), -1 walking left (enemy); it follows a change of team.
    /// </summary>
    public int _direction
    {
        get { return _teamType == eTeamType.Enemy ? -1 : 1; }
    }

    private void Start()
    {
        Init();
    }

    public CardData GetCardData()
    {
        return _cardData;
    }

    public virtual void Init()
    {
        _transform = transform;
        _rNo = GetInstanceID();
        _teamTypeTemp = _teamType;
        _ccSkill = GetComponent<CharSkillCC>();
        _ccSkill.InitCC();

        _myStats = GetCardData().Clone();
        _myStatsPer = new CharStatsPer();
        _beforeHp = _myStats.hp;
        _isDeath = false;
        _provTarget = null;

        List<CharCharacter> unitList = MNBattle.instance.GetUnitList(_teamType);
        if (!unitList.Contains(this))
            unitList.Add(this);

        if (_myAnimation != null)
        {
            Spine.Animation attackAni = _myAnimation.skeleton.Data.FindAnimation("Attack");
            _aniAttackDuration = attackAni != null ? attackAni.Duration : 0f;
            if (!_spineHooked)
            {
                _myAnimation.state.Complete += OnSpineComplete;
                _spineHooked = true;
            }
        }

        _hpBar.gameObject.SetActive(true);
        UpdateHp(true);
        SetAnimation(eState.Move);
    }

    /// <summary>
    /// Nothing acts while dead, stunned, knocked back, a pig, or after the battle ended.
    /// </summary>
    private bool CanAct()
    {
        return !_isDeath && _myState != eState.Death && !_stun && !_knockBack && _ccPig == null && !MNBattle.instance._isGameEnd;
    }

    private void Update()
    {
        if (!CanAct())
            return;

        switch (_myState)
        {
            case eState.Move:
            case eState.MoveStart:
            case eState.Run:
                if (_moveLock <= 0)
                    Move();
                else if (EnemyCheck())
                    Delay();
                break;
            case eState.Delay:
                Delay();
                break;
            case eState.DelayAfter:
                _delayTime -= Time.deltaTime * DelayFramesPerSecond;
                if (_delayTime <= 0f)
                    Delay();
                break;
        }

        UpdateFSM();
    }

    public virtual void UpdateFSM()
    {
    }

    /// <summary>
    /// An attack clip (or the dash's MoveEnd) strikes when it completes, a skill clip casts.
    /// </summary>
    private void OnSpineComplete(TrackEntry trackEntry)
    {
        if (CanAct())
        {
            switch (_myState)
            {
                case eState.Attack:
                case eState.Attack_end:
                case eState.Attack2_end:
                case eState.MoveEnd:
                    Attack();
                    DelayAfter();
                    break;
                case eState.Skill01:
                case eState.Skill02:
                    Skill();
                    Delay();
                    break;
            }
        }

        EndSpine(trackEntry);
    }

    public virtual void EndSpine(TrackEntry trackEntry)
    {
    }

    public virtual void Move()
    {
        if (_myState != eState.Move)
            SetAnimation(eState.Move);

        _transform.position = new Vector3(_transform.position.x + GetMoveSpeed() * _direction * Time.deltaTime, _transform.position.y, _transform.position.z);

        if (EnemyCheck())
            Delay();
    }

    public virtual void Delay()
    {
        if (EnemyCheck())
            SetAttack();
        else
            SetAnimation(eState.Move);
    }

    /// <summary>
    /// The attack clip is sped up to fit into the attack speed when it is longer.
    /// </summary>
    public virtual void SetAttack()
    {
        SetAnimation(eState.Attack);

        if (_myAnimation == null)
            return;
        if (_aniAttackDuration != 0 && _aniAttackDuration > GetAttackSpeed())
            _myAnimation.timeScale = _aniAttackDuration / GetAttackSpeed();
        else
            _myAnimation.timeScale = 1.0f;
    }

    /// <summary>
    /// Waits out what is left of the attack speed after the attack clip, then goes back to Delay.
    /// </summary>
    public virtual void DelayAfter()
    {
        _delayTime = Mathf.Max(0f, GetAttackSpeed() - _aniAttackDuration) * DelayFramesPerSecond;
        SetAnimation(eState.DelayAfter);
    }

    public virtual void Skill()
    {
    }

    /// <summary>
    /// Finds a target in attack range: the provoking unit first, then the opposing list in order.
    /// </summary>
    public bool EnemyCheck()
    {
        _enemyCheckTarget = null;
        if (HitTest(_provTarget, GetAttackRange(), false, eTeamType.None, true))
            _enemyCheckTarget = _provTarget;

        List<CharCharacter> targetList = GetTargetList();
        for (int i = 0; _enemyCheckTarget == null && i < targetList.Count; ++i)
        {
            if (HitTest(targetList[i], GetAttackRange(), false, eTeamType.None, true))
                _enemyCheckTarget = targetList[i];
        }

        return _enemyCheckTarget != null;
    }

    /// <summary>
    /// Distance along x within range. A body-contact test asks instead whether this unit has
    /// reached the target: it stands at or past the target's x in its walking direction.
    /// checkTargetPos skips a flying target unless targetPos allows it.
    /// </summary>
    public bool HitTest(CharCharacter target, float range = -1f, bool includeDeath = false, eTeamType teamType = eTeamType.None, bool checkTargetPos = false, bool bodyContact = false)
    {
        if (target == null || target == this || (!includeDeath && target._isDeath))
            return false;
        if (teamType != eTeamType.None && target._teamType != teamType)
            return false;
        if (checkTargetPos && target._myStats.summonPos != eSummonPos.Ground
            && !(target._myStats.summonPos == eSummonPos.Flying && (_myStats.targetPos == eSummonPos.All || _myStats.targetPos == eSummonPos.Flying)))
            return false;

        if (range < 0f)
            range = GetAttackRange();
        float distance = target.transform.position.x - _transform.position.x;
        return bodyContact ? distance * _direction <= range : Mathf.Abs(distance) <= range;
    }

    /// <summary>
    /// Hits the provoking unit, then the opposing units in range, up to attackMaxCount; returns
    /// the number of hits.
    /// </summary>
    public virtual int Attack(CCData ccData = null, int addDamage = 0, string hitEffectName = "", CCData[] ccDataList = null, float addAttackRange = 0)
    {
        int provoked = ProvokeAttack(ccData, addDamage, hitEffectName, ccDataList, addAttackRange);
        int hitCount = provoked;

        List<CharCharacter> targetList = GetTargetList();
        for (int i = 0; i < targetList.Count && hitCount < _myStats.attackMaxCount; ++i)
        {
            CharCharacter target = targetList[i];
            if ((provoked > 0 && target == _provTarget) || !HitTest(target, GetAttackRange() + addAttackRange, false, eTeamType.None, true))
                continue;

            Strike(target, ccData, addDamage, hitEffectName, ccDataList);
            // 죽어서 리스트에서 빠졌으면 같은 칸을 다시 본다
            if (!targetList.Contains(target))
                --i;
            ++hitCount;
        }

        return hitCount;
    }

    public int ProvokeAttack(CCData ccData = null, int addDamage = 0, string hitEffectName = "", CCData[] ccDataList = null, float addAttackRange = 0)
    {
        if (!HitTest(_provTarget, GetAttackRange() + addAttackRange, false, eTeamType.None, true))
            return 0;

        Strike(_provTarget, ccData, addDamage, hitEffectName, ccDataList);
        return 1;
    }

    private void Strike(CharCharacter target, CCData ccData, int addDamage, string hitEffectName, CCData[] ccDataList)
    {
        if (ccDataList != null)
        {
            for (int i = 0; i < ccDataList.Length; ++i)
                target._ccSkill.AddCC(ccDataList[i]);
        }
        if (ccData != null)
            target._ccSkill.AddCC(ccData);

        target.BeHit(this, ccData, addDamage, hitEffectName);
    }

    private List<CharCharacter> GetTargetList()
    {
        return MNBattle.instance.GetUnitList(_teamType == eTeamType.My ? eTeamType.Enemy : eTeamType.My);
    }

    /// <summary>
    /// A shield takes the hit instead. Damage is the attacker's, or the effect's _value for a tick
    /// with no attacker. Returns true when the hit killed this unit and took it off its list.
    /// </summary>
    public virtual bool BeHit(CharCharacter attacker, CCData ccData, int addDamage, string hitEffectName)
    {
        if (_isDeath || _myState == eState.Death)
            return false;

        if (_ccSkill._oneProtect != null)
        {
            _ccSkill.OffOneProtect();
            return false;
        }

        int damage = attacker != null ? attacker.CalculateDamage(attacker.CriticalTest(), this, addDamage) : (int)ccData._value;
        _myStats.hp -= damage;
        UpdateHp(false);
        ShowEffect(hitEffectName);
        return DeathCheck();
    }

    public void BeHeal(CharCharacter healer, int value, string effectName)
    {
        if (_isDeath)
            return;

        _myStats.hp = Mathf.Min(_myStats.hp + value, _beforeHp);
        UpdateHp(false);
        ShowEffect(effectName);
    }

    private GameObject ShowEffect(string effectName)
    {
        if (string.IsNullOrEmpty(effectName))
            return null;

        GameObject effect = MNObjectPool.Instance.PopFromPool(effectName);
        effect.transform.position = _transform.position;
        return effect;
    }

    public virtual void BeHitCC(CCData ccData)
    {
    }

    /// <summary>
    /// Told when an effect this unit sent ends on a target.
    /// </summary>
    public virtual void ReleasedTargetsCC(CharCharacter target, eCCType type)
    {
    }

    public virtual bool CriticalTest()
    {
        return Random.Range(0f, 99f) < _myStats.critical;
    }

    /// <summary>
    /// A normal hit varies by ±5%; a critical is attack * criticalDamage%. Both are divided by the
    /// target's _defencePer.
    /// </summary>
    public virtual int CalculateDamage(bool bCritical, CharEntity target, int additiveDamage)
    {
        int changeDamage = additiveDamage;
        if (bCritical)
            changeDamage += (int)(_myStats.attack * (_myStats.criticalDamage * 0.01f));
        else
            changeDamage += (int)(_myStats.attack + _myStats.attack * Random.Range(-0.05f, 0.05f));

        return (int)(changeDamage / target._myStatsPer._defencePer);
    }

    public bool DeathCheck()
    {
        if (_myStats.hp > 0 || _isDeath || _myState == eState.Death)
            return false;

        Death();
        return true;
    }

    public virtual void Death()
    {
        _isDeath = true;
        SetAnimation(eState.Death, false);
        _ccSkill.ExitCC();
        MNBattle.instance.GetUnitList(_teamType).Remove(this);
        _hpBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the battle: isWin tells whether this unit's team won. isTimeOver and isDestroyed tell
    /// why; the battle ends the same way for each.
    /// </summary>
    public void GameEnd(bool isWin, bool isTimeOver, bool isDestroyed)
    {
        MNBattle.instance.GameEnd(isWin ? _teamType : (_teamType == eTeamType.My ? eTeamType.Enemy : eTeamType.My));
    }

    public float GetMoveSpeed()
    {
        return _myStats.moveSpeed * _myStatsPer._moveSpeedPer;
    }

    /// <summary>
    /// Seconds between attacks; a higher _attackSpeed multiplier makes it shorter.
    /// </summary>
    public float GetAttackSpeed()
    {
        return _myStats.attackSpeed / _myStatsPer._attackSpeed;
    }

    public float GetAttackRange()
    {
        return _myStats.attackRange;
    }

    public void SetAnimation(eState state, bool loop = true)
    {
        _myState = state;
        if (_myAnimation != null && _myAnimation.skeleton.Data.FindAnimation(state.ToString()) != null)
            _myAnimation.state.SetAnimation(0, state.ToString(), loop);
    }

    public void UpdateHp(bool immediately)
    {
        _hpBar.RefreshHp(immediately);
    }

    public void SetSpineColor(Color color)
    {
        if (_myAnimation != null)
            _myAnimation.skeleton.SetColor(color);
    }

    public Color? GetSpineColor()
    {
        if (_myAnimation == null)
            return null;
        return _myAnimation.skeleton.GetColor();
    }

    public void DOHasteColor()
    {
        SetSpineColor(MNColor.instance.GetColor(ColorType.Haste));
    }

    /// <summary>
    /// Shows the skill effect on the unit for the given seconds.
    /// </summary>
    public void SkillEffect(float time)
    {
        GameObject effect = ShowEffect("FX_SkillEffect");
        DOTween.Sequence().InsertCallback(time, () => MNObjectPool.Instance.PushToPool("FX_SkillEffect", effect));
    }

    public void SetDashEffect(bool on)
    {
        if (_goDashEffect != null)
            _goDashEffect.SetActive(on);
    }

    public void CreateCoolTimeBar()
    {
        if (_coolTimeBar != null)
            return;

        GameObject bar = new GameObject("CoolTimeBar");
        bar.transform.SetParent(_transform);
        bar.transform.localPosition = new Vector3(0f, _hpBarPosY, 0f);
        _coolTimeBar = bar.AddComponent<CoolTimeBar>();
    }
}
