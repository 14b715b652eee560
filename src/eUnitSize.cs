/// <summary>
/// Three size values, Small, Middle and Large, numbered from zero.
/// </summary>
public enum eUnitSize
{
    Small,
    Middle,
    Large,
}
