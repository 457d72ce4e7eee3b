/*
 * Keeps recycled components of type T for reuse: Get hands one back (or instantiates the prefab
 * when none is kept), Recycle calls OnRecycle, deactivates the object and keeps it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectPool<T> where T : Component, Iretrievable
{
    private static List<T> mPool = new List<T>();

    public static T Get(T prefab)
    {
        while (mPool.Count > 0)
        {
            T item = mPool[mPool.Count - 1];
            mPool.RemoveAt(mPool.Count - 1);
            // Kept objects destroyed meanwhile (e.g. by a scene load) are dropped.
            if (item != null)
            {
                return item;
            }
        }
        return Object.Instantiate<T>(prefab);
    }

    public static void Recycle(T item)
    {
        item.OnRecycle();
        item.gameObject.SetActive(false);
        if (!mPool.Contains(item))
        {
            mPool.Add(item);
        }
    }
}
