/*
 * Shop listing response whose result groups shop items into eight numbered sections plus a
 * disabled section, alongside three expiry times.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PacketDataShop : PacketDataBase
{
    public string id;
    public PacketDataShopResult result;
}

[Serializable]
public class PacketDataShopResult
{
    /// <summary>
    /// Each section is its own list field, so adding a section means adding a field here.
    /// </summary>
    public List<PacketDataShopItem> section_1;
    public List<PacketDataShopItem> section_2;
    public List<PacketDataShopItem> section_3;
    public List<PacketDataShopItem> section_4;
    public List<PacketDataShopItem> section_5;
    public List<PacketDataShopItem> section_6;
    public List<PacketDataShopItem> section_7;
    public List<PacketDataShopItem> section_8;
    public List<PacketDataShopItem> section_disable;
    public int expire_time_special;
    public int expire_time_hot;
    public int expire_time_daily;
}


[Serializable]
public class PacketDataShopItem
{
    public int Idx;
    public int Section;
    public int PdtType;
    public int ItemType;
    public int ItemIdx;
    public string Name;
    public string SName;
    public int ItemCnt;
    public int MaxCnt;
    public int FixMaxCnt;
    public int PriceType;
    /// <summary>
    /// Price is a float while the other numeric item fields are int.
    /// </summary>
    public float Price;
    public int Sale;
    public int Multiple;
    public string EndDis;
    public int ImgIdx;
    public int Repeat;
    /// <summary>
    /// Start and end dates are plain strings, unparsed here.
    /// </summary>
    public string StartDate;
    public string EndDate;
}
