using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps despawned instances per prefab and hands them out again before instantiating new ones.
/// </summary>
public static class SimplePool
{
    static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        GameObject obj = null;
        Stack<GameObject> pool;
        if (pools.TryGetValue(prefab, out pool))
            while (!obj && pool.Count > 0)
                obj = pool.Pop();

        if (obj)
        {
            // Placed before it is activated, so its OnEnable sees the new spot.
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
        }
        else
        {
            obj = Object.Instantiate(prefab, pos, rot);
            prefabOf[obj] = prefab;
        }
        return obj;
    }

    public static T Spawn<T>(T prefab, Vector3 pos, Quaternion rot) where T : Component
    {
        return Spawn(prefab.gameObject, pos, rot).GetComponent<T>();
    }

    /// <summary>
    /// Deactivates the instance and keeps it for its prefab; one that no pool made is destroyed.
    /// </summary>
    public static void Despawn(Component target)
    {
        var obj = target.gameObject;
        GameObject prefab;
        if (!prefabOf.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        obj.SetActive(false);
        if (!pools.ContainsKey(prefab))
            pools[prefab] = new Stack<GameObject>();
        pools[prefab].Push(obj);
    }
}
