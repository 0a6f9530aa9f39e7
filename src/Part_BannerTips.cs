/*
 * Scrolls timed banner messages across the screen from right to left, one at a time. Init queues a
 * message sorted by its millisecond show time and calls NextShow. NextShow shows the head of the
 * queue only when nothing is scrolling, the lobby main UI exists and that time has passed. Update
 * moves the text left each frame; once the text has left the screen, Update clears mShowing and
 * calls NextShow for the next message. While idle, Update polls the queue head, so a message
 * queued for a later time starts when it is due.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Part_BannerTips : MonoBehaviour
{
    public class BannerItem
    {
        public string Content;
        public long ShowTime;
        public BannerItem(string co, long sh)
        {
            Content = co;
            ShowTime = sh;
        }
    }

    //屏幕左边空白距离
    const int WAIT_WIDTH = 200;
    ViewObj mViewObj;
    bool mShowing;
    private List<BannerItem> mStringList = new List<BannerItem>();//现实内容列表
    //显示时候，每秒移动的速度
    float mSpeed = 190;
    /// <summary>
    /// The queue stays sorted by ascending ShowTime. The new item goes before the first item with a
    /// strictly later time, so items with equal times keep their arrival order. Example: times 100
    /// and 300 plus a new 200 give 100, 200, 300; a second 200 lands after the first 200.
    /// </summary>
    public void Init(string tips, long showTime)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(this.GetComponent<UIViewBase>());
        }
        BannerItem show = new BannerItem(tips, showTime);
        bool isInsert = false;
        for (int i = 0; i < mStringList.Count; i++)
        {
            if (mStringList[i].ShowTime > showTime)
            {
                mStringList.Insert(i, show);
                isInsert = true;
                break;
            }
        }
        if (!isInsert)
        {
            mStringList.Add(new BannerItem(tips, showTime));
        }
        // Root is switched on here, but NextShow switches it off again when no message is due yet.
        mViewObj.Root.SetActive(true);
        NextShow();
    }

    /// <summary>
    /// mShowing is cleared first so NextShow does not return early; with the list now empty,
    /// NextShow hides Root and resets the text position.
    /// </summary>
    public void Clear()
    {
        mShowing = false;
        mStringList.Clear();
        NextShow();
    }

    /// <summary>
    /// ShowTime is compared with AppTimer.CurTimeStampMsSecond, so it must be a millisecond
    /// timestamp. A message leaves the queue as soon as it starts showing.
    /// </summary>
    private void NextShow()
    {
        if (mShowing)
            return;
        if (LobbySceneMainUIMgr.Instance != null && mStringList.Count > 0 && mStringList[0].ShowTime < AppTimer.CurTimeStampMsSecond)
        {
            mShowing = true;
            mViewObj.Root.SetActive(true);
            BannerItem show = mStringList[0];
            mStringList.RemoveAt(0);
            mViewObj.TextContent.text = show.Content;
            mViewObj.TextTipsTrans.anchoredPosition = Vector2.zero;
        }
        else
        {
            mViewObj.Root.SetActive(false);
            mViewObj.TextTipsTrans.anchoredPosition = Vector2.zero;
        }
    }

    void Update()
    {
        if (mShowing)
        {
            Vector3 textRect = mViewObj.TextContent.transform.localPosition;
            float frame = 0;
            // Time.deltaTime is scaled by Time.timeScale, so multiplying by 1/timeScale gives
            // real-time movement of mSpeed units per second; at timeScale 2 the doubled delta is
            // halved back. When timeScale is 0 the factor stays 0 and the text holds still.
            if (Time.timeScale > 0)
                frame = 1f / Time.timeScale;
            this.mViewObj.TextContent.transform.localPosition = new Vector3(textRect.x - mSpeed * Time.deltaTime * frame, textRect.y, textRect.z);
            // TextTipsTrans is the RectTransform of TextContent, so this reads the position just
            // moved. Scrolling ends once the text has passed the screen width, the WAIT_WIDTH gap
            // and its own width; with a screen 1080 wide and text 500 wide, that is below -1780.
            if (this.mViewObj.TextTipsTrans.anchoredPosition.x < -(Screen.width + WAIT_WIDTH + this.mViewObj.TextTipsTrans.sizeDelta.x))
            {
                mShowing = false;
                NextShow();
            }
        }
        else
        {
            // This is the same condition NextShow uses, polled every frame so a future-dated
            // message starts once its time passes.
            if (LobbySceneMainUIMgr.Instance != null && mStringList.Count > 0 && mStringList[0].ShowTime < AppTimer.CurTimeStampMsSecond)
            {
                NextShow();
            }
        }
    }

    public class ViewObj
    {
        public RectTransform TextTipsTrans;
        public Text TextContent;
        public GameObject Root;

        public ViewObj(UIViewBase view)
        {
            if (TextContent != null)
                return;
            TextContent = view.GetCommon<Text>("TextContent");
            TextTipsTrans = TextContent.GetComponent<RectTransform>();
            Root = view.GetCommon<GameObject>("Root");
        }
    }
}
