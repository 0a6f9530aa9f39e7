/*
 * Lists the server announcements held in ServerNoticeInfo.NoticeList, with one title button per
 * announcement. A title button shows that announcement's text, author and date in the content
 * panel. Init builds the list and shows the first entry straight away. When the list is empty,
 * Init hides both panels and shows the empty message instead. The OK button just closes the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using NetPacket;
using UnityEngine.Events;

public class Window_ServerNotice : WindowBase
{
    private ViewObj mViewObj;

    public class ViewObj
    {
        public Text TextTitle;
        public GameObject Part_ServerNoticeItem;
        public Text TextContent;

        public Transform RootItem;
        public TextButton TBtnOk;

        public GameObject LeftPanel;
        public GameObject Panel_Content;
        public GameObject TextNull;

        public Text TextAuthor;
        public Text TextTime;

        public ScrollRect ScrollView;
        public ViewObj(UIViewBase view)
        {
            if (TextTitle != null) return;
            TextTitle = view.GetCommon<Text>("TextTitle");
            Part_ServerNoticeItem = view.GetCommon<GameObject>("Part_ServerNoticeItem");
            TextContent = view.GetCommon<Text>("TextContent");            
            RootItem = view.GetCommon<Transform>("RootItem");
            TBtnOk = view.GetCommon<TextButton>("TBtnOk");

            LeftPanel = view.GetCommon<GameObject>("LeftPanel");
            Panel_Content = view.GetCommon<GameObject>("Panel_Content");
            TextNull = view.GetCommon<GameObject>("TextNull");

            TextAuthor = view.GetCommon<Text>("TextAuthor");
            TextTime = view.GetCommon<Text>("TextTime");
            ScrollView = view.GetCommon<ScrollRect>("ScrollView");
        }
    }

    public class NoticeItemObj : SmallViewObj
    {
        public TextButton BtnTitle;
        public NoticeItemObj() { }
        public override void Init(UIViewBase view)
        {
            base.Init(view);
            if (BtnTitle == null)
            {
                BtnTitle = view.GetCommon<TextButton>("BtnTitle");
            }         
        }    
    }
    /// <summary>
    /// The title buttons, kept in the same order as NoticeList. Item i always shows announcement i.
    /// </summary>
    private List<NoticeItemObj> mEventItemList = new List<NoticeItemObj>();

    public Window_ServerNotice() { }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        this.OpenWin();
        Init();
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    private void Init()
    {
        // One title item is made for each announcement in NoticeList.
        mEventItemList = TAppUtility.Instance.AddViewInstantiate<NoticeItemObj>(mEventItemList, mViewObj.Part_ServerNoticeItem,
            mViewObj.RootItem, ServerNoticeInfo.NoticeList.Count, true);


        for (Int32 i = 0; i < ServerNoticeInfo.NoticeList.Count; ++i)
        {
            var tempIndex = i;
            mEventItemList[i].BtnTitle.TextBtn.text = ServerNoticeInfo.NoticeList[i].Title;
            UIExtend.SetOnAduioClick(mEventItemList[i].BtnTitle, ()=> BtnEvt_ItemDetail(tempIndex) );

            // The first entry is shown while the list is still being filled in. This is safe
            // because all the items already exist, so the highlight loop in BtnEvt_ItemDetail can
            // reach every one of them.
            if(i == 0)
            {
                BtnEvt_ItemDetail(0);
            }
        }

        if (ServerNoticeInfo.NoticeList.Count <= 0)
        {
            mViewObj.TextNull.SetActive(true);
            mViewObj.LeftPanel.SetActive(false);
            mViewObj.Panel_Content.SetActive(false);
        }
        else
        {
            mViewObj.TextNull.SetActive(false);
            mViewObj.LeftPanel.SetActive(true);
            mViewObj.Panel_Content.SetActive(true);
        }

        UIExtend.SetOnAduioClick(mViewObj.TBtnOk, () => BtnEvt_Ok() );
        
    }

    public void BtnEvt_ItemDetail(Int32 tempIndex)
    {
        // An index past the end of the list is ignored, so the panel keeps showing what it had.
        if (tempIndex >= ServerNoticeInfo.NoticeList.Count)
            return;

        mViewObj.TextContent.text = ServerNoticeInfo.NoticeList[tempIndex].Context;
        mViewObj.TextAuthor.text = ServerNoticeInfo.NoticeList[tempIndex].Author;

        string str = ServerNoticeInfo.NoticeList[tempIndex].Time;
        // When Time is null, the date label keeps the text from the previously shown announcement.
        if (str != null)
        {
            // Spaces are removed first and the text is split on dots, with the first three parts
            // read as year, month and day. For example, "07" parses to 7, so leading zeros
            // disappear.
            str = str.Replace(" ", string.Empty);
            try
            {
                var fragment = str.Split('.');
                mViewObj.TextTime.text = string.Format("{0}年{1}月{2}日", Int32.Parse(fragment[0]), Int32.Parse(fragment[1]), Int32.Parse(fragment[2]));
            }
            catch
            {
                // If there are fewer than three parts, or a part is not a number, the raw Time
                // text is shown instead.
                mViewObj.TextTime.text = ServerNoticeInfo.NoticeList[tempIndex].Time;
            }
        } 

        //设置滚动
        RectTransform contentT = mViewObj.TextContent.GetComponent<RectTransform>();
        // The text box gets a fixed width of 440 and a height equal to the text's preferred height
        // plus 100, so the scroll view can scroll to the end.
        contentT.sizeDelta = new Vector2(440, mViewObj.TextContent.preferredHeight + 100);
        // Any scrolling still in motion is stopped and the y position is reset to 0. This keeps a
        // newly chosen announcement from carrying over the previous one's scroll position or
        // momentum.
        mViewObj.ScrollView.StopMovement();
        contentT.anchoredPosition = new Vector2(-220, 0);

        // Only the selected title is tinted. Every other title is set back to white.
        for (Int32 i = 0; i < mEventItemList.Count; ++i)
        {
            if (tempIndex == i)
            {
                mEventItemList[i].BtnTitle.targetGraphic.color = new Color(255, 255, 0);
            }
            else
            {
                mEventItemList[i].BtnTitle.targetGraphic.color = Color.white;
            }
        }
    }
    private void BtnEvt_Ok()
    {
        CloseWindow();
    }
}
