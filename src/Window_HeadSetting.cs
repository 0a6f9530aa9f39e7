/*
 * Lets the player pick a head icon from the ones they own, eight per page, and asks the server to
 * apply it. Init binds the buttons, registers the SetIcon reply handler and jumps to the page
 * holding the current head. Every page turn and every reply goes through FreshHead, which shows
 * the current head, clears any pending choice and rebuilds the rows for that page. Clicking a row
 * stores the choice, enlarges the row and shows a preview with the change button, and the change
 * button sends the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public class Window_HeadSetting : WindowBase
{
    ViewObj mViewObj;
    private int mCurChooseHead;

    private List<HeadItemObj> mHeadItemList = new List<HeadItemObj>();

    /// <summary>
    /// Rows per page. The page-count, page-index and row-offset math all use it.
    /// </summary>
    private int mItemmNumOnePage = 8;

    private List<int> mOwnIcon = new List<int>();

    private int curPage = 1;
    private int maxPage = 1;

    public Window_HeadSetting()
    { }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init();
    }

    private void Init()
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnChange, BtnEvt_SwitchHeadIcon);
        mViewObj.BtnChange.gameObject.SetActive(false);

        UIExtend.SetOnAduioClick(mViewObj.BtnPre, () =>
        {
            BtnEvt_TurnPage(-1);
        });
        UIExtend.SetOnAduioClick(mViewObj.BtnNext, () =>
        {
            BtnEvt_TurnPage(1);
        });

        RegisterNetCodeHandler(NetCode_S.SetIcon, S2C_SetIcon);

        GamePlayer playerData = PlayerPrefsBridge.Instance.PlayerData;
        // Starts at 0 so that the relative turn below lands on the page GetCurHeadPageIndex
        // returns, after clamping to 1..maxPage.
        curPage = 0;
        mOwnIcon = playerData.IconList;
        // Ceiling division with a floor of 1: 17 icons give (17+7)/8 = 3 pages, and no icons give
        // 1.
        maxPage = Mathf.Max(1, (mOwnIcon.Count + mItemmNumOnePage - 1) / mItemmNumOnePage);
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);
        mViewObj.BtnPre.enabled = false;
        mViewObj.BtnNext.enabled = curPage < maxPage;
        int curPageIndex = GetCurHeadPageIndex(playerData.HeadIconIdx, playerData.IconList);
        BtnEvt_TurnPage(curPageIndex);
    }

    /// <summary>
    /// 获取当前头像所在页码
    /// </summary>
    /// <param name="curHead"></param>
    /// <param name="iconList"></param>
    /// <returns></returns>
    private int GetCurHeadPageIndex(int curHead, List<int> iconList)
    {
        for (int i = 0; i < iconList.Count; i++)
        {
            if (iconList[i] == curHead)
            {
                // Converts a 0-based position to a 1-based page: i = 7 gives 15/8 = 1, and i = 8
                // gives 16/8 = 2. A head not found in the list falls back to page 1.
                return Mathf.Max(1, (i + mItemmNumOnePage) / mItemmNumOnePage);
            }
        }
        return 1;
    }

    /// <summary>
    /// 刷新头像
    /// </summary>
    private void FreshHead(int page = 1)
    {
        GamePlayer playerData = PlayerPrefsBridge.Instance.PlayerData;
        int curHead = (int)playerData.HeadIconIdx;
        HeadIcon headIcon = HeadIcon.HeadIconFetcher.GetHeadIconByCopy(curHead);
        // Without data for the current head, the list is not rebuilt.
        if (headIcon == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("头像数据异常，请重新登录", Color.black);
            return;
        }
        //切换图片
        mViewObj.TextCurHead.text = headIcon.Name;
        UIExtend.CheckAddComponent<Part_NpcTex>(mViewObj.CurHead.gameObject).Init(this, curHead, playerData.Sex, playerData.MySect, DressEffType.Head);
        mViewObj.TextCurHead.gameObject.SetActive(true);
        mViewObj.CurHead.gameObject.SetActive(true);
        // The pending choice is cleared and the preview and change button are hidden, so nothing
        // stays selected after a page turn or a server reply.
        mCurChooseHead = 0;
        mViewObj.BtnChange.gameObject.SetActive(false);
        mViewObj.TextChosedHead.gameObject.SetActive(false);
        mViewObj.ChosedHead.gameObject.SetActive(false);

        //生成列表
        InitHeadIcon(page);
    }

    private void InitHeadIcon(int page)
    {
        GameObject prefabObj = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        SpritePrefab Prefab = prefabObj.GetComponent<SpritePrefab>();
        GamePlayer playerData = PlayerPrefsBridge.Instance.PlayerData;
        // Number of rows on this page. With 17 icons, page 3 gives min(8, 17 - 16) = 1.
        int itemNum = Mathf.Min(mItemmNumOnePage, mOwnIcon.Count - (page - 1) * mItemmNumOnePage);

        mHeadItemList = TAppUtility.Instance.AddViewInstantiate<HeadItemObj>(mHeadItemList, mViewObj.Part_ItemHeadIcon, mViewObj.RootHeadItem, itemNum);
        HeadIcon headicon = null;
        HeadItemObj itemObj = null;
        for (int i = 0; i < itemNum; i++)
        {
            headicon = HeadIcon.HeadIconFetcher.GetHeadIconByCopy(mOwnIcon[(page - 1) * mItemmNumOnePage + i]);
            itemObj = mHeadItemList[i];
            itemObj.IconHead.sprite = Prefab.GetSprite(HeadIcon.GetHeadIcon(headicon.Idx, playerData.Sex, false));
            // The equipped head's button is disabled and its mark is shown, so it cannot be chosen
            // again.
            itemObj.BtnHeadIcon.enabled = (Eint)headicon.Idx != playerData.HeadIconIdx;
            itemObj.BtnHeadIcon.image.color = Color.white;
            itemObj.BtnHeadIcon.image.sprite = Prefab.GetSprite(playerData.IsVip() == true ? "Bg_txdi_2" : "Bg_txdi_1");
            //按钮缩放
            //default 100,100
            //press 120,120
            itemObj.BtnHeadIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            itemObj.IconHeadFrame.sprite = Prefab.GetSprite(playerData.IsVip() == true ? "Bg_txkuang_2" : "Bg_txkuang_1");
            itemObj.Mark.SetActive((Eint)headicon.Idx == playerData.HeadIconIdx);
            itemObj.headIdx = headicon.Idx;

            // Copies taken so each click lambda keeps its own index and head id instead of the
            // shared loop variable.
            int tempId = i;
            int tempHead = headicon.Idx;
            UIExtend.SetOnClick(itemObj.BtnHeadIcon, () =>
            {
                BtnEvt_HeadItemClick(tempId, tempHead);
            });
        }
    }


    private void BtnEvt_HeadItemClick(int index, int headId)
    {
        mCurChooseHead = headId;
        GamePlayer playerData = PlayerPrefsBridge.Instance.PlayerData;
        for (int i = 0, max = mHeadItemList.Count; i < max; i++)
        {
            // Every row except the equipped one is updated: the clicked row is disabled and grown
            // to 120, and the rest are enabled at 100.
            if ((Eint)mHeadItemList[i].headIdx != playerData.HeadIconIdx)
            {
                mHeadItemList[i].BtnHeadIcon.enabled = !(index == i);
                mHeadItemList[i].BtnHeadIcon.GetComponent<RectTransform>().sizeDelta = (index == i ? new Vector2(120, 120) : new Vector2(100, 100));
            }
        }

        HeadIcon headicon = HeadIcon.HeadIconFetcher.GetHeadIconByCopy(headId);
        UIExtend.CheckAddComponent<Part_NpcTex>(mViewObj.ChosedHead.gameObject).Init(this, headId, playerData.Sex, playerData.MySect, DressEffType.Head);
        mViewObj.TextChosedHead.text = headicon.Name;
        mViewObj.ChosedHead.gameObject.SetActive(true);
        mViewObj.TextChosedHead.gameObject.SetActive(true);
        mViewObj.BtnChange.gameObject.SetActive(true);
    }

    private void BtnEvt_SwitchHeadIcon()
    {
        UIRootMgr.Instance.IsLoading = true;
        // mCurChooseHead stays 0 until a row is clicked, and the change button is shown only after
        // a click.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SetIcon(mCurChooseHead));
    }

    private void S2C_SetIcon(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_SetIcon msg = MessageBridge.Instance.S2C_SetIcon(ios);
        // Redraws the current page from PlayerData, which also clears the choice and hides the
        // change button.
        FreshHead(curPage);
    }

    private void BtnEvt_TurnPage(int num)
    {
        curPage += num;
        // Clamped so that turns past either end stay put: page 1 with -1 stays at 1. Each edge
        // button is disabled when its end is reached.
        curPage = Mathf.Clamp(curPage, 1, maxPage);
        mViewObj.BtnPre.enabled = curPage > 1;
        mViewObj.BtnNext.enabled = curPage < maxPage;
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);
        FreshHead(curPage);
    }


    #region 数据定义

    public class ViewObj
    {
        public GameObject Part_ItemHeadIcon;
        public Transform RootHeadItem;
        public RawImage CurHead;
        public Text TextCurHead;
        public RawImage ChosedHead;
        public Text TextChosedHead;

        public Button BtnPre;
        public Button BtnNext;
        public Button BtnChange;

        public Text TextPageNum;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemHeadIcon == null)
            {
                Part_ItemHeadIcon = view.GetCommon<GameObject>("Part_ItemHeadIcon");
            }
            if (RootHeadItem == null)
            {
                RootHeadItem = view.GetCommon<Transform>("RootHeadItem");
            }
            if (CurHead == null)
            {
                CurHead = view.GetCommon<RawImage>("CurHead");
            }
            if (TextCurHead == null)
            {
                TextCurHead = view.GetCommon<Text>("TextCurHead");
            }
            if (ChosedHead == null)
            {
                ChosedHead = view.GetCommon<RawImage>("ChosedHead");
            }
            if (TextChosedHead == null)
            {
                TextChosedHead = view.GetCommon<Text>("TextChosedHead");
            }
            if (BtnPre == null)
            {
                BtnPre = view.GetCommon<Button>("BtnPre");
            }
            if (BtnNext == null)
            {
                BtnNext = view.GetCommon<Button>("BtnNext");
            }
            if (BtnChange == null)
            {
                BtnChange = view.GetCommon<Button>("BtnChange");
            }
            if (TextPageNum == null)
            {
                TextPageNum = view.GetCommon<Text>("TextPageNum");
            }
        }
    }


    public class HeadItemObj : SmallViewObj
    {
        public int headIdx;

        public Button BtnHeadIcon;
        public Image IconHead;
        public Image IconHeadFrame;
        public GameObject Mark;


        /// <summary>
        /// If View is already non-null, the method returns before base.Init and the lookups.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);

            BtnHeadIcon = view.GetCommon<Button>("BtnHeadIcon");
            IconHead = view.GetCommon<Image>("IconHead");
            IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
            Mark = view.GetCommon<GameObject>("Mark");
        }
    }
    #endregion
}
