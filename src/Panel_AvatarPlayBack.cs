/*
 * Shows a paged list of recorded bouts for each round of the player's eight-player race and lets
 * any bout be replayed. OpenPanel builds the view wrapper once, sets the page count from
 * EightRaceRound (at least 1), starts on the last page and wires the buttons. Page turns go
 * through BtnEvt_TurnPage, which clamps the page and calls InitPanel with the zero-based round.
 * InitPanel either renders AvatarAccessor.BattleHistory directly or asks the server first, and
 * S2C_PullBattleHistory renders once the reply arrives, using mCurRound to know which round was
 * requested. InitBattleHis fills one pooled PlayBackItem per result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_AvatarPlayBack : MonoBehaviour
{
    /// <summary>
    /// One row of the bout list; rows are pooled through AddViewInstantiate, so Init can run more
    /// than once on the same row.
    /// </summary>
    public class PlayBackItem : SmallViewObj
    {
        public Text TextNameL;
        public Text TextNameR;
        public Text TextResultL;
        public Text TextResultR;
        public Text TextRound;
        public Button BtnPlay;

        public override void Init(UIViewBase view)
        {
            // A row that already has a View was bound on an earlier pass, so its widget lookups
            // are skipped.
            if (View != null) return;
            base.Init(view);
            TextNameL = view.GetCommon<Text>("TextNameL");
            TextNameR = view.GetCommon<Text>("TextNameR");
            TextResultL = view.GetCommon<Text>("TextResultL");
            TextResultR = view.GetCommon<Text>("TextResultR");
            TextRound = view.GetCommon<Text>("TextRound");
            BtnPlay = view.GetCommon<Button>("BtnPlay");
        }
    }

    public class PlayBackView
    {
        public GameObject Part_RacePlayBack;
        public Transform root;
        public Button BtnPre;
        public Button BtnNext;
        public Text TextPageNum;
        public Button BtnMask;
        public Text TextNull;
        public PlayBackView(UIViewBase view)
        {
            Part_RacePlayBack = view.GetCommon<GameObject>("Part_RacePlayBack");
            root = view.GetCommon<Transform>("root");
            BtnPre = view.GetCommon<Button>("BtnPre");
            BtnNext = view.GetCommon<Button>("BtnNext");
            TextPageNum = view.GetCommon<Text>("TextPageNum");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextNull = view.GetCommon<Text>("TextNull");
        }
    }

    private PlayBackView mPlayBackView;
    private List<PlayBackItem> PlayBackList;
    /// <summary>
    /// Zero-based round last requested; the reply handler has no round argument and reads this
    /// instead, so it must be set before any request is sent.
    /// </summary>
    private int mCurRound;

    /// <summary>
    /// One-based page number, kept within 1..maxPage; page p shows round p - 1.
    /// </summary>
    private int curPage = 1;
    private int maxPage = 1;
    public void OpenPanel()
    {
        if (mPlayBackView == null)
        {
            // Built lazily on first open and reused on later opens.
            mPlayBackView = new PlayBackView(gameObject.GetComponent<UIViewBase>());
        }
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarRaceEight, transform, false);
        gameObject.SetActive(true);
        // The mask only hides the panel; pages and cached rows stay as they were for the next
        // open.
        UIExtend.SetOnClick(mPlayBackView.BtnMask, () =>
        {
            gameObject.SetActive(false);
        });
        AvatarAccessor avatarAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        maxPage = avatarAccessor.EightRaceRound;
        // With no rounds recorded there is still one page, so round 0 is requested and an empty
        // result shows TextNull.
        if (maxPage == 0)
        {
            maxPage = 1;
        }

        // Opens on the newest round. Example: EightRaceRound 3 gives maxPage 3, curPage 3,
        // InitPanel(2), Pre enabled and Next disabled.
        curPage = maxPage;

        mPlayBackView.BtnPre.enabled = maxPage > 1;
        mPlayBackView.BtnNext.enabled = false;
        mPlayBackView.TextPageNum.text = string.Format("第{0}轮", TUtility.GetRankNumStrLower(curPage));
        UIExtend.SetOnAduioClick(mPlayBackView.BtnPre, () => { BtnEvt_TurnPage(-1); });
        UIExtend.SetOnAduioClick(mPlayBackView.BtnNext, () => { BtnEvt_TurnPage(1); });
        InitPanel(curPage - 1);
    }

    /// <summary>
    /// Chooses between a server request and the cache: a past round missing from BattleHistory, or
    /// the current or a later round once more than 30 s (30 * 1000 ms) have passed since
    /// RaceMatchNextBattleTime, triggers a request; otherwise the cached entry, or the empty state,
    /// is shown.
    /// </summary>
    private void InitPanel(int round)
    {
        mCurRound = round;
        AvatarAccessor avatarAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        Dictionary<int, RaceBreakoutGroup.BreakoutHistory> battleHistory = PlayerPrefsBridge.Instance.AvatarAccessor.BattleHistory;
        if (round < avatarAccessor.EightRaceRound && !battleHistory.ContainsKey(round) ||
            round >= avatarAccessor.EightRaceRound && AppTimer.CurTimeStampMsSecond > avatarAccessor.RaceMatchNextBattleTime + 30 * 1000)
        {
            // Loading stays on until S2C_PullBattleHistory clears it.
            UIRootMgr.Instance.IsLoading = true;
            // The handler is registered before the message is sent so the reply cannot arrive
            // unhandled.
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullBattleHistory);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.AvatarBattleHistory, round));
        }
        else
        {
            if (battleHistory.ContainsKey(round))
                InitBattleHis(battleHistory[round]);
            else
            {
                InitBattleHis(null);
            }
        }
    }

    /// <summary>
    /// One-shot reply handler: it unregisters itself, then reads the cache for mCurRound rather
    /// than the reader; if the round is still absent a failure message is shown and the list is
    /// left as it was.
    /// </summary>
    private void S2C_PullBattleHistory(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        AvatarAccessor avatarAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        Dictionary<int, RaceBreakoutGroup.BreakoutHistory> battleHistory = PlayerPrefsBridge.Instance.AvatarAccessor.BattleHistory;
        if (battleHistory.ContainsKey(mCurRound))
            InitBattleHis(battleHistory[mCurRound]);
        else
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("战绩获取失败，请稍后重试", Color.black);
    }

    private void InitBattleHis(RaceBreakoutGroup.BreakoutHistory history)
    {
        // A missing or empty history shows the empty text and hides the list.
        if (history == null || history.ResultList.Count <= 0)
        {
            mPlayBackView.TextNull.gameObject.SetActive(true);
            mPlayBackView.root.gameObject.SetActive(false);
        }
        else
        {
            int infoCount = history.ResultList.Count;
            mPlayBackView.TextNull.gameObject.SetActive(false);
            AvatarAccessor avatarAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
            if (PlayBackList == null)
            {
                PlayBackList = new List<PlayBackItem>();
            }
            // The loop below indexes rows 0..infoCount-1 of the returned list, so it must hold at
            // least infoCount rows.
            PlayBackList = TAppUtility.Instance.AddViewInstantiate(PlayBackList, mPlayBackView.Part_RacePlayBack, mPlayBackView.root, infoCount, true);

            int index = 0;
            for (int i = 0; i < infoCount; i++)
            {
                PlayBackItem playBackItem = PlayBackList[index];
                RaceBreakoutGroup.BreakoutResultElement resultElement = history.ResultList[i];
                playBackItem.TextNameL.text = avatarAccessor.GetEightPlayerName(history.PlayerUid0);
                playBackItem.TextNameR.text = avatarAccessor.GetEightPlayerName(history.PlayerUid1);
                // Declared inside the loop so each button's lambda captures its own bout index
                // rather than the last one.
                int battleIdx = resultElement.BattleIdx;
                playBackItem.TextRound.text = string.Format("第{0}场", i + 1);
                UIExtend.SetOnAduioClick(playBackItem.BtnPlay, () => { Btn_PlayBack(battleIdx); });
                // Only a WinUid equal to PlayerUid0 counts as a left-side win; any other value
                // marks the right side as winner.
                if (resultElement.WinUid == history.PlayerUid0)
                {
                    playBackItem.TextResultL.text = "胜";
                    playBackItem.TextResultR.text = "负";
                }
                else
                {
                    playBackItem.TextResultL.text = "负";
                    playBackItem.TextResultR.text = "胜";
                }
                index++;
            }
            mPlayBackView.root.gameObject.SetActive(true);
        }
    }

    private void Btn_PlayBack(int battleIdx)
    {
        BattleMgr.Instance.ReplayBattle(battleIdx);
    }

    /// <summary>
    /// Moves by num pages and reloads. Example: maxPage 3, curPage 1, Pre gives 0, clamped back to
    /// 1, and round 0 is reloaded.
    /// </summary>
    private void BtnEvt_TurnPage(int num)
    {
        curPage += num;
        curPage = Mathf.Clamp(curPage, 1, maxPage);
        mPlayBackView.BtnPre.enabled = curPage > 1;
        mPlayBackView.BtnNext.enabled = curPage < maxPage;
        mPlayBackView.TextPageNum.text = string.Format("第{0}轮", TUtility.GetRankNumStrLower(curPage));
        InitPanel(curPage - 1);
    }
}
