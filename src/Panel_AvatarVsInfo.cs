/*
 * Shows the bout currently being fought in the eight-player race, or its champion once the grade
 * index reaches 7, plus a countdown to the next battle. InitPanel builds the view wrapper once and
 * calls FreshVsInfo, which copies RaceMatchNextBattleTime and picks the players to show through
 * GetRoundPlayers. Update redraws only the countdown, every 30th frame, from that copied time, so
 * FreshVsInfo must be called again for the countdown to follow a new battle time. InitPanel must
 * run before Update reaches FreshTime, which writes through mViewObj.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_AvatarVsInfo : MonoBehaviour
{
    public class ViewObj
    {
        public GameObject VsInfo;
        public GameObject Champion;
        public Text TextNextRoundTime;
        public Text TextSect0;
        public Text TextName0;
        public Text TextName1;
        public Text TextSect1;
        public Text TextChampionName;

        public ViewObj(UIViewBase view)
        {
            VsInfo = view.GetCommon<GameObject>("VsInfo");
            Champion = view.GetCommon<GameObject>("Champion");
            TextNextRoundTime = view.GetCommon<Text>("TextNextRoundTime");
            TextSect0 = view.GetCommon<Text>("TextSect0");
            TextName0 = view.GetCommon<Text>("TextName0");
            TextName1 = view.GetCommon<Text>("TextName1");
            TextSect1 = view.GetCommon<Text>("TextSect1");
            TextChampionName = view.GetCommon<Text>("TextChampionName");
        }
    }

    private ViewObj mViewObj;
    /// <summary>
    /// Millisecond timestamp of the next battle, set in FreshVsInfo and read by FreshTime.
    /// </summary>
    private long mNextRoundTime;
    public void InitPanel()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        FreshVsInfo();
    }

    public void FreshVsInfo()
    {
        AvatarAccessor avatarAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        mNextRoundTime = avatarAccessor.RaceMatchNextBattleTime;
        List<BreakoutPlayer> roundPlayers = GetRoundPlayers(avatarAccessor);

        // At grade index 7 or above the champion block replaces the vs block; the first listed
        // player with a non-negative Point is taken as champion.
        if(avatarAccessor.RaceMatchGradeIndex >= 7)
        {
            mViewObj.Champion.SetActive(true);
            mViewObj.VsInfo.SetActive(false);
            BreakoutPlayer breakoutPlayer = null;
            for (int i = 0; i < roundPlayers.Count; i++)
            {
                if (roundPlayers[i].Point >= 0)
                {
                    breakoutPlayer = roundPlayers[i];
                    break;
                }
            }

            if(breakoutPlayer != null)
            {
                mViewObj.TextChampionName.text = string.Format("{0}   {1}",Sect.GetSectName(breakoutPlayer.Sect),breakoutPlayer.Name);
            }
            else
            {
                mViewObj.TextChampionName.text = "冠军信息异常";
            }
        }
        else
        {
            mViewObj.Champion.SetActive(false);
            mViewObj.VsInfo.SetActive(true);
            // With fewer than two players the names keep their previous text and only a message is
            // shown.
            if (roundPlayers.Count < 2)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("对战信息获取失败", Color.black);
                return;
            }
            mViewObj.TextName0.text = roundPlayers[0].Name;
            mViewObj.TextSect0.text = Sect.GetSectName(roundPlayers[0].Sect);
            mViewObj.TextName1.text = roundPlayers[1].Name;
            mViewObj.TextSect1.text = Sect.GetSectName(roundPlayers[1].Sect);
        }
    }

    /// <summary>
    /// Selects the players for the current bout from EightPlayerList according to the grade index
    /// and today's battle round.
    /// </summary>
    private List<BreakoutPlayer> GetRoundPlayers(AvatarAccessor avatarAccessor)
    {
        List<BreakoutPlayer> roundPlayers = new List<BreakoutPlayer>();
        List<BreakoutPlayer> eightPlayerList = avatarAccessor.EightPlayerList;
        int todayBattleRound = avatarAccessor.RaceMatchTodayBattleRound;
        int gradeIndex = avatarAccessor.RaceMatchGradeIndex;
        // Players are paired by position with no Point filter: round r uses indices 2r and 2r+1,
        // e.g. round 2 gives players 4 and 5.
        if (gradeIndex == 4)
        {
            roundPlayers.Add(eightPlayerList[todayBattleRound * 2]);
            roundPlayers.Add(eightPlayerList[todayBattleRound * 2 + 1]);
        }
        else if (gradeIndex == 5)
        {
            // The list is split in halves and only players with non-negative Point are kept; with
            // eight players, round 0 takes from 0-3 and any other round from 4-7.
            if (todayBattleRound == 0)
            {
                for (int i = 0; i < eightPlayerList.Count / 2; i++)
                {
                    if (eightPlayerList[i].Point >= 0)
                        roundPlayers.Add(eightPlayerList[i]);
                }
            }
            else
            {
                for (int i = eightPlayerList.Count / 2; i < eightPlayerList.Count; i++)
                {
                    if (eightPlayerList[i].Point >= 0)
                        roundPlayers.Add(eightPlayerList[i]);
                }
            }
        }
        else
        {
            // Every other grade index keeps all players with non-negative Point.
            for (int i = 0; i < eightPlayerList.Count; i++)
            {
                if (eightPlayerList[i].Point >= 0)
                {
                    roundPlayers.Add(eightPlayerList[i]);
                }
            }
        }
        return roundPlayers;
    }

    void Update()
    {
        // Redrawing every 30th frame rather than every frame is enough for a countdown shown in
        // whole seconds.
        if (Time.frameCount % 30 == 0)
        {
            FreshTime();
        }
    }

    private void FreshTime()
    {
        // leftTime is in milliseconds and integer-divided to seconds, e.g. 90500 ms shows 90 s;
        // zero or less shows the in-progress text.
        long leftTime = mNextRoundTime - AppTimer.CurTimeStampMsSecond;
        if (leftTime > 0)
        {
            mViewObj.TextNextRoundTime.text = string.Format("剩余时间：{0}", TUtility.GetStringTime(leftTime / 1000));
        }
        else
        {
            mViewObj.TextNextRoundTime.text = "剩余时间：比斗中";
        }
    }
}
