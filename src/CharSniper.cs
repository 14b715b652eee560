/*
 * Drives a unit that aims before it fires. SetAttack picks the ground or air aiming clip by
 * whether the target flies. EndSpine moves into the matching hold clip and shows a laser running
 * from a _redDotPos point to the target. UpdateFSM counts the hold until attackSpeed seconds pass,
 * then plays the firing clip. Attack hides the laser, hits the current target first, then scans
 * the opposing team's list until attackMaxCount hits, each through HitTarget, which returns 0 or
 * 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharSniper : CharCharacter
{
    /// <summary>
    /// Its int value indexes _redDotPos, so ToFront uses element 0 and ToUp element 1.
    /// </summary>
    private enum AimDirection
    {
        ToFront,
        ToUp
    }
    [SerializeField] private GameObject[] _redDotPos;
    [SerializeField] private GameObject[] _muzzlekPos;
    [SerializeField] private GameObject _redLaser;
    /// <summary>
    /// Seconds spent in a hold clip; zeroed in EndSpine when the hold starts and grown in
    /// UpdateFSM.
    /// </summary>
    private float _aimingTime;

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Plays the aiming clip faster when it is longer than the attack interval; a 1.5 s clip
    /// against a 1.0 s interval runs at 1.5×, and a zero duration keeps 1.0.
    /// </summary>
    public override void SetAttack()
    {
        if (_myAnimation == null)
            return;

        if (_enemyCheckTarget != null && _enemyCheckTarget._myStats.summonPos != eSummonPos.Flying)
        {
            SetAnimation(eState.Attack_start); // 조준 (30)
        }
        else if (_enemyCheckTarget != null)
        {
            SetAnimation(eState.Attack2_start); // 조준 (31)
        }
        else
        {
            // With no target the unit goes to Delay and returns before the time scale is touched.
            SetAnimation(eState.Delay);
            return;
        }

        // 에셋 공격값이 0일때 문제가 생김으로 예외처리.
        if (_aniAttackDuration != 0 && _aniAttackDuration > GetAttackSpeed()) // 에니메이션 길이가 투사체 나가는 시간보다 더 오래걸린다(json의 값이 짧다.)
            _myAnimation.timeScale = _aniAttackDuration / GetAttackSpeed();
        else
            _myAnimation.timeScale = 1.0f;
    }

    /// <summary>
    /// The current target is hit first. Then the rest of the opposing list is scanned until
    /// attackMaxCount hits are reached.
    /// </summary>
    public override int Attack(CCData ccData = null, int addDamage = 0, string hitEffectName = "", CCData[] ccDataList = null,
        float addAttackRange = 0)
    {
        // The laser is hidden on every attack before any hit is resolved.
        ShowRedDot(false);
        int hitCount = 0;
        if (_enemyCheckTarget != null && !_enemyCheckTarget._isDeath)
        {
            hitCount += HitTarget(_enemyCheckTarget, ccData, addDamage, hitEffectName, ccDataList, addAttackRange);

            // Returns early when the current target alone reaches the cap, as with attackMaxCount
            // 1.
            if (hitCount >= _myStats.attackMaxCount)
                return hitCount;
        }

        List<CharCharacter> targetList = null;
        if (_teamType == eTeamType.My)
        {
            targetList = MNBattle.instance._enemyList;
        }
        else if (_teamType == eTeamType.Enemy)
        {
            targetList = MNBattle.instance._myList;
        }

        // Scans in list order and checks the cap before each entry.
        for (int i = 0; i < targetList.Count; ++i)
        {
            if (hitCount >= _myStats.attackMaxCount)
                break;
            // The current target was already hit above.
            if (targetList[i] == _enemyCheckTarget)
                continue;
            // The provoking target is skipped only after at least one hit has landed, so it can
            // still take the first hit.
            if (hitCount >= 1 && targetList[i] == _provTarget)
                continue;

            hitCount += HitTarget(targetList[i], ccData, addDamage, hitEffectName, ccDataList, addAttackRange);
        }

        return hitCount;
    }

    private int HitTarget(CharCharacter target, CCData ccData, int addDamage, string hitEffectName, CCData[] ccDataList, float addAttackRange)
    {
        // 본인이 공중유닛(Bird)이고 적이 오브젝트이며, 최대 공격 수가 1 이하이면 0
        if (_myStats.summonPos == eSummonPos.Flying && target._myStats.type == eUnitType.Object && _myStats.attackMaxCount <= 1)
            return 0;

        if (HitTest(target, GetAttackRange() + addAttackRange))
        {
            // 공격 포지션과 타겟 포지션이 맞는 경우에만 데미지를 준다 ============================================================
            if (target._myStats.summonPos == eSummonPos.Ground
            || (target._myStats.summonPos == eSummonPos.Flying && (_myStats.targetPos == eSummonPos.All || _myStats.targetPos == eSummonPos.Flying)))
            {
                if (target._teamType != eTeamType.None)
                {
                    if (target._ccSkill != null)
                    {
                        if (ccDataList != null)
                        {
                            // CC is added before damage; if the CC leaves the target dead, the hit
                            // counts as 0 and BeHit is not called.
                            for (int i = 0; i < ccDataList.Length; ++i)
                            {
                                target._ccSkill.AddCC(ccDataList[i]);
                            }
                        }

                        if (ccData != null)
                        {
                            target._ccSkill.AddCC(ccData);
                        }

                        if (target._isDeath)
                            return 0;
                    }
                    // A hit is counted only when BeHit returns true.
                    if (target.BeHit(this, ccData, addDamage, hitEffectName))
                        return 1;
                }
            }
        }
        return 0;
    }


    public override void EndSpine(Spine.TrackEntry trackEntry)
    {
        #region 공중일때 (사선 사격)
        // Both branches are skipped once the unit is dead, so a dying sniper does not enter a hold
        // clip or show the laser.
        if (_myState != eState.Death && trackEntry.Animation.Name.Equals("Attack_start")) // 조준(30) -> 조준유지(32)
        {
            _aimingTime = 0.0f;
            ShowRedDot(true,AimDirection.ToFront);
            SetAnimation(eState.Attack_loop);
        }
        else if (_myState != eState.Death && trackEntry.Animation.Name.Equals("Attack2_start")) // 조준(31) -> 조준유지(33)
        {
            _aimingTime = 0.0f;
            ShowRedDot(true, AimDirection.ToUp);
            SetAnimation(eState.Attack2_loop);
        }
        #endregion
    }

    public override void UpdateFSM()
    {
        base.UpdateFSM();

        if (_myState == eState.Attack_loop || _myState == eState.Attack2_loop) // 조준유지 (32) or (33)
        {
            _aimingTime += Time.deltaTime;
            // With attackSpeed 2, the firing clip starts about 2 seconds after the hold began.
            if (_aimingTime >= _myStats.attackSpeed)
            {
                if (_myState == eState.Attack_loop) // 조준 (32)
                {
                    SetAnimation(eState.Attack_end); //(sidethrow)
                }
                else if (_myState == eState.Attack2_loop) // 조준(33)
                {
                    SetAnimation(eState.Attack2_end); // (throw)
                }
            }
        }
    }

    private void ShowRedDot(bool show , AimDirection direction = AimDirection.ToFront)
    {
        if (_enemyCheckTarget == null || !show)
        {
            _redLaser.SetActive(false);
            return;
        }
        // Point 조준선
        _redLaser.SetActive(true);
        _redLaser.transform.position = _redDotPos[(int)direction].transform.position;
        // The laser's forward axis points along the direction from the target to the red-dot
        // point.
        _redLaser.transform.rotation = Quaternion.LookRotation(Vector3.Normalize(_redLaser.transform.position - _enemyCheckTarget.transform.position));
        var distance = Vector3.Distance(_redLaser.transform.position, _enemyCheckTarget.transform.position);
        // X scale equals the distance; a target 6 units away gives (6, 1, 1).
        _redLaser.transform.localScale = new Vector3(distance, 1, 1);
    }
}
