using UnityEngine;

public class MGSound : MonoBehaviour
{
    public static MGSound instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// There is no audio device here, so the clip is logged instead of played.
    /// </summary>
    public void playEff(string name, float volume = 1f, bool loop = false, float x = -1f)
    {
        Debug.Log("[sound] " + name);
    }
}
