/*
 * The root component of a view (a window, panel or item template). GetCommon finds a named element
 * below it, nearest first, inactive ones included, and returns the asked part of it: the
 * GameObject, its Transform, or one of its components; a texture the view holds comes by its name.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIViewBase : MonoBehaviour
{
    private readonly Dictionary<string, GameObject> mCommons = new Dictionary<string, GameObject>();

    public T GetCommon<T>(string name) where T : class
    {
        // A texture is an asset the view holds, not an element: it comes by its name.
        if (typeof(T) == typeof(Texture))
        {
            return SharedAsset.Instance.LoadObjNoRelease<Texture>(name) as T;
        }
        GameObject go = FindCommon(name);
        if (go == null)
        {
            TDebug.LogErrorFormat("{0}: no element {1}", gameObject.name, name);
            return null;
        }
        if (typeof(T) == typeof(GameObject))
        {
            return go as T;
        }
        if (typeof(T) == typeof(Transform))
        {
            return go.transform as T;
        }
        return go.GetComponent(typeof(T)) as T;
    }

    private GameObject FindCommon(string name)
    {
        GameObject go;
        if (mCommons.TryGetValue(name, out go) && go != null)
        {
            return go;
        }
        Queue<Transform> open = new Queue<Transform>();
        open.Enqueue(transform);
        while (open.Count > 0)
        {
            Transform t = open.Dequeue();
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.name == name)
                {
                    mCommons[name] = child.gameObject;
                    return child.gameObject;
                }
                open.Enqueue(child);
            }
        }
        return null;
    }
}
