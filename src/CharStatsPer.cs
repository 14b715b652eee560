/// <summary>
/// Multipliers that crowd control moves up and down; 1 when nothing acts on them.
/// </summary>
public class CharStatsPer
{
    public float _defencePer = 1f;
    public float _moveSpeedPer = 1f;
    public float _attackSpeed = 1f;
}
