/*
 * Message list response: base fields, an id, platform versions and the list of message entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PacketDataMessageList : PacketDataBase
{
    public List<PacketDataMessageListItem> result;
    public string id;
    public PacketDataGameVersion version;
}


[Serializable]
public class PacketDataMessageListItem
{
    public int mid;
    public int state;
    public string message_type;
    public string message_form;
    public int sender;
    public int receiver;
    /// <summary>
    /// Dates are kept as strings; no parsing happens in this class.
    /// </summary>
    public string reg_date;
    public string limit_date;
    public int Type;
    public int Idx;
    public int Cnt;
}
