using UnityEngine;

/// <summary>
/// Lets an effect give itself back to the pool under the name it was popped by.
/// </summary>
public class PushObject : MonoBehaviour
{
    public void PushObj()
    {
        MNObjectPool.Instance.PushToPool(gameObject.name, gameObject);
    }
}
