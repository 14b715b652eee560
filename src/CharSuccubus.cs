/*
 * Gives a unit a cooldown seduction skill, plus bleeding and seduced-target bonuses by star level.
 * While _readyToUseSeduction is set, UpdateFSM fills _seductionCoolTime. Once it is full,
 * TrySeduceEnemy reserves the first eligible opponent within IptZone and starts a skill clip.
 * Skill then launches the effect, and DoSeduceEnemy puts Seduction CC on up to TgtCnt opponents
 * and clears the ready flag. When a target's seduction ends, ReleasedTargetsCC restarts the
 * cooldown bar, whose callback UsedSkill sets the flag again.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using UnityEngine;

public class CharSuccubus : CharCharacter
{
    private float _seductionCoolTime = 10f;
    private float _seductionCoolTimeMax = 10f;
	private CharCharacter _seducedTarget;
	private float _bleedDamage;
    private float _seducedEnemyAdditiveHpRatio;
    private float _seducedEnemyAdditiveAttackRatio;
	[SerializeField] private Transform _skillStartPos;
    [SerializeField] private Transform _skillEndPos;

    private int _bleedSkillMergeLevel = 2;
	private int _additiveAbilityMergeLevel = 3;

    /// <summary>
    /// Gates the cooldown counter in UpdateFSM; it is cleared after a cast lands and set again by
    /// UsedSkill.
    /// </summary>
    private bool _readyToUseSeduction = true;

    /// <summary>
    /// Opponent flagged by TrySeduceEnemy; its flag is cleared on this unit's death or pig
    /// transform.
    /// </summary>
    private CharCharacter _reservedSeductionTarget;

    public override void Init ()
    {
        base.Init();
        // Seduction from other casters does not apply to this unit.
        _ccSkill.AddImmuneType(eCCType.Seduction);

        CreateCoolTimeBar();
        // With SkPer1 10, LvAy1V 0.5 and UserAbilLv1 4, the cooldown is 8 s; starting full lets
        // the first cast happen at once.
        _seductionCoolTimeMax = _myStats.SkPer1 - _myStats.LvAy1V * _myStats.UserAbilLv1;
        _seductionCoolTime = _seductionCoolTimeMax;

        // Bleed value per application; attack 200 with Mg2AyV 15 gives 30.
        _bleedDamage = _myStats.attack * _myStats.Mg2AyV * 0.01f;

        if(_myStats.star >= _additiveAbilityMergeLevel)
        {
            _seducedEnemyAdditiveAttackRatio = _myStats.Mg3AyV * 0.01f;
            // Only the HP ratio adds the level term; Mg3AyV 20 gives an attack ratio of 0.2 and,
            // with 2 × 5 added, an HP ratio of 0.3.
            _seducedEnemyAdditiveHpRatio = (_myStats.Mg3AyV + (_myStats.LvAy2V * _myStats.UserAbilLv2)) * 0.01f;
        }
        else
        {
            _seducedEnemyAdditiveAttackRatio = 0f;
            _seducedEnemyAdditiveHpRatio = 0f;
        }
    }

    public override int Attack(
        CCData ccData = null
		, int addDamage = 0
        , string hitEffectName = ""
        , CCData[] ccDataList = null
        , float addAttackRange  = 0f
        )
    {
        MGSound.instance.playEff("tws_sfx_undead_succubus_attack");

        if (_myStats.star >= _bleedSkillMergeLevel)
        {
            CCData bleedingEffectCcData = new CCData();
            bleedingEffectCcData._type = eCCType.Bleeding;
            bleedingEffectCcData._time = _myStats.SkPer2;
            bleedingEffectCcData._value = _bleedDamage;

            // The caller's array is left unchanged; a new array with the bleed entry appended is
            // passed on.
            if (ccDataList == null)
            {
                ccDataList = new CCData[]
                {
                    bleedingEffectCcData
                };
            }
            else
            {
                List<CCData> newDataList = new List<CCData>();
                newDataList.AddRange(ccDataList);
                newDataList.Add(bleedingEffectCcData);

                ccDataList = newDataList.ToArray();
            }

            return base.Attack(ccData, addDamage, hitEffectName, ccDataList, addAttackRange);
        }
        return base.Attack(ccData, addDamage, hitEffectName, ccDataList, addAttackRange);
    }

    private void TrySeduceEnemy()
    {
        List<CharCharacter> targetList = null;
        if (_teamType == eTeamType.My)
        {
            targetList = MNBattle.instance.GetUnitList(eTeamType.Enemy);
        }
        else if (_teamType == eTeamType.Enemy)
        {
            targetList = MNBattle.instance.GetUnitList(eTeamType.My);
        }

        for (int i = 0; i < targetList.Count; ++i)
        {
            // The target's _reservedSeduction flag lets another caster running this check skip a
            // target that is already claimed.
            if (IsAbleToSeduceTarget(targetList[i]) && !targetList[i]._reservedSeduction && HitTest(targetList[i], _myStats.IptZone))
            {
                targetList[i]._reservedSeduction = true;
                _reservedSeductionTarget = targetList[i];

                // Ground targets get Skill01; any other position gets Skill02.
                if (targetList[i]._myStats.summonPos == eSummonPos.Ground)
                    SetAnimation(eState.Skill01);
                else
                    SetAnimation(eState.Skill02);
                SkillEffect(0.25f);
                return;
            }
        }
    }

    private void DoSeduceEnemy()
    {
        List<CharCharacter> targetList = null;
        if (_teamType == eTeamType.My)
        {
            targetList = MNBattle.instance.GetUnitList(eTeamType.Enemy);
        }
        else if (_teamType == eTeamType.Enemy)
        {
            targetList = MNBattle.instance.GetUnitList(eTeamType.My);
        }

        int appliedCount = 0;
        for (int i = 0; i < targetList.Count; ++i)
        {
            // This loop does not check _reservedSeduction, so the reserved target is one of up to
            // TgtCnt units that take the CC.
            if (appliedCount >= _myStats.TgtCnt)
                break;

            if (IsAbleToSeduceTarget(targetList[i]) && HitTest(targetList[i], _myStats.IptZone))
            {
                // 매혹 시작
                _seductionCoolTime = 0;
                CCData seducedCc = new CCData();
                seducedCc._type = eCCType.Seduction;
                seducedCc._time = _myStats.IptTime;
                seducedCc._value = _seducedEnemyAdditiveAttackRatio;
                seducedCc._value2 = _seducedEnemyAdditiveHpRatio;
                seducedCc._sender = this;

                targetList[i]._ccSkill.AddCC(seducedCc);
                ++appliedCount;
            }
        }

        // When nothing lands, the flag stays set and the cooldown is untouched, so another try can
        // start once the state leaves Skill01 and Skill02.
        if(0 < appliedCount)
        {
            MGSound.instance.playEff("tws_sfx_undead_succubus_casting");
            _readyToUseSeduction = false;
        }
        _reservedSeductionTarget = null;
    }

    private bool IsAbleToSeductionSkill()
    {
        if (eState.Skill01 == _myState || eState.Skill02 == _myState)
            return false;

        // The cooldown must be full, not merely running.
        if (_seductionCoolTimeMax > _seductionCoolTime)
            return false;

        return true;
    }

    private bool UsedSkill()
    {
        _readyToUseSeduction = true;
        return false;
    }

	private bool IsAbleToSeduceTarget(CharCharacter target)
	{
		// Rejects targets that are already seduced, that are not Unit type, or that are
		// transformed into a pig.
		if (null != target._ccSkill._seductionData)
			return false;

		if (target._myStats.type != eUnitType.Unit)
			return false;

		if (null != target._ccPig)
			return false;

		return true;
	}

	public override void Skill ()
	{
        // The effect is parented to this unit and returned to the pool when its 0.4 s move to
        // _skillEndPos completes.
        GameObject skill = MNObjectPool.Instance.PopFromPool("FX_Succubus_skill_start");
        skill.transform.SetParent(_transform);
        skill.transform.position = _skillStartPos.position;
        PushObject pushObj = skill.GetComponent<PushObject>();
        skill.transform.DOMove(_skillEndPos.position, 0.4f)
            .OnComplete(() => 
            {
                pushObj.PushObj();
            });
        DoSeduceEnemy();
	}

	public override void UpdateFSM ()
	{
		// Counting stops while the unit is a pig, dead, or waiting for the cooldown bar.
		if (null == _ccPig && _myState != eState.Death && _readyToUseSeduction)
        {
            _seductionCoolTime += Time.deltaTime;
            if (IsAbleToSeductionSkill())
            {
                TrySeduceEnemy();
            }
        }
	}

    public override void Death()
    {
        base.Death();

        // Releases the claim so another caster can reserve that target.
        if (null != _reservedSeductionTarget)
        {
            _reservedSeductionTarget._reservedSeduction = false;
            _reservedSeductionTarget = null;
        }
    }

    public override void BeHitCC(CCData ccData)
    {
        if (ccData._type == eCCType.Pig && null != _reservedSeductionTarget)
        {
            _reservedSeductionTarget._reservedSeduction = false;
            _reservedSeductionTarget = null;
        }
    }

    public override void ReleasedTargetsCC(CharCharacter target, eCCType type)
    {
        // Only Seduction releases restart the cooldown; without a bar, UsedSkill is never called
        // and the ready flag stays cleared.
        if (eCCType.Seduction == type)
        {
            _seductionCoolTime = 0;
            if (null != _coolTimeBar)
                _coolTimeBar.StartCoolTime(_seductionCoolTimeMax, true, UsedSkill);
        }
    }
}
