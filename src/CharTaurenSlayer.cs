/*
 * Drives a unit that opens with a dash. Init reads the dash bonus speed, times the MoveStart clip
 * and enters MoveStart. Move waits that long, then runs at double animation speed with the bonus
 * added until it touches the first eligible opponent, where it switches to MoveEnd and shows a
 * knockback effect. Attack in MoveEnd zeroes the bonus, switches CriticalTest to a Mg2AyV roll at
 * star 2, and hits opponents up to attackMaxCount. Any other Attack places a ground effect and
 * defers to base. Knockback or stun ends the dash early, and star 3 adds flat HP.
 */
using DG.Tweening;
using UnityEngine;

public class CharTaurenSlayer : CharCharacter
{
    /// <summary>
    /// Extra speed added during the dash; a nonzero value means the unit is still dashing. Stun,
    /// knockback or the dash attack sets it to 0.
    /// </summary>
    public float _moveSpeedValue;

    /// <summary>
    /// MoveStart clip length minus 0.2 s; Move waits this long, counted in _moveStartDelay.
    /// </summary>
    private float _moveStartMaxDelay;
    private float _moveStartDelay;

    private int _definitiveCriticalMergeLevel = 2;
    /// <summary>
    /// Set only inside a MoveEnd Attack and cleared at the end of every Attack call.
    /// </summary>
    private bool _definitiveCritical;

    private int _additiveMaxHPMergeLevel = 3;
    /// <summary>
    /// Added to the critical multiplier in CalculateDamage, whatever the star level.
    /// </summary>
    private float _additiveCriticalDamageRatio;

    public override void Init()
    {
        base.Init();

        if (_myStats.star >= _additiveMaxHPMergeLevel)
        {
            // Raises current hp and sets _beforeHp to match before the bar is refreshed.
            _myStats.hp += GetAdditiveMaxHP();
            _beforeHp = _myStats.hp;
            _hpBar.RefreshHp(true);
        }

        // 시작 대쉬
        _moveStartDelay = 0.0f;
        _moveSpeedValue = GetCardData().SkPer1;

        Spine.Animation moveStartAni = _myAnimation.skeleton.Data.FindAnimation("MoveStart");
        if (moveStartAni != null)
        {
            _myAnimation.timeScale = 1.0f;
            // A 1.0 s MoveStart means movement starts after 0.8 s; if the clip is missing, the
            // previous delay value stays.
            _moveStartMaxDelay = moveStartAni.Duration - 0.2f;
        }
        SetAnimation(eState.MoveStart);
        _additiveCriticalDamageRatio = GetAdditiveCriticalPercent();
    }

    public override void BeHitCC(CCData ccData)
    {
        // Either CC type ends the dash; with the bonus at 0, Move falls back to walking.
        if (ccData._type == eCCType.KnockBack || ccData._type == eCCType.Stun)
        {
            ResetSpeed();
            SetDashEffect(false);
        }
    }

    public void ResetSpeed()
    {
        _moveSpeedValue = 0.0f;
    }

    public override void Move()
    {
        _moveStartDelay += Time.deltaTime;

        // Nothing moves until the MoveStart delay has passed.
        if (_moveStartDelay >= _moveStartMaxDelay)
        {
            if (_myStats.moveSpeed != 0.0f)
            {
                if (_moveSpeedValue != 0.0f)
                {
                    _myAnimation.timeScale = 2.0f;
                    SetAnimation(eState.Run);
                    SetDashEffect(true);
                }
                else
                {
                    _myAnimation.timeScale = 1.0f;
                    SetAnimation(eState.Move);
                }

                // With move speed 2, bonus 6, direction 1 and a 0.02 s frame, x grows by 0.16.
                _transform.position = new Vector3(_transform.position.x + (GetMoveSpeed() + _moveSpeedValue) * _direction * Time.deltaTime, _transform.position.y, _transform.position.z);
            }

            // Contact checks run only while dashing; after the dash, Move uses EnemyCheck and
            // Delay instead.
            if (_moveSpeedValue != 0.0f && _myStats.moveSpeed != 0)
            {
                CharCharacter enemy = null;
                if (_teamType == eTeamType.My)
                {
                    for (int i = 0; i < MNBattle.instance._enemyList.Count; ++i)
                    {
                        enemy = MNBattle.instance._enemyList[i];

                        // The check uses zero extra range.
                        if (HitTest(enemy, 0f, false, eTeamType.None, false, true))
                        {
                            // 공격 포지션과 타겟 포지션이 맞는 경우에만 데미지를 준다
                            if (enemy._myStats.summonPos == eSummonPos.Ground
                                    || (enemy._myStats.summonPos == eSummonPos.Flying &&
                                        (_myStats.targetPos == eSummonPos.All ||
                                        _myStats.targetPos == eSummonPos.Flying)))
                            {
                                if (enemy._teamType != eTeamType.None)
                                {
                                    // The first eligible contact ends the dash visuals;
                                    // _moveSpeedValue is left for Attack to clear.
                                    SetAnimation(eState.MoveEnd, false);

                                    Transform effectTransform = MNObjectPool.Instance.PopFromPool("FX_TaurenSlayer_KnockBack").transform;
                                    effectTransform.SetParent(_transform);
                                    effectTransform.localScale = Vector3.one;
                                    // Resets the scale, then mirrors x by _direction so the effect
                                    // faces the dash direction.
                                    effectTransform.localScale = new Vector3(effectTransform.localScale.x * _direction, effectTransform.localScale.y, effectTransform.localScale.z);
                                    effectTransform.localPosition = Vector3.zero;

                                    SetDashEffect(false);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (_teamType == eTeamType.Enemy)
                {
                    // Same scan for an enemy-team slayer, over the player's list.
                    for (int i = 0; i < MNBattle.instance._myList.Count; i++)
                    {
                        enemy = MNBattle.instance._myList[i];

                        if (HitTest(enemy, 0f, false, eTeamType.None, false, true))
                        {
                            if (enemy._myStats.summonPos == eSummonPos.Ground
                                    || (enemy._myStats.summonPos == eSummonPos.Flying &&
                                        (_myStats.targetPos == eSummonPos.All ||
                                        _myStats.targetPos == eSummonPos.Flying)))
                            {
                                if (enemy._teamType != eTeamType.None)
                                {
                                    SetAnimation(eState.MoveEnd, false);

                                    Transform effectTransform = MNObjectPool.Instance.PopFromPool("FX_TaurenSlayer_KnockBack").transform;
                                    effectTransform.SetParent(_transform);
                                    effectTransform.localScale = Vector3.one;
                                    effectTransform.localScale = new Vector3(effectTransform.localScale.x * _direction, effectTransform.localScale.y, effectTransform.localScale.z);
                                    effectTransform.localPosition = Vector3.zero;

                                    SetDashEffect(false);
                                    break;
                                }
                            }
                        }
                    }
                }                
            }
            else
            {
                // 앞에 적이 있는지 체크
                if (EnemyCheck())
                {
                    Delay();
                }
            }
        }
    }

    public override int Attack(CCData ccData = null, int addDamage = 0, string hitEffectName = ""
        , CCData[] ccDataList = null, float addAttackRange = 0)
    {
        if (_myState == eState.MoveEnd)
        {
            // Read before the bonus is zeroed below, so only an attack that ends a dash at star 2
            // or more arms the flag.
            if (_myStats.star >= _definitiveCriticalMergeLevel && _moveSpeedValue != 0)
            {
                _definitiveCritical = true;
            }

            _moveSpeedValue = 0.0f;
            MGSound.instance.playEff("tws_sfx_orc_tauren_attack_01");
            // Hits from ProvokeAttack count toward attackMaxCount.
            int hitCount = ProvokeAttack();

            CharCharacter target = null;
            // 적 피격
            if (_teamType == eTeamType.My)
            {
                for (int i = 0; i < MNBattle.instance._enemyList.Count; ++i)
                {
                    if (hitCount >= _myStats.attackMaxCount)
                        break;

                    target = MNBattle.instance._enemyList[i];

                    if (HitTest(target))
                    {
                        // 공격 포지션과 타겟 포지션이 맞는 경우에만 데미지를 준다
                        if (target._myStats.summonPos == eSummonPos.Ground
                            || (target._myStats.summonPos == eSummonPos.Flying &&
                                (_myStats.targetPos == eSummonPos.All ||
                                 _myStats.targetPos == eSummonPos.Flying)))
                        {
                            if (target._teamType != eTeamType.None)
                            {
                                // When BeHit returns true, the index steps back so the same slot
                                // is read again; hitCount grows either way.
                                if (target.BeHit(this, ccData, addDamage, "FX_Take_Damage"))
                                    --i;

                                hitCount++;
                            }
                        }
                    }
                }
            }
            else if (_teamType == eTeamType.Enemy)
            {
                for (int i = 0; i < MNBattle.instance._myList.Count; i++)
                {
                    if (hitCount >= _myStats.attackMaxCount)
                        break;

                    target = MNBattle.instance._myList[i];

                    if (HitTest(target))
                    {
                        // 공격 포지션과 타겟 포지션이 맞는 경우에만 데미지를 준다
                        if (target._myStats.summonPos == eSummonPos.Ground
                            || (target._myStats.summonPos == eSummonPos.Flying &&
                                (_myStats.targetPos == eSummonPos.All ||
                                 _myStats.targetPos == eSummonPos.Flying)))
                        {
                            if (target._teamType != eTeamType.None)
                            {
                                // Same hit rule as the loop above, over the player's list.
                                if (target.BeHit(this, ccData, addDamage, "FX_Take_Damage"))
                                    --i;

                                hitCount++;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // The ground effect sits 5.5 × scale ahead; x 10, direction −1 and scale 1 place it at
            // 4.5.
            Transform effectTransform = MNObjectPool.Instance.PopFromPool("FX_TaurenGround").transform;
            effectTransform.localScale = new Vector2(_transform.localScale.x, _transform.localScale.y);
            effectTransform.position = new Vector2(_transform.position.x + (_direction * 5.5f * _transform.localScale.x),
                _transform.position.y);
            // No ccDataList or addAttackRange is passed on to base.
            base.Attack(ccData, addDamage, hitEffectName);
            MGSound.instance.playEff("tws_sfx_orc_tauren_attack_02");
        }

        _definitiveCritical = false;
        // Both paths return 0, whatever number of targets was hit.
        return 0;
    }

    public override bool CriticalTest()
    {
        if (_definitiveCritical)
        {
            // When armed, a roll in [0, 99) must fall under Mg2AyV; 50 gives about a half chance.
            return Random.Range(0f, 99f) < _myStats.Mg2AyV;
        }
        else
        {
            return base.CriticalTest();
        }
    }

    public override int CalculateDamage(bool bCritical, CharEntity target, int additiveDamage)
    {
        int changeDamage = additiveDamage;

        if (bCritical == false)
        {
            // A non-critical hit varies by ±5%; attack 100 gives 95 to 105 before truncation.
            changeDamage += (int)(_myStats.attack + _myStats.attack * Random.Range(-0.05f, 0.05f));
        }
        else
        {
            // Attack 100, criticalDamage 150 and an extra 0.15 give 100 × 1.65 = 165, plus
            // additiveDamage.
            changeDamage += (int)(_myStats.attack * (_myStats.criticalDamage * 0.01f + _additiveCriticalDamageRatio));
        }

        // Both cases divide by the target's _defencePer; 165 / 1.1 gives 150.
        return (int)(changeDamage / target._myStatsPer._defencePer);
    }

    private float GetAdditiveCriticalPercent()
    {
        // 3 × 5 × 0.01 = 0.15, added to the critical multiplier.
        return _myStats.UserAbilLv1 * _myStats.LvAy1V * 0.01f;
    }

    private int GetAdditiveMaxHP()
    {
        // floor(50 + 10 × 2) = 70 extra HP.
        return Mathf.FloorToInt(_myStats.Mg3AyV + (_myStats.LvAy2V * _myStats.UserAbilLv2));
    }
}
