/*
 * Keeps the one shared instance, set in Awake, and maps a crowd-control ColorType to a skeleton
 * tint. Each channel is written as a 0–255 value divided by 255.
 */
using UnityEngine;

/// <summary>
/// The tints that crowd control lays over a unit's skeleton.
/// </summary>
public class MNColor : MonoBehaviour
{
    public static MNColor instance;

    private void Awake()
    {
        instance = this;
    }

    public Color GetColor(ColorType type)
    {
        switch (type)
        {
            case ColorType.Slow:
                return new Color(120f / 255f, 160f / 255f, 255f / 255f, 1f);
            case ColorType.Intoxication:
                return new Color(140f / 255f, 255f / 255f, 100f / 255f, 1f);
            // Any type without its own case gets this tint, Haste included, which
            // CharCharacter.DOHasteColor asks for.
            default:
                return new Color(255f / 255f, 170f / 255f, 90f / 255f, 1f);
        }
    }
}
