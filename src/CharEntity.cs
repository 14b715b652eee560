using UnityEngine;

/// <summary>
/// Anything that damage is measured against.
/// </summary>
public class CharEntity : MonoBehaviour
{
    public CharStatsPer _myStatsPer = new CharStatsPer();
}
