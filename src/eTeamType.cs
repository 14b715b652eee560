/// <summary>
/// None is zero and the default; My and Enemy follow.
/// </summary>
public enum eTeamType
{
    None,
    My,
    Enemy,
}
