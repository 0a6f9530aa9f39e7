/*
 * Shows seven prediction slots across the Eight, Four and Final stages and lets the player claim a
 * reward or open a prediction window for each. InitPanel builds the view and a champion item once,
 * then InitGuessList fills six created slot views plus the champion item. It uses the race
 * accessor's prediction and result dictionaries. Each slot compares its fixed day number with the
 * accessor's current race day to pick a status label or a button. Reward claims and champion-list
 * requests set their reply handler for that one request and clear it when the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;
using NetPacket;

public class Panel_GuessEight : MonoBehaviour
{
    /// <summary>
    /// Named lookups for the champion view, the slot template, its parent and the champion-list
    /// button.
    /// </summary>
    public class ViewObj
    {
        public GameObject RaceChampion;
        public Transform RootItem;
        public GameObject Part_RacePredReward;
        public Button BtnInquire;

        public ViewObj(UIViewBase view)
        {
            if (RaceChampion != null)
                return;
            RaceChampion = view.GetCommon<GameObject>("RaceChampion");
            RootItem = view.GetCommon<Transform>("RootItem");
            Part_RacePredReward = view.GetCommon<GameObject>("Part_RacePredReward");
            BtnInquire = view.GetCommon<Button>("BtnInquire");
        }
    }

    /// <summary>
    /// One slot: stage label, predicted name, a button used both for claiming and for predicting,
    /// and a status label shown whenever the button is hidden.
    /// </summary>
    public class RaceGuessItem : SmallViewObj
    {
        public Text TextGroup;
        public Text TextName;
        public Button BtnGetAward;
        public Text TextBtnGetAward;
        public Text TextState;

        public RaceGuessItem()
        {
        }

        public override void Init(UIViewBase view)
        {
            // Returns early once the item has a View, so repeated calls skip the lookups.
            if (this.View != null)
                return;
            base.Init(view);
            this.TextGroup = view.GetCommon<Text>("TextGroup");
            this.TextName = view.GetCommon<Text>("TextName");
            this.BtnGetAward = view.GetCommon<Button>("BtnGetAward");
            this.TextBtnGetAward = view.GetCommon<Text>("TextBtnGetAward");
            this.TextState = view.GetCommon<Text>("TextState");
        }
    }

    /// <summary>
    /// Six created slots with the champion item appended last, so it lines up with the Final entry
    /// of the arrays in InitGuessList.
    /// </summary>
    private List<RaceGuessItem> mRaceGuessItemList;
    private ViewObj mViewObj;
    /// <summary>
    /// Built once from the RaceChampion child view and kept across refreshes.
    /// </summary>
    private RaceGuessItem mChampionGuess;

    public void InitPanel()
    {
        if (mViewObj == null) mViewObj = new ViewObj(this.gameObject.GetComponent<UIViewBase>());
        if(mChampionGuess == null)
        {
            mChampionGuess = new RaceGuessItem();
            mChampionGuess.Init(mViewObj.RaceChampion.GetComponent<UIViewBase>());
        }
        InitGuessList();
        UIExtend.SetOnAduioClick(mViewObj.BtnInquire, BtnEvt_PullChampionList);
    }

    void Btn_GetPreReward(int key)
    {
        UIRootMgr.Instance.IsLoading = true;
        // The handler is set just before sending and cleared in the reply, so it serves one reward
        // response.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetEightRaceGuessReward, S2C_GetEightRaceGuessReward);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetEightRaceGuessReward(key));
    }

    void S2C_GetEightRaceGuessReward(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_GetEightRaceGuessReward vNetData = MessageBridge.Instance.S2C_GetEightRaceGuessReward(ios);
        // Shows the dropped goods, clears the handler and redraws the slots so the claimed one
        // changes state.
        MainUIMgrContainer.LobbyUI.ShowDropInfo(vNetData.GoodsList,string.Empty);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetEightRaceGuessReward, null);
        InitGuessList();
    }

    void InitGuessList()
    {
        if (mRaceGuessItemList == null) mRaceGuessItemList = new List<RaceGuessItem>();
        // Asks for six slot views; the champion added next makes seven, the length of mKeys,
        // mStates and todays. The loop indexes those arrays by list position, so the list must
        // stay at seven.
        mRaceGuessItemList = TAppUtility.Instance.AddViewInstantiate(mRaceGuessItemList, mViewObj.Part_RacePredReward, mViewObj.RootItem, 6);
        // The Contains check stops the champion being appended again on later refreshes.
        if (!mRaceGuessItemList.Contains(mChampionGuess))
            mRaceGuessItemList.Add(mChampionGuess);
        mChampionGuess.View.gameObject.SetActive(true);
        RaceAccessor mRaceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
        Dictionary<int, RaceGuessInfo> preDic = mRaceAccessor.EightGuessInfoDic;
        int today = mRaceAccessor.EightRaceDay;

        // Colour for names already predicted; slots without a prediction use white.
        Color hadRewarded = new Color(206 / 255f, 183 / 255f, 52 / 255f);
        // One result key per slot: four for Eight, two for Four and one for Final.
        int[] mKeys = new int[]{
            RaceAccessor.GetRusultKey( EightRaceState.Eight,0),
            RaceAccessor.GetRusultKey( EightRaceState.Eight,1),
            RaceAccessor.GetRusultKey( EightRaceState.Eight,2),
            RaceAccessor.GetRusultKey( EightRaceState.Eight,3),
            RaceAccessor.GetRusultKey( EightRaceState.Four,0),
            RaceAccessor.GetRusultKey( EightRaceState.Four,1),
            RaceAccessor.GetRusultKey( EightRaceState.Final,0)};
        EightRaceState[] mStates = new EightRaceState[]{ 
            EightRaceState.Eight, EightRaceState.Eight, EightRaceState.Eight, EightRaceState.Eight,
            EightRaceState.Four, EightRaceState.Four,
            EightRaceState.Final};
        // The race day each slot is decided on. With today 3, slots 0 to 3 are past, 4 and 5 are
        // today and 6 is still ahead.
        int[] todays = new int[]{ 
            1,1,2,2,
            3,3,
            4};
        for (int i = 0; i < mRaceGuessItemList.Count; i++)
        {
            RaceGuessItem itemView = mRaceGuessItemList[i];
            itemView.TextGroup.text = mStates[i].GetDesc();
            int key = mKeys[i];
            if (preDic.ContainsKey(key))
            {
                RaceGuessInfo info = preDic[key];
                itemView.TextName.text = info.GuessName;
                itemView.TextName.color = hadRewarded;
                if (info.IsRewarded)
                {
                    itemView.BtnGetAward.gameObject.SetActive(false);
                    itemView.TextState.gameObject.SetActive(true);
                    itemView.TextState.text = "已领取";
                }
                else
                {
                    // Past day: the slot is claimable only if the result for this key names the
                    // predicted player. No result or another winner counts as missed.
                    if (todays[i] < today)
                    {
                        if (mRaceAccessor.EightBreakoutDic.ContainsKey(key) && mRaceAccessor.EightBreakoutDic[key].PlayerUid == info.GuessUid)
                        {
                            itemView.BtnGetAward.gameObject.SetActive(true);
                            itemView.TextState.gameObject.SetActive(false);
                            itemView.TextBtnGetAward.text = "可领取";
                            UIExtend.SetOnAduioClick(itemView.BtnGetAward, () =>
                            {
                                Btn_GetPreReward(key);
                            });
                        }
                        else
                        {
                            itemView.BtnGetAward.gameObject.SetActive(false);
                            itemView.TextState.gameObject.SetActive(true);
                            itemView.TextState.text = "未猜中";
                        }
                    }
                    else if (todays[i] == today)
                    {
                        // Today: a stored result decides claim or miss. Without one, a positive
                        // battle round means fights are under way; otherwise they have not
                        // started.
                        if (mRaceAccessor.EightBreakoutDic.ContainsKey(key))
                        {
                            if (mRaceAccessor.EightBreakoutDic[key].PlayerUid == info.GuessUid)
                            {
                                itemView.BtnGetAward.gameObject.SetActive(true);
                                itemView.TextState.gameObject.SetActive(false);
                                itemView.TextBtnGetAward.text = "可领取";
                                UIExtend.SetOnAduioClick(itemView.BtnGetAward, () =>
                                {
                                    Btn_GetPreReward(key);
                                });
                            }
                            else
                            {
                                itemView.BtnGetAward.gameObject.SetActive(false);
                                itemView.TextState.gameObject.SetActive(true);
                                itemView.TextState.text = "未猜中";
                            }
                        }
                        else
                        {
                            if (mRaceAccessor.EightTodayBattleRound > 0)
                            {
                                itemView.BtnGetAward.gameObject.SetActive(false);
                                itemView.TextState.gameObject.SetActive(true);
                                itemView.TextState.text = "比斗中";
                            }
                            else
                            {
                                itemView.BtnGetAward.gameObject.SetActive(false);
                                itemView.TextState.gameObject.SetActive(true);
                                itemView.TextState.text = "未开始";
                            }

                        }
                    }
                    else
                    {
                        // A later day has not started yet.
                        itemView.BtnGetAward.gameObject.SetActive(false);
                        itemView.TextState.gameObject.SetActive(true);
                        itemView.TextState.text = "未开始";
                    }
                }
            }
            else
            {
                // No saved prediction for this slot.
                itemView.TextName.color = Color.white;
                // A past day, or a result already stored, means the slot can no longer be
                // predicted.
                if (todays[i] < today)
                {
                    itemView.BtnGetAward.gameObject.SetActive(false);
                    itemView.TextState.gameObject.SetActive(true);
                    itemView.TextName.text = "未预测";
                    itemView.TextState.text = "未预测";
                }
                else if (mRaceAccessor.EightBreakoutDic.ContainsKey(key))
                {
                    itemView.BtnGetAward.gameObject.SetActive(false);
                    itemView.TextState.gameObject.SetActive(true);
                    itemView.TextName.text = "未预测";
                    itemView.TextState.text = "未预测";
                }
                else if (mRaceAccessor.EightTodayBattleRound > 0 && todays[i] == today)
                {
                    itemView.BtnGetAward.gameObject.SetActive(false);
                    itemView.TextState.gameObject.SetActive(true);
                    itemView.TextName.text = "未预测";
                    itemView.TextState.text = "比斗中";
                }
                else
                {
                    itemView.TextName.text = "未预测";
                    // Prediction opens for the stage of the current day. It also opens one day
                    // early for Four on day 2 and Final on day 3, once that day's battles have
                    // ended.
                    if (mStates[i] == RaceAccessor.GetEightState(today) ||
                        (
                            (mStates[i] == EightRaceState.Four && today == 2 && RaceAccessor.IsEightTodayBattleEnd(mRaceAccessor.EightTodayBattleRound))
                            || (mStates[i] == EightRaceState.Final && today == 3 && RaceAccessor.IsEightTodayBattleEnd(mRaceAccessor.EightTodayBattleRound))
                            ))
                    {
                        itemView.TextBtnGetAward.text = "预 测";
                        itemView.BtnGetAward.gameObject.SetActive(true);
                        itemView.TextState.gameObject.SetActive(false);
                        // Copies the index so each click opens the window for its own slot.
                        int tempIdx = i;
                        UIExtend.SetOnAduioClick(itemView.BtnGetAward, () =>
                        {
                            Btn_OpenGuessPanel(tempIdx);
                        });
                    }
                    else
                    {
                        itemView.BtnGetAward.gameObject.SetActive(false);
                        itemView.TextState.gameObject.SetActive(true);
                        itemView.TextState.text = "未预测";
                    }
                }
            }
        }
    }

    void Btn_OpenGuessPanel(int index)
    {
        // Opens the prediction window for the eight-stage race at this slot's index.
        UIRootMgr.Instance.OpenWindow<Window_RaceGuess>(WinName.Window_RaceGuess, CloseUIEvent.None).OpenWindow(RaceStage.EightRace, index);
    }

    void BtnEvt_PullChampionList()
    {
        // A fresh list is requested only once NextGetChampionTime has passed; before that, the
        // window opens without a request.
        if (PlayerPrefsBridge.Instance.RaceAccessor.NextGetChampionTime < AppTimer.CurTimeStampMsSecond)
        {
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.GetEightChampionList, 0));
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        }
        else
        {
            UIRootMgr.Instance.OpenWindow<Window_RaceChampion>(WinName.Window_RaceChampion, CloseUIEvent.None).OpenWindow();
        }
    }

    void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullInfo vNetData = MessageBridge.Instance.S2C_PullInfo(ios);
        // Opens the champion window once the reply is parsed, then clears the handler.
        UIRootMgr.Instance.OpenWindow<Window_RaceChampion>(WinName.Window_RaceChampion, CloseUIEvent.None).OpenWindow();
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
    }
}
