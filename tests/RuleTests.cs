using UnityEngine;
using Xunit;

/// <summary>
/// The rules the units' jobs rest on.
/// </summary>
public class RuleTests
{
    public RuleTests()
    {
        BattleScene.Create();
    }

    [Fact]
    public void AKillStepsTheTaurensIndexBackSoTheNextUnitIsNotSkipped()
    {
        CardData card = Units.Card(eCard.TaurenSlayer);
        card.SkPer1 = 6f;
        card.attackMaxCount = 2;
        CharTaurenSlayer tauren = Units.Spawn<CharTaurenSlayer>(eTeamType.My, 0f, card);
        CharSpearman first = Units.Dummy(eTeamType.Enemy, 12f, 90);
        CharSpearman second = Units.Dummy(eTeamType.Enemy, 12.5f, 90);
        CharSpearman third = Units.Dummy(eTeamType.Enemy, 13f, 90);

        Assert.True(Units.RunUntil(() => tauren._myState == eState.DelayAfter, 4f));

        Assert.True(first._isDeath);
        Assert.True(second._isDeath);
        Assert.False(third._isDeath);
        Assert.Equal(new[] { third }, MNBattle.instance._enemyList);
    }

    [Fact]
    public void AFlyingTargetIsSkippedUnlessTargetPosAllowsIt()
    {
        CharSpearman spearman = Units.Spawn<CharSpearman>(eTeamType.My, 0f, Units.Card(eCard.Spearman));
        CharSpearman bird = Units.Dummy(eTeamType.Enemy, 1f);
        bird._cardData.summonPos = eSummonPos.Flying;
        BattleScene.Run(1.5f);

        Assert.Equal(1000, bird._myStats.hp);
        Assert.Equal(eState.Move, spearman._myState);
        Assert.True(spearman.transform.position.x > 2f);

        spearman._myStats.targetPos = eSummonPos.Flying;
        bird.transform.position = spearman.transform.position + new Vector3(1f, 0f, 0f);
        Assert.True(Units.RunUntil(() => bird._myStats.hp < 1000, 1f));
    }
}
