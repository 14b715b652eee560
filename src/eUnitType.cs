/// <summary>
/// Three values, Unit, Object and Strongpoint; Unit is the default.
/// </summary>
public enum eUnitType
{
    Unit,
    Object,
    Strongpoint,
}
