/*
 * Spear unit with two star bonuses. At star 2 or more, Init adds flat attack. At star exactly 3,
 * SetAttack may start a burst of two thrusts at double animation speed, which DelayAfter counts
 * down and Move cancels.
 */
using UnityEngine;

public class CharSpearman : CharCharacter
{
    // Special Merge
    private int mergeLvAtkPowerUp = 2;
    private int mergeLvDoubleAtk = 3;

    private bool bDoubleAttack = false;
    private int doubleAtkCnt = 0;
    private int doubleAtkMax = 2;

    public override void Init()
    {
        base.Init();

        // Adds Mg2AyV plus LvAy1V per UserAbilLv1; 10 + 2 × 3 gives 16 attack.
        if(_myStats.star >= mergeLvAtkPowerUp)
            _myStats.attack += (int)(_myStats.Mg2AyV + _myStats.LvAy1V * _myStats.UserAbilLv1);

        bDoubleAttack = false;
        doubleAtkCnt = 0;
    }

    public override void SetAttack()
    {
        base.SetAttack();

        // The chance is in tenths of a percent: (5 + 0.5 × 4) × 10 = 70 against a roll of 1–1000,
        // or 7%.
        int prob = (int)((_myStats.Mg3AyV + _myStats.LvAy2V * _myStats.UserAbilLv2) * 10);
        int rnd = Random.Range(1, 1001);
        if (_myStats.star == mergeLvDoubleAtk && !bDoubleAttack && rnd <= prob) // 2배속 연타 찌르기 발동
        {
            bDoubleAttack = true;
            _myAnimation.timeScale = 2.0f;
            SkillEffect(0.25f);
        }
        else if (bDoubleAttack) // 이전 공격이 연타 상태일 때
        {
            _myAnimation.timeScale = 2.0f;
        }
    }

    public override void DelayAfter()
    {
        if (!bDoubleAttack)
        {
            base.DelayAfter();
        }
        else
        {
            // After doubleAtkMax (2) burst delays, the burst ends, speed returns to 1 and the
            // normal delay runs.
            doubleAtkCnt++;
            if (doubleAtkCnt >= doubleAtkMax)
            {
                bDoubleAttack = false;
                doubleAtkCnt = 0;
                _myAnimation.timeScale = 1.0f;
                base.DelayAfter();
                return;
            }

            //NOTE : 타격 사이에 간격을 두기. 무기 타입의 팀별 설정 정보가 세팅되어
            // 있지 않기 때문에 강제로 지정하여 준다.
            _delayTime = 10f;

            SetAnimation(eState.DelayAfter);
        }
    }

    public override int Attack(CCData ccData = null, int addDamage = 0, string hitEffectName = "", CCData[] ccDataList = null, float addAttackRange = 0)
    {
        MGSound.instance.playEff("tws_sfx_human_spear_attack");
        // Drops ccDataList and passes IptZone as the extra attack range.
        return base.Attack(ccData, addDamage, hitEffectName, null, _myStats.IptZone);
    }

    public override void Move()
    {
        if(bDoubleAttack)
        {
            bDoubleAttack = false;
            doubleAtkCnt = 0;
        }
        base.Move();
    }
}
