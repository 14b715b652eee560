using System;

[Serializable]
public class PacketDataNotice : PacketDataBase
{
    public PacketDataNoticeItem result;
    public string id;
    public PacketDataGameVersion version;
}


[Serializable]
public class PacketDataNoticeItem
{
    public string version;
    public string language;
    public string text;
    /// <summary>
    /// state is a string, so test it against "0", not the number 0.
    /// </summary>
    public string state; //게시글 상태 : 0-게시 ,  2-숨김     3-임시저장
    public string posted_date;
    public string start_date; //게시일 기간
    public string end_date;
    public string img_url; //배너 용 이미지
    public string link_url;
    public string rdate; //수정시간
}
