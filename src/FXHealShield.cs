using UnityEngine;

/// <summary>
/// A shield effect: the loop plays while the shield holds, the damage part when it breaks.
/// </summary>
public class FXHealShield : MonoBehaviour
{
    public GameObject _goLoop;
    public GameObject _goDamage;
}
