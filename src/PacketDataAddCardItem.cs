using System;

/// <summary>
/// Cards added by a claimed message or a purchase.
/// </summary>
[Serializable]
public class PacketDataAddCardItem
{
    public int new_card;                //새로 획득한 카드
    public int duplication_material;    //중복 카드 재료량
}
