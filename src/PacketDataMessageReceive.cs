/*
 * Response for receiving a message: base fields, an id, plus mid, state and added card.
 */
using System;

[Serializable]
public class PacketDataMessageReceive : PacketDataBase
{
    public string id;
    public PacketDataMessageReceiveResult result;
}

[Serializable]
public class PacketDataMessageReceiveResult
{
    public int mid;
    public int state;
    public PacketDataAddCardItem add_card; 	//new_card and duplication_material
}
