/// <summary>
/// Names three values, Slow, Intoxication and Haste, numbered from zero.
/// </summary>
public enum ColorType
{
    Slow,
    Intoxication,
    Haste,
}
