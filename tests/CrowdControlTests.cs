using UnityEngine;
using Xunit;

/// <summary>
/// Each crowd-control effect reaching its result on units built as the game builds them.
/// </summary>
public class CrowdControlTests
{
    public CrowdControlTests()
    {
        BattleScene.Create();
    }

    private static CharSpearman Walker(float x)
    {
        CharSpearman unit = Units.Spawn<CharSpearman>(eTeamType.My, x, Units.Card(eCard.Spearman));
        EngineHost.RunFrame(BattleScene.FrameTime);
        return unit;
    }

    private static CharSpearman Standing(float x, int hp = 1000)
    {
        CharSpearman unit = Units.Dummy(eTeamType.My, x, hp);
        EngineHost.RunFrame(BattleScene.FrameTime);
        return unit;
    }

    [Fact]
    public void StatEffectsChangeTheMultipliersForTheirTimeAndGiveThemBack()
    {
        CharSpearman unit = Standing(0f);
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 1f, _value = 0.3f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.SlowAttack, _time = 1f, _value = 0.4f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Haste, _time = 2f, _value = 0.5f, _value2 = 0.25f });

        Assert.Equal(1.2f, unit._myStatsPer._moveSpeedPer, 4);
        Assert.Equal(0.85f, unit._myStatsPer._attackSpeed, 4);
        BattleScene.Run(1.2f);
        Assert.Equal(1.5f, unit._myStatsPer._moveSpeedPer, 4);
        Assert.Equal(1.25f, unit._myStatsPer._attackSpeed, 4);
        BattleScene.Run(1f);
        Assert.Equal(1f, unit._myStatsPer._moveSpeedPer, 4);
        Assert.Equal(1f, unit._myStatsPer._attackSpeed, 4);
    }

    [Fact]
    public void ASecondSlowReplacesOnlyWhenAtLeastAsStrongAndRemoveCCEndsItEarly()
    {
        CharSpearman unit = Standing(0f);
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 5f, _value = 0.3f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 5f, _value = 0.2f });
        Assert.Equal(0.7f, unit._myStatsPer._moveSpeedPer, 4);
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 5f, _value = 0.5f });
        Assert.Equal(0.5f, unit._myStatsPer._moveSpeedPer, 4);

        unit._ccSkill.RemoveCC(eCCType.Slow);
        BattleScene.Run(0.1f);
        Assert.Null(unit._ccSkill._slowData);
        Assert.Equal(1f, unit._myStatsPer._moveSpeedPer, 4);
    }

    [Fact]
    public void TicksHurtOnceASecondForTheirTime()
    {
        CharSpearman dot = Standing(0f), bleeding = Standing(10f), intoxicated = Standing(20f), burning = Standing(30f);
        dot._ccSkill.AddCC(new CCData { _type = eCCType.Dot, _time = 2f, _value = 10f });
        bleeding._ccSkill.AddCC(new CCData { _type = eCCType.Bleeding, _time = 2f, _value = 20f });
        intoxicated._ccSkill.AddCC(new CCData { _type = eCCType.Intoxication, _time = 2f, _value = 30f, _value2 = 0.2f });
        burning._ccSkill.AddCC(new CCData { _type = eCCType.BurningBuilding, _time = 2f, _value = 40f });
        Assert.Equal(990, dot._myStats.hp);
        Assert.Equal(0.8f, intoxicated._myStatsPer._moveSpeedPer, 4);

        BattleScene.Run(1.1f);
        Assert.Equal(980, dot._myStats.hp);
        BattleScene.Run(2f);
        Assert.Equal(970, dot._myStats.hp);
        Assert.Equal(940, bleeding._myStats.hp);
        Assert.Equal(910, intoxicated._myStats.hp);
        Assert.Equal(880, burning._myStats.hp);
        Assert.Equal(1f, intoxicated._myStatsPer._moveSpeedPer, 4);
        Assert.Null(intoxicated._ccSkill._intoxicationData);
    }

    [Fact]
    public void DotHealHealsEveryTime2SecondsUpToMaxHp()
    {
        CharSpearman unit = Standing(0f);
        unit._myStats.hp = 500;
        unit._ccSkill.AddCC(new CCData { _type = eCCType.DotHeal, _time = 3f, _time2 = 1f, _value = 300f });

        BattleScene.Run(0.5f);
        Assert.Equal(500, unit._myStats.hp);
        BattleScene.Run(1f);
        Assert.Equal(800, unit._myStats.hp);
        BattleScene.Run(1f);
        Assert.Equal(1000, unit._beforeHp);
    }

    [Fact]
    public void StunsHaltTheUnitForTheirTimeThenItWalksAgain()
    {
        CharSpearman frozen = Walker(0f), lightning = Walker(10f), star = Walker(20f);
        frozen._ccSkill.AddCC(new CCData { _type = eCCType.Stun, _time = 0.5f, _stunType = eStunType.Freezing });
        lightning._ccSkill.AddCC(new CCData { _type = eCCType.Stun, _time = 0.5f, _stunType = eStunType.Lightning });
        star._ccSkill.AddCC(new CCData { _type = eCCType.Stun, _time = 0.5f, _stunType = eStunType.Star });
        float x = frozen.transform.position.x;
        BattleScene.Run(0.3f);

        Assert.Equal(x, frozen.transform.position.x);
        Assert.Equal(eState.Stun, lightning._myState);
        Assert.True(star._stun);
        Assert.True(frozen.GetSpineColor() == new Color(0f, 120f / 255f, 1f, 1f));

        BattleScene.Run(0.3f);
        foreach (CharSpearman unit in new[] { frozen, lightning, star })
        {
            Assert.False(unit._stun);
            Assert.Equal(eState.Move, unit._myState);
        }
        Assert.True(frozen.GetSpineColor() == Color.white);
        Assert.True(frozen.transform.position.x > x);
    }

    [Fact]
    public void KnockBackCarriesTheUnitBackAlongAnArc()
    {
        CharSpearman unit = Walker(0f);
        float x = unit.transform.position.x, highest = 0f;
        unit._ccSkill.AddCC(new CCData { _type = eCCType.KnockBack, _value = 4f });

        Assert.True(Units.RunUntil(() =>
        {
            highest = Mathf.Max(highest, unit.transform.position.y);
            return !unit._knockBack;
        }, 1f));
        Assert.Equal(x - 4f, unit.transform.position.x, 3);
        Assert.True(highest > 0.1f);
        Assert.Equal(eState.Move, unit._myState);
    }

    [Fact]
    public void AirBorneJumpsTheUnitAndLandsIt()
    {
        CharSpearman unit = Walker(0f);
        float x = unit.transform.position.x;
        unit._ccSkill.AddCC(new CCData { _type = eCCType.AirBorne, _time = 0.5f, _value = 2f });
        BattleScene.Run(0.25f);
        Assert.True(unit.transform.position.y > 1.5f);

        Assert.True(Units.RunUntil(() => !unit._knockBack, 0.5f));
        Assert.Equal(0f, unit.transform.position.y);
        Assert.Equal(x, unit.transform.position.x);
        Assert.False(unit._knockBack);
        Assert.Equal(eState.Move, unit._myState);
    }

    [Fact]
    public void MoveLockAndBlackHoleHoldTheUnitButLetItFight()
    {
        CharSpearman locked = Walker(0f), pulled = Walker(20f);
        CharSpearman enemy = Units.Dummy(eTeamType.Enemy, 10f);
        locked._ccSkill.AddCC(new CCData { _type = eCCType.MoveLock, _time = 2f, _value = 1f });
        pulled._ccSkill.AddCC(new CCData { _type = eCCType.BlackHole, _time = 0.5f, _value = 1f, _vec3Value = new Vector3(25f, 0f, 0f) });
        float x = locked.transform.position.x;
        Assert.True(Units.RunUntil(() => pulled._moveLock == 0, 1f));

        Assert.Equal(x, locked.transform.position.x);
        Assert.Equal(25f, pulled.transform.position.x, 3);
        enemy.transform.position = new Vector3(x + 1f, 0f, 0f);
        Assert.True(Units.RunUntil(() => enemy._myStats.hp < 1000, 1.2f));
        Assert.Equal(1, locked._moveLock);
        Assert.Equal(x, locked.transform.position.x);
    }

    [Fact]
    public void PigTurnsTheUnitIntoAPigForItsTime()
    {
        CharSpearman unit = Walker(0f);
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Pig, _time = 0.5f });
        float x = unit.transform.position.x;
        BattleScene.Run(0.3f);

        Assert.NotNull(unit._ccPig);
        Assert.Contains(unit, MNBattle.instance._pigList);
        Assert.Equal(x, unit.transform.position.x);
        BattleScene.Run(0.3f);
        Assert.Null(unit._ccPig);
        Assert.Empty(MNBattle.instance._pigList);
        Assert.True(unit.transform.position.x > x);
    }

    [Fact]
    public void OneProtectTakesTheNextHitThenBreaksAndBreaksAtItsTime()
    {
        CharSpearman shielded = Standing(0f), timed = Standing(20f);
        CharSpearman attacker = Units.Spawn<CharSpearman>(eTeamType.Enemy, 1.5f, Units.Card(eCard.Spearman));
        shielded._ccSkill.AddCC(new CCData { _type = eCCType.OneProtect, _time = 10f, _effName = "Guard" });
        timed._ccSkill.AddCC(new CCData { _type = eCCType.OneProtect, _time = 0.5f, _effName = "Guard" });
        FXHealShield fx = shielded._ccSkill._goFxProtected.GetComponent<FXHealShield>();

        Assert.True(Units.RunUntil(() => shielded._ccSkill._oneProtect == null, 1.5f));
        Assert.Equal(1000, shielded._myStats.hp);
        Assert.True(fx._goDamage.activeSelf);
        Assert.True(Units.RunUntil(() => shielded._myStats.hp < 1000, 1.5f));
        Assert.Null(timed._ccSkill._oneProtect);
    }

    [Fact]
    public void SeductionEndsEarlyWhenTheSenderDiesOrIsAPig()
    {
        CharSpearman sender = Units.Dummy(eTeamType.My, 0f), pigSender = Units.Dummy(eTeamType.My, 10f);
        CharSpearman charmed = Units.Dummy(eTeamType.Enemy, 40f), charmed2 = Units.Dummy(eTeamType.Enemy, 50f);
        EngineHost.RunFrame(BattleScene.FrameTime);
        charmed._ccSkill.AddCC(new CCData { _type = eCCType.Seduction, _time = 10f, _sender = sender });
        charmed2._ccSkill.AddCC(new CCData { _type = eCCType.Seduction, _time = 10f, _sender = pigSender });
        Assert.Equal(eTeamType.My, charmed._teamType);
        Assert.Contains(charmed2, MNBattle.instance._myList);

        sender.BeHit(null, new CCData { _value = 5000f }, 0, "");
        pigSender._ccSkill.AddCC(new CCData { _type = eCCType.Pig, _time = 5f });
        BattleScene.Run(0.1f);
        Assert.Equal(eTeamType.Enemy, charmed._teamType);
        Assert.Equal(eTeamType.Enemy, charmed2._teamType);
        Assert.Contains(charmed2, MNBattle.instance._enemyList);
    }

    [Fact]
    public void RefusedEffectsLeaveTheUnitAlone()
    {
        CharSpearman immune = Standing(0f), guarded = Standing(10f), locked = Walker(20f), dead = Standing(30f);
        immune._ccSkill.AddImmuneType(eCCType.Slow);
        immune._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 1f, _value = 0.5f });
        Assert.Null(immune._ccSkill._slowData);

        guarded._ccSkill._ccProtect = true;
        guarded._protected = true;
        guarded._ccSkill.AddCC(new CCData { _type = eCCType.Stun, _time = 1f });
        guarded._ccSkill.AddCC(new CCData { _type = eCCType.Haste, _time = 1f, _value = 0.5f });
        Assert.False(guarded._stun);
        Assert.Equal(1.5f, guarded._myStatsPer._moveSpeedPer, 4);

        locked._ccSkill.AddCC(new CCData { _type = eCCType.MoveLock, _value = 1f });
        float x = locked.transform.position.x;
        locked._ccSkill.AddCC(new CCData { _type = eCCType.KnockBack, _value = 4f });
        BattleScene.Run(0.5f);
        Assert.Null(locked._ccSkill._knockBackData);
        Assert.Equal(x, locked.transform.position.x);

        dead._ccSkill.AddCC(new CCData { _type = eCCType.Pig, _time = 5f });
        dead.BeHit(null, new CCData { _value = 5000f }, 0, "");
        dead._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 1f, _value = 0.5f });
        Assert.Null(dead._ccSkill._slowData);
        Assert.DoesNotContain(dead, MNBattle.instance._pigList);
    }

    [Fact]
    public void ExitCCClearsEveryEffectGivesTheStatsBackAndTellsTheSenders()
    {
        CardData card = Units.Card(eCard.Succubus);
        card.SkPer1 = 100f;
        CharSuccubus succubus = Units.Spawn<CharSuccubus>(eTeamType.Enemy, 50f, card);
        CharSpearman unit = Standing(0f);
        unit._myStats.attack = 100;
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Seduction, _time = 10f, _value = 0.5f, _value2 = 0.5f, _sender = succubus });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Haste, _time = 10f, _value = 0.5f, _value2 = 0.5f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Intoxication, _time = 10f, _value2 = 0.2f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Slow, _time = 10f, _value = 0.3f, _sender = succubus });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.SlowAttack, _time = 10f, _value = 0.3f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Dot, _time = 10f, _value = 1f });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.Stun, _time = 10f, _stunType = eStunType.Star });
        unit._ccSkill.AddCC(new CCData { _type = eCCType.MoveLock, _value = 1f });
        Assert.False(succubus._coolTimeBar._visible);

        unit._ccSkill.ExitCC();

        Assert.True(succubus._coolTimeBar._visible);
        Assert.Equal(1f, unit._myStatsPer._moveSpeedPer, 4);
        Assert.Equal(1f, unit._myStatsPer._attackSpeed, 4);
        Assert.False(unit._stun);
        Assert.Equal(0, unit._moveLock);
        Assert.Null(unit._ccSkill._slowData);
        Assert.Null(unit._ccSkill._dotData);
        Assert.Null(unit._ccSkill._seductionData);
        Assert.Equal(eTeamType.My, unit._teamType);
        Assert.Contains(unit, MNBattle.instance._myList);
        Assert.DoesNotContain(unit, MNBattle.instance._enemyList);
        Assert.Equal(100, unit._myStats.attack);
        Assert.Equal(1000, unit._beforeHp);
        int hp = unit._myStats.hp;
        BattleScene.Run(1.5f);
        Assert.Equal(hp, unit._myStats.hp);
    }
}
