using System;

/// <summary>
/// One card as the server's tables give it. A unit keeps the row it was made from and works on a
/// copy (_myStats), so merge bonuses never reach the row.
/// </summary>
[Serializable]
public class CardData
{
    public eCard eCard;
    public eUnitType type;
    public eSummonPos summonPos;
    public eSummonPos targetPos;
    public int star;                // 머지 등급
    public int hp;
    public int attack;
    public float attackSpeed;       // 공격 간격(초)
    public float attackRange;       // x축 사거리
    public int attackMaxCount;      // 한 번에 때리는 최대 수
    public float moveSpeed;
    public float critical;          // 치명타 확률(%)
    public int criticalDamage;      // 치명타 배율(%)
    public int UserAbilLv1;
    public int UserAbilLv2;
    public float LvAy1V;
    public float LvAy2V;
    public float Mg2AyV;
    public float Mg3AyV;
    public float SkPer1;
    public float SkPer2;
    public float IptTime;
    public float IptZone;
    public int TgtCnt;

    public CardData Clone()
    {
        return (CardData)MemberwiseClone();
    }
}
