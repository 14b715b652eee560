/// <summary>
/// None is zero and the default; TornadoMoveLock is one.
/// </summary>
public enum eCCEffectType
{
    None,
    TornadoMoveLock,
}
