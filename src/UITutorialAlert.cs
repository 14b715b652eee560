/*
 * Exposes one public UI Text field, which can be set in the Inspector or by other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialAlert : MonoBehaviour
{
    public Text TxtDescription;
}
