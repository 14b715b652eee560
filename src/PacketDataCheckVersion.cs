/*
 * Version-check response that adds client version details, per-platform game versions and a list
 * of table versions to the base fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PacketDataCheckVersion : PacketDataBase
{
    public PacketDataCheckVersionItem result;
    public string id;
    public int localized;
    public PacketDataGameVersion version;
    public List<PacketDataSpecversion> spec_version; 	//관련 데이터 테이블 버전
}


[Serializable]
public class PacketDataCheckVersionItem
{
    public string device;
    public string version;
    public int force_update; //강제업데이트 유무 0:없음 1:있음
    /// <summary>
    /// Separate from the inherited base state field.
    /// </summary>
    public int state; // 0: 점검없음, 1:점검중
    public string title;
    public string message;
    public string link;
}
