using System;

[Serializable]
public class PacketCommonGoods
{
    public int use_gold;
    public int add_gold;
    /// <summary>
    /// Balances start at -1, not 0, so a balance the reply left unset stays apart from a real zero.
    /// </summary>
    public double gold = -1;
    public int add_jewel;
    public int use_jewel;
    public double jewel = -1;
    public int energy = -1;
    public int add_energy;
    public int use_energy;
    public int refresh_energy;
    public int energy_process_time;
    public int sw_stone = -1;		//강화석 캐시량
    public int add_sw_stone = 0;    //강화석 획득량
    public int use_sw_stone = 0;    //강화석 소비량
    public int w_stone = -1;        //승격석 캐시량
    public int add_w_stone = 0;     //승격석 획득량
    public int use_w_stone = 0;     //승격석 소비량
                                    // 승격 강화석 2배용 
    public int add_w_stone_double = -1;        //승격석 더블 획득량
    public int use_w_stone_double = -1;        //승격석 더블 소비량
    public int w_stone_double = -1;        //승격석 더블 보유량

}
