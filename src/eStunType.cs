/// <summary>
/// Three stun values, Lightning, Star and Freezing, numbered from zero.
/// </summary>
public enum eStunType
{
    Lightning,
    Star,
    Freezing,
}
