using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses effect objects by prefab name; a name with nothing pushed back makes a new object from
/// the prefab of that name in Resources.
/// </summary>
public class MNObjectPool : MonoBehaviour
{
    public static MNObjectPool Instance;

    private readonly Dictionary<string, Stack<GameObject>> _pool = new Dictionary<string, Stack<GameObject>>();

    private void Awake()
    {
        Instance = this;
    }

    public GameObject PopFromPool(string name)
    {
        GameObject go = null;
        if (_pool.TryGetValue(name, out Stack<GameObject> stack))
        {
            while (go == null && stack.Count > 0)
                go = stack.Pop();
        }

        if (go == null)
        {
            go = Instantiate(Resources.Load<GameObject>(name));
            go.name = name;
        }

        go.transform.SetParent(null);
        go.SetActive(true);
        return go;
    }

    public void PushToPool(string name, GameObject go)
    {
        if (!_pool.TryGetValue(name, out Stack<GameObject> stack))
        {
            stack = new Stack<GameObject>();
            _pool[name] = stack;
        }

        go.SetActive(false);
        go.transform.SetParent(transform);
        stack.Push(go);
    }
}
