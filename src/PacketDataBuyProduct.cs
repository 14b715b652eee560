/*
 * Purchase response extending the base packet with an id, MaxCnt and added card.
 */
using System;

[Serializable]
public class PacketDataBuyProduct : PacketDataBase
{
    public string id;
    public PacketDataBuyProductResult result;
}


[Serializable]
public class PacketDataBuyProductResult
{
    public int MaxCnt;
    public PacketDataAddCardItem add_card;
}
