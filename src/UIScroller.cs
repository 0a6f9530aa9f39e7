/*
 * A scrolling list of rows made from one template. Init recycles the rows shown before into the
 * unused queue and calls the window's fresh callback for every index; the callback takes a row
 * from the queue or makes one with GetNewObj, and adds it to the item list. Rows left unused are
 * hidden. The position moves with the scroll view, to an index or back to the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScroller : MonoBehaviour
{
    public Queue<ItemIndexObj> _unUsedQueue = new Queue<ItemIndexObj>();
    public List<ItemIndexObj> _itemList = new List<ItemIndexObj>();

    private int mCount;

    public ScrollRect ScrollView
    {
        get { return GetComponent<ScrollRect>(); }
    }

    public void Init(Action<int> fresh, int count)
    {
        foreach (ItemIndexObj item in _itemList)
        {
            _unUsedQueue.Enqueue(item);
        }
        _itemList.Clear();
        mCount = count;
        for (int i = 0; i < count; i++)
        {
            fresh(i);
        }
        foreach (ItemIndexObj item in _itemList)
        {
            item.View.gameObject.SetActive(true);
            item.View.transform.SetSiblingIndex(item.Index);
        }
        foreach (ItemIndexObj item in _unUsedQueue)
        {
            item.View.gameObject.SetActive(false);
        }
        ResetPostion();
    }

    /// <summary>A new row from the template, under root.</summary>
    public UIViewBase GetNewObj(Transform root, GameObject prefab)
    {
        GameObject go = Instantiate(prefab, root);
        go.SetActive(true);
        return go.GetComponent<UIViewBase>();
    }

    public void OnValueChange(Vector2 pos)
    {
        ScrollView.normalizedPosition = pos;
    }

    /// <summary>Scrolls so that the row of the index is at the top.</summary>
    public void TurnIndexItem(int index)
    {
        float pos = mCount <= 1 ? 1f : 1f - Mathf.Clamp01((float)index / (mCount - 1));
        ScrollView.verticalNormalizedPosition = pos;
    }

    public void ResetPostion()
    {
        ScrollView.StopMovement();
        ScrollView.verticalNormalizedPosition = 1f;
    }
}
