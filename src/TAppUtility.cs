/*
 * Makes list rows from a template: AddViewInstantiate grows the list to the count with copies of
 * the template under root, binds each new row, and shows the first count rows. The rows past the
 * count are hidden, or destroyed with isClean; adjust lays the root out again to fit the rows. The
 * list returned holds the count rows shown, as the callers read it (row i for entry i).
 * AddMonoInstantiate does the same for rows bound by a behaviour on the row itself;
 * AddItemIndexInstantiate does it for rows that know their index (ItemIndexObj).
 */
using System.Collections.Generic;
using UnityEngine;

public class TAppUtility
{
    private static TAppUtility mInstance;

    public static TAppUtility Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TAppUtility();
            }
            return mInstance;
        }
    }

    public List<T> AddViewInstantiate<T>(List<T> list, GameObject prefab, Transform root, int count, bool adjust = false, bool isClean = false) where T : SmallViewObj, new()
    {
        if (list == null)
        {
            list = new List<T>();
        }
        while (list.Count < count)
        {
            GameObject go = Object.Instantiate(prefab, root);
            go.SetActive(true);
            UIViewBase view = go.GetComponent<UIViewBase>();
            T item = new T();
            item.Init(view);
            item.View = view;
            list.Add(item);
        }
        for (int i = 0; i < count; i++)
        {
            list[i].View.gameObject.SetActive(true);
        }
        if (isClean)
        {
            for (int i = list.Count - 1; i >= count; i--)
            {
                Object.Destroy(list[i].View.gameObject);
                list.RemoveAt(i);
            }
        }
        for (int i = count; i < list.Count; i++)
        {
            list[i].View.gameObject.SetActive(false);
        }
        if (adjust)
        {
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(root as RectTransform);
        }
        return list.Count > count ? list.GetRange(0, count) : list;
    }

    public List<T> AddItemIndexInstantiate<T>(List<T> list, GameObject prefab, Transform root, int count, bool adjust = false) where T : ItemIndexObj, new()
    {
        list = AddViewInstantiate<T>(list, prefab, root, count, adjust);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Index = i;
        }
        return list;
    }

    public List<T> AddMonoInstantiate<T>(List<T> list, GameObject prefab, Transform root, int count, bool adjust = false) where T : MonoBehaviour
    {
        if (list == null)
        {
            list = new List<T>();
        }
        while (list.Count < count)
        {
            GameObject go = Object.Instantiate(prefab, root);
            list.Add(go.CheckAddComponent<T>());
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].gameObject.SetActive(i < count);
        }
        if (adjust)
        {
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(root as RectTransform);
        }
        return list;
    }

    /// <summary>The row at index, or null when there is none.</summary>
    public T GetIndexItemByIndex<T>(List<T> list, int index) where T : class
    {
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>The row kept under index, or null when there is none.</summary>
    public T GetIndexItemByIndex<T>(Dictionary<int, T> dic, int index) where T : class
    {
        T item;
        return dic.TryGetValue(index, out item) ? item : null;
    }
}
