using UnityEngine;

/// <summary>
/// Unity's part of a battle scene: the manager objects, units made from their prefabs, and frames.
/// </summary>
public static class BattleScene
{
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Starts from an empty scene holding only the battle's manager objects.
    /// </summary>
    public static void Create()
    {
        EngineHost.Reset();
        new GameObject("MNBattle").AddComponent<MNBattle>();
        new GameObject("MNObjectPool").AddComponent<MNObjectPool>();
        new GameObject("MGSound").AddComponent<MGSound>();
        new GameObject("MNColor").AddComponent<MNColor>();
    }

    /// <summary>
    /// Places a unit from the prefab of its class; it starts (Init) on the next frame.
    /// </summary>
    public static CharCharacter Spawn(string prefabName, eTeamType team, float x, CardData card)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>(prefabName));
        go.transform.position = new Vector3(x, 0f, 0f);
        CharCharacter unit = go.GetComponent<CharCharacter>();
        unit._teamType = team;
        unit._cardData = card;
        return unit;
    }

    public static void Run(float seconds)
    {
        for (float t = 0f; t < seconds - FrameTime / 2f; t += FrameTime)
            EngineHost.RunFrame(FrameTime);
    }
}
