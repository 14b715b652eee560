using UnityEngine;

/// <summary>
/// Sizes an effect's particles to the unit it plays on.
/// </summary>
public class ParticleScaleEdit : MonoBehaviour
{
    public float _scale = 1f;

    public void Init(float scale)
    {
        _scale = scale;
    }
}
