/// <summary>
/// A unit's state; each name is also the Spine clip played for it. The aiming states are numbered
/// as the sniper's comments give them.
/// </summary>
public enum eState
{
    Idle = 0,
    Move = 1,
    MoveStart = 2,
    Run = 3,
    MoveEnd = 4,
    Delay = 5,
    DelayAfter = 6,
    Attack = 7,
    Skill01 = 8,
    Skill02 = 9,
    Stun = 10,
    Death = 11,
    Attack_start = 30,
    Attack2_start = 31,
    Attack_loop = 32,
    Attack2_loop = 33,
    Attack_end = 34,
    Attack2_end = 35,
}
