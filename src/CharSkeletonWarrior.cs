/*
 * Gives a skeleton unit one chance to rise again after a lethal hit. Init cuts a slice of the
 * "Death" animation's timelines into two new clips, "Syncope" and "Resurrection", and adds both to
 * the skeleton data. Death rolls a chance built from the unit's stats. On success, ResurrectSelf
 * takes the unit out of its team's battle list and plays "Syncope". A DOTween sequence later plays
 * "Resurrection" at half speed, restores HP, puts the unit back in the list and then resets the
 * time scale.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class CharSkeletonWarrior : CharCharacter
{
    private Spine.Animation _syncopeAni;
    private Spine.Animation _resurrectionAni;
    private bool _initSyncopeAnimation;
    private float _resurrectionProbability;
    private int _resurrectionCount;
    /// <summary>
    /// Star level the unit needs before a revival can be rolled at all.
    /// </summary>
    private readonly int _resurrectionMergeLevel = 3;
    /// <summary>
    /// Percent of _beforeHp given back on revival; at 100, a unit with 480 before-HP comes back
    /// with 480.
    /// </summary>
    private readonly float _resurrectionHP = 100.0f;
    /// <summary>
    /// Revivals allowed per Init; _resurrectionCount is compared against it in Death.
    /// </summary>
    private readonly int _resurrectionCountMax = 1;
    private float _deathTime;
    private float _resurrectionTime;

    public override void Init()
    {
        base.Init();
        // This reset comes before the early return below, so every Init grants a fresh revival
        // even when the clips were already built.
        _resurrectionCount = 0;

        // The clips are built only while both fields are null, so repeated Init calls do not add
        // them to the skeleton data again.
        if (_myAnimation == null || _myAnimation.skeleton == null || _myAnimation.skeleton.Data == null || _syncopeAni != null ||
            _resurrectionAni != null)
            return;

        Spine.Animation deathAni = _myAnimation.skeleton.Data.FindAnimation("Death");
        if (deathAni != null)
        {
            _deathTime = deathAni.Duration;
            ExposedList<Timeline> syncopeTimeLine = new ExposedList<Timeline>();
            ExposedList<Timeline> resurrectionTimeLine = new ExposedList<Timeline>();
            // Timelines 28 through 46 (19 entries) are copied into both lists, so "Death" must
            // hold at least 47 timelines.
            for (int index = 28; index <= 46; ++index)
            {
                syncopeTimeLine.Add(deathAni.Timelines.Items[index]);
                resurrectionTimeLine.Add(deathAni.Timelines.Items[index]);
            }

            // Only the list order is reversed; the timeline objects are the same ones "Syncope"
            // uses.
            resurrectionTimeLine.Reverse();

            // Both clips take the full "Death" duration, so _resurrectionTime equals _deathTime.
            _syncopeAni = new Spine.Animation("Syncope", syncopeTimeLine, deathAni.Duration);
            _resurrectionAni = new Spine.Animation("Resurrection", resurrectionTimeLine, deathAni.Duration);
            _resurrectionTime = _resurrectionAni.Duration;
            _myAnimation.skeleton.Data.Animations.Add(_syncopeAni);
            _myAnimation.skeleton.Data.Animations.Add(_resurrectionAni);
        }
    }

    public override int Attack(CCData ccData = null, int addDamage = 0, string hitEffectName = "", CCData[] ccDataList = null, float addAttackRange = 0)
    {
        int hitCount = base.Attack(ccData, addDamage, hitEffectName, ccDataList, addAttackRange);
        MGSound.instance.playEff("tws_sfx_undead_skeleton_attack");
        return hitCount;
    }

    public override void Death()
    {
        _resurrectionProbability = GetResurrectionProbability();

        bool isResurrect = false;
        // For example, with star 3, no revival used yet and probability 24, the unit revives when
        // a roll in [0, 99) falls under 24.
        if (_myStats.star >= _resurrectionMergeLevel && _resurrectionCount < _resurrectionCountMax && Random.Range(0.0f, 99.0f) < _resurrectionProbability)
        {
            isResurrect = true;
        }

        if (isResurrect == false)
        {
            base.Death();
            if (_myStats.type == eUnitType.Strongpoint)
                GameEnd(false, false, true); // 게임 끝내기
        }
        else
        {
            // The count rises before ResurrectSelf, so a second lethal hit while rising fails the
            // count check and goes to base.Death.
            _resurrectionCount++;
            ResurrectSelf();
        }
    }

    private void RemoveProvoke()
    {
        _provTarget = null;
        if (_goFxProvoke != null)
        {
            MNObjectPool.Instance.PushToPool("EffProvoke", _goFxProvoke);
        }
        _goFxProvoke = null;
    }

    private void ResurrectSelf()
    {
        RemoveProvoke();
        // Leaving the battle list keeps target scans over these lists from picking the unit while
        // it lies down.
        if (_teamType == eTeamType.Enemy)
        {
            MNBattle.instance._enemyList.Remove(this);
        }
        else if (_teamType == eTeamType.My)
        {
            MNBattle.instance._myList.Remove(this);
        }

        if (_myAnimation != null)
        {
            // The Syncope clip set directly on track 0 replaces whatever the Death state started
            // there.
            SetAnimation(eState.Death);
            _myAnimation.state.SetEmptyAnimation(0, 0.0f);
            _myAnimation.state.SetAnimation(0, "Syncope", false);
            Sequence Seq = DOTween.Sequence();
            // Fires after the Death clip length plus IptTime; with Death at 1.2 s and IptTime at 2
            // s, it fires at 3.2 s.
            Seq.InsertCallback(_deathTime + _myStats.IptTime, () =>
            {
                if (_myAnimation != null)
                {
                    _myAnimation.state.TimeScale = 0.5f;
                    _myAnimation.state.SetEmptyAnimation(0, 0.0f);
                    _myAnimation.state.SetAnimation(0, "Resurrection", false);
                    // HP comes from _beforeHp, not from the hp left at death, scaled by
                    // _resurrectionHP percent and floored.
                    _myStats.hp = Mathf.FloorToInt(_beforeHp * (_resurrectionHP * 0.01f));
                    SetAnimation(eState.Idle);
                    _hpBar.gameObject.SetActive(true);
                    UpdateHp(true);
                    MNObjectPool.Instance.PopFromPool("FX_UndeadResurrection").transform.position = _transform.position;
                }

                // This step sits outside the animation null check, so the unit rejoins its list
                // even without a skeleton.
                if (_teamType == eTeamType.Enemy)
                {
                    MNBattle.instance._enemyList.Add(this);
                }
                else if (_teamType == eTeamType.My)
                {
                    MNBattle.instance._myList.Add(this);
                }
            });

            // Puts the time scale back to 1 after the half-speed resurrection (twice the clip's
            // length) and resumes walking, unless it was killed again while rising.
            Seq.InsertCallback(_deathTime + _myStats.IptTime + _resurrectionTime / 0.5f, () => 
            {
                // Reset
                _myAnimation.state.TimeScale = 1.0f;
                if (_isDeath == false)
                    SetAnimation(eState.Move);
            });
        }
    }

    /// <summary>
    /// The base chance Mg3AyV is raised by UserAbilLv2 × LvAy2V percent; 20 with level 5 and 4 per
    /// level gives 20 + 20 × 0.2 = 24.
    /// </summary>
    private float GetResurrectionProbability()
    {
        // 레벨 3 이상 부활 확률
        return _myStats.Mg3AyV + _myStats.Mg3AyV * (_myStats.UserAbilLv2 * _myStats.LvAy2V * 0.01f);
    }

}
