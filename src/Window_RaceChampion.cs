/*
 * Shows the race champion roll in a paged window, six entries per page, with the newest champion
 * first. OpenWindow builds the view references once, opens the window and calls InitChampion,
 * which reads the champion list, works out the page count, sets the buttons and fills page one.
 * FreshChampionList fills the item views for one page, and BtnEvt_TurnPage moves the shared
 * curPage within 1..maxPage before refilling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Window_RaceChampion:WindowBase
{
    public class ViewObj
    {
        public GameObject Part_ItemRaceChampion;
        public Transform RootItem;
        public Button BtnMask;
        public Text TextTitleName;
        public Button BtnPre;
        public Text TextPageNum;
        public Button BtnNext;
        public Text TextNull;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemRaceChampion != null)
                return;
            Part_ItemRaceChampion = view.GetCommon<GameObject>("Part_ItemRaceChampion");
            RootItem = view.GetCommon<Transform>("RootItem");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextTitleName = view.GetCommon<Text>("TextTitleName");
            BtnPre = view.GetCommon<Button>("BtnPre");
            TextPageNum = view.GetCommon<Text>("TextPageNum");
            BtnNext = view.GetCommon<Button>("BtnNext");
            TextNull = view.GetCommon<Text>("TextNull");
        }
    }

    public class ChampionItemObj: SmallViewObj
    {
        public Image IconHead;
        public Text TextName;
        public Text TextSect;
        public Text TextSession;
        public Image IconHeadFrame;
        public Image BgHead;

        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            IconHead = view.GetCommon<Image>("IconHead");
            TextName = view.GetCommon<Text>("TextName");
            TextSect = view.GetCommon<Text>("TextSect");
            TextSession = view.GetCommon<Text>("TextSession");
            IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
            BgHead = view.GetCommon<Image>("BgHead");
        }

        /// <summary>
        /// When the record has no hero (heroIdx below zero), the default race hero's id and name
        /// are written into the passed item before display.
        /// </summary>
        public void InitItem(NetRankBotting.RankItem rankItem, SpritePrefab sprite,int index)
        {
            if (rankItem.heroIdx < 0)//没英雄获的数据
            {
                rankItem.heroIdx = GameConstUtils.id_sect_race_default_hero;
                var hero = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
                rankItem.playerName = hero.Name;
            }
            TextName.text = rankItem.playerName;
            TextSect.text = Sect.GetSectName(rankItem.sectType);
            IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon(rankItem.playerIcon, rankItem.heroIdx, false));
            BgHead.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txdi_2": "Bg_txdi_1");
            IconHeadFrame.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");

            // The session number comes from the list position, so position 0 shows as the 1st
            // session.
            TextSession.text = string.Format("第{0}届至尊", (index + 1));
        }
    }

    /// <summary>
    /// Kept in session order: position i holds the champion of session i+1.
    /// </summary>
    List<NetRankBotting.RankItem> mChampionList;

    ViewObj mViewObj;
    List<ChampionItemObj> mChampionItemList = new List<ChampionItemObj>();

    /// <summary>
    /// curPage is 1-based and stays within 1..maxPage.
    /// </summary>
    int curPage = 1;
    int maxPage = 1;
    int numOnePage = 6;
    public Window_RaceChampion()
    {

    }

    public void OpenWindow()
    {
        if(null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        InitChampion();
    }


    void InitChampion()
    {
        mChampionList = PlayerPrefsBridge.Instance.RaceAccessor.ChampionList;

        mViewObj.TextNull.gameObject.SetActive(mChampionList.Count <= 0);

        curPage = 1;
        // Rounds up, so 13 champions give (13+5)/6 = 3 pages, and an empty list still gives 1
        // page.
        maxPage = Mathf.Max(1, (mChampionList.Count + numOnePage - 1) / numOnePage);
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);

        // The first page has no previous page; Next is off when everything fits on one page.
        mViewObj.BtnPre.enabled = false;
        mViewObj.BtnNext.enabled = curPage < maxPage;

        FreshChampionList(curPage);

        UIExtend.SetOnClick(mViewObj.BtnMask, () =>
        {
            CloseWindow(CloseActionType.None);
        });
        UIExtend.SetOnClick(mViewObj.BtnPre, () =>
        {
            BtnEvt_TurnPage(-1);
        });
        UIExtend.SetOnClick(mViewObj.BtnNext, () =>
        {
            BtnEvt_TurnPage(1);
        });
    }

    private void FreshChampionList(int page)
    {
        // Entries left for this page, capped at six. With 13 champions, page 3 gets 13-12 = 1
        // entry.
        var count = Mathf.Min(numOnePage, mChampionList.Count - (page - 1) * numOnePage);
        // The list that comes back is indexed from 0 to count-1 below, so it is expected to hold
        // at least count views built from the item template under RootItem.
        mChampionItemList = TAppUtility.Instance.AddViewInstantiate<ChampionItemObj>(mChampionItemList, mViewObj.Part_ItemRaceChampion, mViewObj.RootItem, count, true);
        GameObject sprite_obj = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        SpritePrefab sprite = sprite_obj.GetComponent<SpritePrefab>();

        for (int i = 0; i < count; i++)
        {
            // Walks the list from the end, so the newest session comes first. With 13 champions,
            // page 1 with i=0 reads index 12 (13th session), and page 3 with i=0 reads index 0.
            int rankIndex = mChampionList.Count - (page - 1) * numOnePage - i - 1;
            var rankItem = mChampionList[rankIndex];
            if (rankItem == null)
            {
                TDebug.LogError(string.Format("获取名单失败"));
                continue;
            }

            var item = mChampionItemList[i];
            // Passes the list index, not the slot index, so the session label matches the
            // champion.
            item.InitItem(rankItem, sprite, rankIndex);
        }
    }

    void BtnEvt_TurnPage(int num)
    {
        curPage += num;
        // The clamp keeps the page in range if a disabled-looking button still sends a turn past
        // either end.
        curPage = Mathf.Clamp(curPage, 1, maxPage);

        mViewObj.BtnPre.enabled = curPage > 1;
        mViewObj.BtnNext.enabled = curPage < maxPage;
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);
        FreshChampionList(curPage);
    }
}
