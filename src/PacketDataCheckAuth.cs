using System;

[Serializable]
public class PacketDataCheckAuth : PacketDataBase
{
    public PacketDataCheckAuthItem result;
}

[Serializable]
public class PacketDataCheckAuthItem
{
    /// <summary>
    /// exist, staff and today_first_login are strings rather than bools, so compare their text as
    /// sent.
    /// </summary>
    public string exist;
    public string staff;
    public int ca_uid; 		//모험가 번호 최초 로그인시 0, 모험가 생성 후 번호 발견
    public string auth_key; 	//로그인 인증 키(Password로 사용)
    public string token_key;	//인가된 로그인 시 받는 키(Token으로 사용)
    public string verify_id; 	
    public int tutorial_step; 	//가이드 퀘스트 , 튜토리얼이 카드 가챠까지 끝나면 0
    public string today_first_login;
    public string country;
}
