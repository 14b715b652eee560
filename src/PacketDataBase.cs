/*
 * Response fields shared by derived packets: success, error code, goods snapshot, state and
 * expiry.
 */
using System;

[Serializable]
public class PacketDataBase
{
    public bool success;
    public int error_code;
    public PacketCommonGoods common_goods;
    public int state;
    public int expire_time;
    public int msg_count; 			//미확인 메세지수
    public byte cl_badge; 			//메세지배지아이콘상태확인
}
