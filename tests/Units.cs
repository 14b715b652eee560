using System;
using UnityEngine;

/// <summary>
/// Test scenes: units from their prefabs with plain card data, and frames until something happens.
/// </summary>
public static class Units
{
    public static CardData Card(eCard card, int star = 1)
    {
        return new CardData { eCard = card, star = star, hp = 1000, attack = 100, attackSpeed = 1f, attackRange = 2f, attackMaxCount = 1, moveSpeed = 2f, criticalDamage = 150 };
    }

    /// <summary>
    /// A spearman that stands still and does no damage, to be hit.
    /// </summary>
    public static CharSpearman Dummy(eTeamType team, float x, int hp = 1000)
    {
        CardData card = Card(eCard.Spearman);
        card.hp = hp;
        card.attack = 0;
        card.moveSpeed = 0f;
        return Spawn<CharSpearman>(team, x, card);
    }

    public static T Spawn<T>(eTeamType team, float x, CardData card) where T : CharCharacter
    {
        return (T)BattleScene.Spawn(typeof(T).Name, team, x, card);
    }

    public static GameObject Child(Component unit, string name)
    {
        for (int i = 0; i < unit.transform.childCount; ++i)
        {
            if (unit.transform.GetChild(i).name == name)
                return unit.transform.GetChild(i).gameObject;
        }
        return null;
    }

    /// <summary>
    /// Runs frames until the condition holds; false if it never did within the seconds given.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds; t += BattleScene.FrameTime)
        {
            if (condition())
                return true;
            EngineHost.RunFrame(BattleScene.FrameTime);
        }
        return condition();
    }
}
