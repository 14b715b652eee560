using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnitTests
{
    public UnitTests()
    {
        BattleScene.Create();
    }

    [Fact]
    public void SpearmanGainsAttackFromStarTwoWithoutStackingOnInit()
    {
        CardData card = Units.Card(eCard.Spearman, 2);
        card.Mg2AyV = 20f;
        card.LvAy1V = 5f;
        card.UserAbilLv1 = 2;
        CharSpearman star2 = Units.Spawn<CharSpearman>(eTeamType.My, 0f, card);
        CharSpearman star1 = Units.Spawn<CharSpearman>(eTeamType.My, -5f, Units.Card(eCard.Spearman, 1));
        EngineHost.RunFrame(BattleScene.FrameTime);

        Assert.Equal(130, star2._myStats.attack);
        star2.Init();
        Assert.Equal(130, star2._myStats.attack);
        Assert.Equal(100, star2.GetCardData().attack);
        Assert.Equal(100, star1._myStats.attack);
    }

    [Fact]
    public void SpearmanComboStrikesTwiceWithAShortGapThenReturnsToNormalSpeed()
    {
        CardData card = Units.Card(eCard.Spearman, 3);
        card.Mg3AyV = 100f;
        CharSpearman spearman = Units.Spawn<CharSpearman>(eTeamType.My, 0f, card);
        CharSpearman target = Units.Dummy(eTeamType.Enemy, 1.5f, 100000);

        List<float> hits = new List<float>();
        int hp = card.hp;
        Assert.True(Units.RunUntil(() =>
        {
            if (target._myStats != null && target._myStats.hp < hp)
                hits.Add(Time.time);
            hp = target._myStats?.hp ?? hp;
            return hits.Count == 2;
        }, 3f));

        // 두 번의 2배속 찌르기 (0.25초씩) 사이는 10프레임: 보통 공격 간격(1초)보다 훨씬 짧다
        Assert.InRange(hits[1] - hits[0], 0.3f, 0.5f);
        Assert.Equal(eState.DelayAfter, spearman._myState);
        Assert.Equal(1f, spearman._myAnimation.timeScale);
        Assert.Equal(30f, spearman._delayTime, 0.5f);
    }

    [Fact]
    public void SpearmanWalkingAwayCancelsTheCombo()
    {
        CardData card = Units.Card(eCard.Spearman, 3);
        card.Mg3AyV = 100f;
        CharSpearman spearman = Units.Spawn<CharSpearman>(eTeamType.My, 0f, card);
        CharSpearman target = Units.Dummy(eTeamType.Enemy, 1.5f, 100000);
        Assert.True(Units.RunUntil(() => spearman._myState == eState.DelayAfter, 2f));
        Assert.Equal(2f, spearman._myAnimation.timeScale);

        target.transform.position = new Vector3(50f, 0f, 0f);
        Assert.True(Units.RunUntil(() => spearman._myState == eState.Move, 1f));
        EngineHost.RunFrame(BattleScene.FrameTime);
        spearman._myStats.Mg3AyV = 0f;
        target.transform.position = spearman.transform.position + new Vector3(1f, 0f, 0f);
        Assert.True(Units.RunUntil(() => spearman._myState == eState.Attack, 1f));

        Assert.Equal(1f, spearman._myAnimation.timeScale);
    }

    [Fact]
    public void SniperAimsHoldsTheLaserFiresAfterAttackSpeedAndGoesOnFighting()
    {
        CardData card = Units.Card(eCard.Sniper);
        card.attackRange = 10f;
        card.attackMaxCount = 2;
        CharSniper sniper = Units.Spawn<CharSniper>(eTeamType.My, 0f, card);
        CharSpearman first = Units.Dummy(eTeamType.Enemy, 5f, 50);
        CharSpearman second = Units.Dummy(eTeamType.Enemy, 6f, 50);
        CharSpearman third = Units.Dummy(eTeamType.Enemy, 7f, 50);

        Assert.True(Units.RunUntil(() => sniper._myState == eState.Attack_start, 1f));
        Assert.True(Units.RunUntil(() => sniper._myState == eState.Attack_loop, 1f));
        float aimStart = Time.time;
        GameObject laser = Units.Child(sniper, "RedLaser");
        Assert.True(laser.activeSelf);
        Assert.Equal(Vector3.Distance(laser.transform.position, first.transform.position), laser.transform.localScale.x, 3);

        Assert.True(Units.RunUntil(() => sniper._myState == eState.Attack_end, 2f));
        Assert.InRange(Time.time - aimStart, 1f, 1f + 2 * BattleScene.FrameTime);
        Assert.True(Units.RunUntil(() => first._isDeath, 1f));
        Assert.True(second._isDeath);
        Assert.False(third._isDeath);
        Assert.False(laser.activeSelf);

        Assert.True(Units.RunUntil(() => sniper._myState == eState.Attack_loop, 3f));
        Assert.Same(third, sniper._enemyCheckTarget);
    }

    [Fact]
    public void SniperHitsItsTargetOnceAShot()
    {
        CardData card = Units.Card(eCard.Sniper);
        card.attackMaxCount = 2;
        CharSniper sniper = Units.Spawn<CharSniper>(eTeamType.My, 0f, card);
        CharSpearman target = Units.Dummy(eTeamType.Enemy, 1f);
        EngineHost.RunFrame(BattleScene.FrameTime);

        Assert.True(Units.RunUntil(() => target._myStats.hp < 1000, 3f));
        BattleScene.Run(0.1f);
        Assert.InRange(target._myStats.hp, 895, 905);
    }

    [Fact]
    public void SniperAimsUpAtAFlyingTargetAndWaitsInDelayWithoutOne()
    {
        CardData card = Units.Card(eCard.Sniper);
        card.targetPos = eSummonPos.All;
        CharSniper sniper = Units.Spawn<CharSniper>(eTeamType.My, 0f, card);
        CharSpearman bird = Units.Dummy(eTeamType.Enemy, 1f);
        bird._cardData.summonPos = eSummonPos.Flying;

        Assert.True(Units.RunUntil(() => sniper._myState == eState.Attack2_start, 1f));
        sniper._enemyCheckTarget = null;
        sniper.SetAttack();
        Assert.Equal(eState.Delay, sniper._myState);
    }

    [Fact]
    public void SuccubusHitsMakeTheTargetBleedFromStarTwo()
    {
        CardData card = Units.Card(eCard.Succubus, 2);
        card.Mg2AyV = 10f;
        card.SkPer2 = 3f;
        CharSuccubus succubus = Units.Spawn<CharSuccubus>(eTeamType.My, 0f, card);
        CharSpearman target = Units.Dummy(eTeamType.Enemy, 1.5f);
        CharSpearman other = Units.Dummy(eTeamType.Enemy, 30f);
        Units.Spawn<CharSuccubus>(eTeamType.My, 28.5f, Units.Card(eCard.Succubus, 1));
        EngineHost.RunFrame(BattleScene.FrameTime);

        Assert.True(Units.RunUntil(() => target._ccSkill._bleedingData != null, 2f));
        Assert.Equal(10f, target._ccSkill._bleedingData._value);
        target.transform.position = new Vector3(100f, 0f, 0f);
        int hp = target._myStats.hp;
        BattleScene.Run(5f);

        Assert.Equal(hp - 30, target._myStats.hp);
        Assert.Null(target._ccSkill._bleedingData);
        Assert.True(other._myStats.hp < 1000);
        Assert.Null(other._ccSkill._bleedingData);
    }

    [Fact]
    public void SuccubusCharmsUpToTgtCntUnitsForIptTimeAndCannotBeCharmedItself()
    {
        CardData card = Units.Card(eCard.Succubus, 3);
        card.SkPer1 = 2f;
        card.TgtCnt = 1;
        card.IptZone = 5f;
        card.IptTime = 3f;
        card.Mg3AyV = 25f;
        card.LvAy2V = 25f;
        card.UserAbilLv2 = 1;
        card.attack = 0;
        CharSuccubus succubus = Units.Spawn<CharSuccubus>(eTeamType.My, 0f, card);
        CharSpearman charmed = Units.Dummy(eTeamType.Enemy, 3f);
        charmed._cardData.attack = 100;
        CharSpearman other = Units.Dummy(eTeamType.Enemy, 4f);

        Assert.True(Units.RunUntil(() => charmed._teamType == eTeamType.My, 4f));
        Assert.Contains(charmed, MNBattle.instance._myList);
        Assert.DoesNotContain(charmed, MNBattle.instance._enemyList);
        Assert.Equal(125, charmed._myStats.attack);
        Assert.Equal(1500, charmed._beforeHp);
        Assert.Equal(eTeamType.Enemy, other._teamType);
        float charmStart = Time.time;

        Assert.True(Units.RunUntil(() => charmed._teamType == eTeamType.Enemy, 4f));
        Assert.InRange(Time.time - charmStart, 2.9f, 3.2f);
        Assert.Contains(charmed, MNBattle.instance._enemyList);
        Assert.Equal(100, charmed._myStats.attack);
        Assert.Equal(1000, charmed._beforeHp);

        succubus._ccSkill.AddCC(new CCData { _type = eCCType.Seduction, _time = 3f, _sender = other });
        Assert.Null(succubus._ccSkill._seductionData);
        Assert.Equal(eTeamType.My, succubus._teamType);
    }

    [Fact]
    public void SkeletonWarriorAtStarThreeRisesOnceWithFullHpThenDies()
    {
        CardData card = Units.Card(eCard.SkeletonWarrior, 3);
        card.Mg3AyV = 100f;
        card.IptTime = 1f;
        card.hp = 250;
        CharSkeletonWarrior skeleton = Units.Spawn<CharSkeletonWarrior>(eTeamType.My, 0f, card);
        EngineHost.RunFrame(BattleScene.FrameTime);
        CCData lethal = new CCData { _value = 1000f };

        Assert.True(skeleton.BeHit(null, lethal, 0, ""));
        Assert.Equal(eState.Death, skeleton._myState);
        Assert.DoesNotContain(skeleton, MNBattle.instance._myList);
        Assert.True(Units.RunUntil(() => skeleton._myState == eState.Move, 5f));
        Assert.Equal(250, skeleton._myStats.hp);
        Assert.Contains(skeleton, MNBattle.instance._myList);
        Assert.False(skeleton._isDeath);
        float x = skeleton.transform.position.x;
        BattleScene.Run(0.5f);
        Assert.True(skeleton.transform.position.x > x);

        Assert.True(skeleton.BeHit(null, lethal, 0, ""));
        Assert.True(skeleton._isDeath);
        Assert.False(MNBattle.instance._isGameEnd);

        CharSkeletonWarrior rising = Units.Spawn<CharSkeletonWarrior>(eTeamType.My, 0f, card);
        EngineHost.RunFrame(BattleScene.FrameTime);
        rising.BeHit(null, lethal, 0, "");
        Assert.True(Units.RunUntil(() => MNBattle.instance._myList.Contains(rising), 5f));
        Assert.True(rising.BeHit(null, lethal, 0, ""));
        BattleScene.Run(5f);
        Assert.Equal(eState.Death, rising._myState);
    }

    [Fact]
    public void DyingStrongpointSkeletonEndsTheBattle()
    {
        CardData card = Units.Card(eCard.SkeletonWarrior, 1);
        card.type = eUnitType.Strongpoint;
        CharSkeletonWarrior strongpoint = Units.Spawn<CharSkeletonWarrior>(eTeamType.My, 0f, card);
        CharSpearman enemy = Units.Spawn<CharSpearman>(eTeamType.Enemy, 5f, Units.Card(eCard.Spearman));
        EngineHost.RunFrame(BattleScene.FrameTime);

        strongpoint.BeHit(null, new CCData { _value = 1000f }, 0, "");

        Assert.True(strongpoint._isDeath);
        Assert.True(MNBattle.instance._isGameEnd);
        Assert.Equal(eTeamType.Enemy, MNBattle.instance._winTeam);
        float x = enemy.transform.position.x;
        BattleScene.Run(0.5f);
        Assert.Equal(x, enemy.transform.position.x);
    }

    [Fact]
    public void TaurenDashesIntoTheFirstEnemyAndItsImpactStrikesCriticallyUpToAttackMaxCount()
    {
        CardData card = Units.Card(eCard.TaurenSlayer, 3);
        card.SkPer1 = 6f;
        card.Mg2AyV = 100f;
        card.criticalDamage = 200;
        card.attackMaxCount = 2;
        card.Mg3AyV = 50f;
        card.LvAy2V = 2.5f;
        card.UserAbilLv2 = 3;
        CharTaurenSlayer tauren = Units.Spawn<CharTaurenSlayer>(eTeamType.My, 0f, card);
        CharSpearman[] enemies = { Units.Dummy(eTeamType.Enemy, 12f), Units.Dummy(eTeamType.Enemy, 12.5f), Units.Dummy(eTeamType.Enemy, 13f) };

        Assert.True(Units.RunUntil(() => tauren._myState == eState.Run, 1.5f));
        Assert.Equal(1057, tauren._beforeHp);
        float x = tauren.transform.position.x;
        BattleScene.Run(0.5f);
        Assert.Equal(x + 4f, tauren.transform.position.x, 2);

        Assert.True(Units.RunUntil(() => tauren._myState == eState.MoveEnd, 2f));
        Assert.InRange(tauren.transform.position.x, 12f, 12.2f);
        Assert.True(Units.RunUntil(() => tauren._myState == eState.DelayAfter, 1f));
        Assert.Equal(800, enemies[0]._myStats.hp);
        Assert.Equal(800, enemies[1]._myStats.hp);
        Assert.Equal(1000, enemies[2]._myStats.hp);
        Assert.Equal(0f, tauren._moveSpeedValue);
    }

    [Fact]
    public void StunEndsTheTaurenDash()
    {
        CardData card = Units.Card(eCard.TaurenSlayer);
        card.SkPer1 = 6f;
        CharTaurenSlayer tauren = Units.Spawn<CharTaurenSlayer>(eTeamType.My, 0f, card);
        Assert.True(Units.RunUntil(() => tauren._myState == eState.Run, 1.5f));

        tauren._ccSkill.AddCC(new CCData { _type = eCCType.Stun, _time = 0.2f, _stunType = eStunType.Star });
        Assert.True(Units.RunUntil(() => tauren._myState == eState.Move, 1f));
        EngineHost.RunFrame(BattleScene.FrameTime);
        float x = tauren.transform.position.x;
        BattleScene.Run(0.5f);

        Assert.Equal(x + 1f, tauren.transform.position.x, 2);
        Assert.False(Units.Child(tauren, "DashEffect").activeSelf);
    }
}
