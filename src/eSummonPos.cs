/// <summary>
/// Three values, Ground, Flying and All, numbered from zero.
/// </summary>
public enum eSummonPos
{
    Ground,
    Flying,
    All,
}
