/*
 * A scrolling text view that grows as text is added, such as a battle log. The text goes into the
 * text items below RootTextItem; when the last one holds as much as a text can show, a new item is
 * made from the first. Clearing empties the first item and drops the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScroller : MonoBehaviour
{
    /// <summary>The characters one text item holds at most.</summary>
    public int MaxTextLength = 8000;

    private Transform mRootTextItem;

    public Transform RootTextItem
    {
        get
        {
            if (mRootTextItem == null)
            {
                mRootTextItem = GetComponent<UIViewBase>().GetCommon<Transform>("RootTextItem");
            }
            return mRootTextItem;
        }
    }

    public void AddTextCheckCanNewText(string str, bool needClear)
    {
        Transform root = RootTextItem;
        if (needClear)
        {
            for (int i = root.childCount - 1; i > 0; i--)
            {
                root.GetChild(i).gameObject.SetActive(false);
                Destroy(root.GetChild(i).gameObject);
            }
            root.GetChild(0).GetComponent<Text>().text = string.Empty;
        }
        Text last = null;
        for (int i = root.childCount - 1; i >= 0 && last == null; i--)
        {
            if (root.GetChild(i).gameObject.activeSelf)
            {
                last = root.GetChild(i).GetComponent<Text>();
            }
        }
        if (last.text.Length > 0 && last.text.Length + str.Length > MaxTextLength)
        {
            GameObject item = Instantiate(root.GetChild(0).gameObject, root);
            last = item.GetComponent<Text>();
            last.text = string.Empty;
        }
        last.text += str;
    }

    /// <summary>Adds the text as a new line; needClear empties the view first.</summary>
    public void AddNewTextLine(string str, bool needClear = false)
    {
        Transform root = RootTextItem;
        bool isEmpty = needClear || (root.childCount == 1 && root.GetChild(0).GetComponent<Text>().text.Length == 0);
        AddTextCheckCanNewText(isEmpty ? str : "\n" + str, needClear);
    }

    public ScrollRect MyScrollView
    {
        get { return GetComponent<ScrollRect>(); }
    }

    public void MoveBottom()
    {
        GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
    }
}
