/*
 * Drives a ranked PVP screen showing the remaining challenge count, the player's rank, a champion
 * slot, a rank list with the player's own row spliced in, a three-slot child team and any pending
 * reward. OpenWindow builds the view wrappers once, registers one server handler and two snapshot
 * handlers, then calls Init. Init reruns in full whenever the rank snapshot fires, and
 * FreshChildTeam reruns when the equip snapshot fires. The challenge and reward buttons send
 * requests and set a loading flag, which the matching server handlers clear. Ranks are kept
 * zero-based and shown plus one.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Window_ChildTowerRank : WindowBase
{
    /// <summary>
    /// Created on the first open and reused by every later open, so widget lookups happen once.
    /// </summary>
    ViewObj mViewObj;
    List<RankItemObj> mRankItemList;
    /// <summary>
    /// Champion slot, filled first from ChampionRankItem and possibly overwritten from the merged
    /// list in Init.
    /// </summary>
    RankItemObj mChampionItem;

    public void OpenWindow()
    {
        // The null checks let a reopened window keep its wrappers; RankItemObj.Init also returns
        // early once it has a view.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (mChampionItem == null)
        {
            mChampionItem = new RankItemObj();
            mChampionItem.Init(mViewObj.Champion.GetComponent<UIViewBase>());
        }

        OpenWin();
        RegisterNetCodeHandler(NetCode_S.ChildTowerEnterPVP, S2C_ChildTowerEnterPVP);
        // Both snapshot handlers are removed again in CloseWindow, before the base close.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotChildTowerEquip, FreshChildTeam);
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotChildTowerRank, Init);
        UIExtend.SetOnAduioClick(mViewObj.BtnQA, () =>
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_child_tower_pvp");
        });
        Init();
    }

    void Init()
    {
        mViewObj.BtnTab.TextBtn.text = "群雄乱战";
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, CloseWin);
        // 剩余次数
        var childTowerAccessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        // A negative value is the count of free challenges left, zero or more indexes the paid
        // price table. Example: ChallengNum 3 with the constant at 5 gives -2, shown as 2;
        // ChallengNum 6 gives 1, the second paid price.
        var remainNum = childTowerAccessor.ChallengNum - GameConstUtils.num_child_tower_pvp_num;
        if (remainNum >= 0)
        {
            if (remainNum < GameConstUtils.array_child_tower_pvp_num_diamond.Length)
            {
                mViewObj.TextRemainNum.text = "可花费仙玉挑战";
            }
            else
            {
                mViewObj.TextRemainNum.text = "挑战次数已用完";
            }
        }
        else
        {
            mViewObj.TextRemainNum.text = string.Format("挑战次数：{0}", -remainNum);
        }
        // 我的排名
        mViewObj.TextMyRank.text = string.Format("我的排名：{0}", childTowerAccessor.CurRank + 1);
        // 刷新排行榜
        var headIconObj = SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        var prefab = headIconObj.GetComponent<SpritePrefab>();
        // The accessor's champion entry is drawn first, so the slot is filled even when the list
        // is redrawn below.
        mChampionItem.InitItem(childTowerAccessor.ChampionRankItem, 0, prefab);

        // A copy, so inserting the player's own row leaves the accessor's RankList unchanged.
        var rankCopyList = new List<NetRankBotting.RankItem>(childTowerAccessor.RankList);
        if (rankCopyList.Count > 0)
        {
            // The insert logic assumes the list is ordered by ascending num. A rank past the last
            // listed entry is appended: nums 0..9 with CurRank 25 put the player's row last.
            if (childTowerAccessor.CurRank > rankCopyList[rankCopyList.Count - 1].num)
            {
                rankCopyList.Insert(rankCopyList.Count, GetSelfRankItem());
            }
            else
            {
                // Inserts the player's row before the first entry with a larger num, and does
                // nothing if an entry with the same num already exists. Example: nums 0,1,2,5 with
                // CurRank 3 put the row at index 3, before 5.
                for (var i = 0; i < rankCopyList.Count; ++i)
                {
                    if (rankCopyList[i].num == childTowerAccessor.CurRank)
                    {
                        break;
                    }
                    if (rankCopyList[i].num > childTowerAccessor.CurRank)
                    {
                        rankCopyList.Insert(i, GetSelfRankItem());
                        break;
                    }
                }
            }
        }
        else
        {
            // With an empty list the player's row is the only entry, so rankCopyList[0] below
            // always exists.
            rankCopyList.Add(GetSelfRankItem());
        }
        // When the top entry is rank 0, which may be the player's own row, the champion slot is
        // redrawn from it.
        if (rankCopyList[0].num == 0)
        {
            mChampionItem.InitItem(rankCopyList[0], 0, prefab);
        }
        FreshRank(rankCopyList, childTowerAccessor.CurRank, prefab);
        FreshChildTeam();
        // No reward is shown once the claimed session has caught up with the current session.
        if (childTowerAccessor.MyRewardSession >= childTowerAccessor.CurRewardSession)
        {
            mViewObj.TextReward.text = "无";
        }
        else
        {
            mViewObj.TextReward.text = GetTowerRewardStr(childTowerAccessor.OldRank);
        }
        UIExtend.SetOnAduioClick(mViewObj.BtnGetReward, BtnEvt_GetReward);
    }

    /// <summary>
    /// Builds a row for the local player from player data, with num set to CurRank so it sorts and
    /// displays like the server rows.
    /// </summary>
    NetRankBotting.RankItem GetSelfRankItem()
    {
        var item = new NetRankBotting.RankItem();
        var player = PlayerPrefsBridge.Instance.PlayerData;
        item.level = (int)player.Level;
        item.num = PlayerPrefsBridge.Instance.ChildTowerAccessor.CurRank;
        item.playerName = player.Name;
        item.playerUid = (int)player.PlayerUid;
        item.isVIP = player.IsVip();
        item.playerIcon = (int)player.HeadIconIdx;
        item.heroIdx = player.Hero.MyHero.Idx;
        return item;
    }

    /// <summary>
    /// AddViewInstantiate is given the row prefab, ItemRoot and the row count, and its returned
    /// list is indexed once per row. Rows at or below the player's rank get no battle button, and
    /// only the player's own row shows the mark. Rows ranked above get a challenge button bound to
    /// that row's rank.
    /// </summary>
    void FreshRank(List<NetRankBotting.RankItem> rankList, int selfRank, SpritePrefab prefab)
    {
        if (mRankItemList == null)
        {
            mRankItemList = new List<RankItemObj>();
        }
        mRankItemList = TAppUtility.Instance.AddViewInstantiate<RankItemObj>(mRankItemList, mViewObj.Part_ItemChildTowerRanking, mViewObj.ItemRoot, rankList.Count);
        for (var i = 0; i < rankList.Count; ++i)
        {
            var instObj = mRankItemList[i];
            instObj.InitItem(rankList[i], rankList[i].num, prefab);
            if (rankList[i].num >= selfRank)
            {
                instObj.Mark.gameObject.SetActive(rankList[i].num == selfRank);
                instObj.BtnBattle.gameObject.SetActive(false);
            }
            else
            {
                // A per-iteration local, so each click closure captures its own rank and not a
                // shared variable.
                var tempIndex = rankList[i].num;
                instObj.Mark.gameObject.SetActive(false);
                instObj.BtnBattle.gameObject.SetActive(true);
                UIExtend.SetOnClick(instObj.BtnBattle, () => { BtnEvt_Challenge(tempIndex); });
            }
        }
    }

    /// <summary>
    /// Slots are the three ChildItems, and childTeamDic is keyed by the same slot index 0..2. An
    /// empty slot shows the placeholder text. A filled slot looks its child up by Id in ChildDic,
    /// and falls back to failure text when the Id is absent.
    /// </summary>
    void FreshChildTeam()
    {
        var childTeamDic = PlayerPrefsBridge.Instance.ChildTowerAccessor.ChildTeamDic;
        var childItemList = mViewObj.ChildItems;
        var childDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        for (var i = 0; i < childItemList.Count; ++i)
        {
            var child = childItemList[i];
            child.TextTitle.text = ChildTowerAccessor.TitleDesc(i);
            if (!childTeamDic.ContainsKey(i))
            {
                child.TextName.gameObject.SetActive(false);
                child.TextLevel.gameObject.SetActive(false);
                child.TextNull.gameObject.SetActive(true);
                child.BtnChange.TextBtn.text = "上阵";
            }
            else
            {
                child.TextName.gameObject.SetActive(true);
                child.TextLevel.gameObject.SetActive(true);
                child.TextNull.gameObject.SetActive(false);
                if (childDic.ContainsKey(childTeamDic[i].Id))
                {
                    child.TextName.text = childDic[childTeamDic[i].Id].Name;
                    child.TextLevel.text = childDic[childTeamDic[i].Id].ChildLevelUp.Name;
                }
                else
                {
                    child.TextName.text = "获取失败";
                    child.TextLevel.text = "获取失败";
                }
                child.BtnChange.TextBtn.text = "更换";
            }
            // Local copy so each button's closure opens the list for its own slot.
            var tempIndex = i;
            UIExtend.SetOnAduioClick(child.BtnChange, () => { BtnEvt_OpenChildList(tempIndex); });
        }
    }

    public void BtnEvt_OpenChildList(int index)
    {
        // Opens the child selection window for this slot; the equip snapshot then refreshes the
        // team here.
        UIRootMgr.Instance.OpenWindow<Window_ChildTowerList>(WinName.Window_ChildTowerList, CloseUIEvent.None).OpenWindow(index);
    }

    public void BtnEvt_Challenge(int rankPos)
    {
        var childTowerAccessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        // The time check runs first, so no cost prompt appears when challenging is closed.
        if (!childTowerAccessor.IsCanChallenge)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(LobbyDialogue.GetDescStr("warn_child_tower_time_out"), Color.black);
            return;
        }
        // Same count arithmetic as Init. A negative value enters directly and for free. A value
        // from zero up to the price table length asks to confirm the price at that index. Anything
        // larger is refused. Example: with a table of length 3, remainNum 0 costs entry 0 and
        // remainNum 3 is refused.
        var remainNum = childTowerAccessor.ChallengNum - GameConstUtils.num_child_tower_pvp_num;
        if (remainNum >= 0)
        {
            if (remainNum < GameConstUtils.array_child_tower_pvp_num_diamond.Length)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("是否花费{0}仙玉挑战", GameConstUtils.array_child_tower_pvp_num_diamond[remainNum]), () =>
                {
                    CallBack_EnterPVP(true, rankPos);
                });
            }
            else
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("挑战次数已用完", Color.red);
            }
        }
        else
        {
            CallBack_EnterPVP(false, rankPos);
        }
    }
    /// <summary>
    /// The loading flag stays set until S2C_ChildTowerEnterPVP arrives, and that handler only
    /// clears it.
    /// </summary>
    void CallBack_EnterPVP(bool useDiamond, int rankPos)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildTowerEnterPVP(useDiamond, rankPos));
    }

    public void BtnEvt_GetReward()
    {
        var accessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        // Refuses when no unclaimed session exists or the settled rank is negative, matching the
        // cases where the reward text reads none.
        if (accessor.CurRewardSession <= accessor.MyRewardSession || accessor.OldRank < 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(LobbyDialogue.GetDescStr("warn_child_tower_reward"), Color.black);
            return;
        }
        UIRootMgr.Instance.IsLoading = true;
        // The response handler is registered per request and cleared to null once the response has
        // been handled.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildTowerPVPReward, S2C_ChildTowerPVPReward);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildTowerPVPReward());
    }

    void S2C_ChildTowerPVPReward(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The response's drops are shown, then the reward text is rebuilt from the accessor's
        // current session values.
        var code = MessageBridge.Instance.S2C_ChildTowerPVPReward(ios);
        LobbySceneMainUIMgr.Instance.ShowDropInfo(code.Drops);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildTowerPVPReward, null);

        var accessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        if (accessor.MyRewardSession >= accessor.CurRewardSession)
        {
            mViewObj.TextReward.text = "无";
        }
        else
        {
            mViewObj.TextReward.text = GetTowerRewardStr(accessor.OldRank);
        }
    }

    void S2C_ChildTowerEnterPVP(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
    }

    public void CloseWin()
    {
        // Closing returns to the activity window's daily tab before this window closes.
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity, CloseUIEvent.None).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        CloseWindow();
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotChildTowerEquip, FreshChildTeam);
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotChildTowerRank, Init);
        base.CloseWindow(actionType);
    }

    /// <summary>
    /// Picks the first bracket whose upper bound is at least the rank, then lists that bracket's
    /// reward goods. Example: bounds {0,9,49} and rank 5 select index 1 and reward id entry 1. Rank
    /// 100 leaves index at Length and returns the failure text.
    /// </summary>
    string GetTowerRewardStr(int rank)
    {
        if (rank < 0)
        {
            return "无";
        }
        var index = GameConstUtils.array_child_tower_reward_range.Length;
        for (var i = 0; i < GameConstUtils.array_child_tower_reward_range.Length; ++i)
        {
            if (rank <= GameConstUtils.array_child_tower_reward_range[i])
            {
                index = i;
                break;
            }
        }
        if (index < GameConstUtils.array_child_tower_reward_range.Length)
        {
            var rewardId = GameConstUtils.array_child_tower_reward_id[index];
            var list = Loot.GetGoodsListString(new int[] {rewardId});
            var sb = new StringBuilder(256);
            for (var i = 0; i < list.Count; ++i)
            {
                // Names are joined by single spaces, with none after the last.
                if (i == list.Count - 1)
                {
                    sb.Append(string.Format("{0}", list[i]));
                }
                else
                {
                    sb.Append(string.Format("{0} ", list[i]));
                }
            }
            
            return sb.ToString();
        }
        return "获取失败";
    }

    /// <summary>
    /// One rank row: a head icon with VIP-dependent background and frame, name, level title, rank
    /// number, self mark and challenge button.
    /// </summary>
    public class RankItemObj : SmallViewObj
    {
        public Image IconHead;
        public Text TextName;
        public Text TextLevel;
        public Text TextRank;
        public Image IconHeadFrame;
        public Image BgHead;
        public Image Mark;
        public TextButton BtnBattle;

        public override void Init(UIViewBase view)
        {
            // Guarded so repeated calls keep the first bound view and its widget references.
            if (View != null)
            {
                return;
            }
            base.Init(view);
            IconHead = view.GetCommon<Image>("IconHead");
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            TextRank = view.GetCommon<Text>("TextRank");
            IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
            BgHead = view.GetCommon<Image>("BgHead");
            Mark = view.GetCommon<Image>("Mark");
            BtnBattle = view.GetCommon<TextButton>("BtnBattle");
        }

        public void InitItem(NetRankBotting.RankItem item, int rank, SpritePrefab sprite)
        {
            // The rank argument is zero-based; the champion slot passes 0 and shows 1.
            TextRank.text = (rank+1).ToString();
            IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon(item.playerIcon, item.heroIdx, false));
            BgHead.sprite = sprite.GetSprite(item.isVIP ? "Bg_txdi_2" : "Bg_txdi_1");
            IconHeadFrame.sprite = sprite.GetSprite(item.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");
            TextName.text = item.playerName;

            // The level maps to a level-up title, and an unknown level shows placeholder text.
            var levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(item.level);
            TextLevel.text = levelUp != null ? levelUp.Name : "未知境界";
        }
    }

    /// <summary>
    /// Widgets for one child team slot, looked up by name from its view.
    /// </summary>
    public class ChildItem
    {
        public Text TextTitle;
        public Text TextName;
        public Text TextLevel;
        public TextButton BtnChange;
        public Text TextNull;

        public ChildItem(UIViewBase view)
        {
            TextTitle = view.GetCommon<Text>("TextTitle");
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            BtnChange = view.GetCommon<TextButton>("BtnChange");
            TextNull = view.GetCommon<Text>("TextNull");
        }
    }

    /// <summary>
    /// Looks up the screen's named widgets once. ChildItems is built from Part_ItemPos0, 1 and 2 in
    /// order, so list index equals the team slot key used in FreshChildTeam.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemChildTowerRanking;
        public Button BtnExit;
        public TextButton BtnTab;
        public Button BtnQA;
        public GameObject Champion;
        public Transform ItemRoot;
        public GameObject Part_ItemPos0;
        public GameObject Part_ItemPos1;
        public GameObject Part_ItemPos2;
        public Text TextRemainNum;
        public Text TextMyRank;
        public Text TextReward;
        public TextButton BtnGetReward;
        public List<ChildItem> ChildItems;

        public ViewObj(UIViewBase view)
        {
            Part_ItemChildTowerRanking = view.GetCommon<GameObject>("Part_ItemChildTowerRanking");
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnTab = view.GetCommon<TextButton>("BtnTab");
            BtnQA = view.GetCommon<Button>("BtnQA");
            Champion = view.GetCommon<GameObject>("Champion");
            ItemRoot = view.GetCommon<Transform>("ItemRoot");
            Part_ItemPos0 = view.GetCommon<GameObject>("Part_ItemPos0");
            Part_ItemPos1 = view.GetCommon<GameObject>("Part_ItemPos1");
            Part_ItemPos2 = view.GetCommon<GameObject>("Part_ItemPos2");
            TextRemainNum = view.GetCommon<Text>("TextRemainNum");
            TextMyRank = view.GetCommon<Text>("TextMyRank");
            TextReward = view.GetCommon<Text>("TextReward");
            BtnGetReward = view.GetCommon<TextButton>("BtnGetReward");

            ChildItems = new List<ChildItem>();
            ChildItems.Add(new ChildItem(Part_ItemPos0.GetComponent<UIViewBase>()));
            ChildItems.Add(new ChildItem(Part_ItemPos1.GetComponent<UIViewBase>()));
            ChildItems.Add(new ChildItem(Part_ItemPos2.GetComponent<UIViewBase>()));
        }
    }
}
