/*
 * Shows the points stage of the race. During the RacePoint stage, it shows the current opponent,
 * the player's points, rank and remaining challenges, and a challenge button. In any other stage,
 * it shows only the player's own points, rank and portrait. OpenWindow builds the view wrapper and
 * bottom panel once, opens the window, initialises the panel, and then Init picks the layout from
 * RaceStage. A challenge starts an automatic PVE battle, and its end callback refreshes the
 * challenge block and reports the outcome.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_AvatarRacePoint : WindowBase
{
    private ViewObj mViewObj;
    private Panel_AvatarBtn mPanelBtn;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        if (mPanelBtn == null)
        {
            mPanelBtn = mViewObj.Panel_Bottom.CheckAddComponent<Panel_AvatarBtn>();
        }

        OpenWin();
        mPanelBtn.Init();
        Init();
    }

    private void Init()
    {
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        mViewObj.BtnExit.SetOnAduioClick(BtnEvt_Exit);
        mViewObj.BtnTab0.TextBtn.text = AvatarAccessor.GetStageName(mAccessor.RaceStage);
        mViewObj.BtnQA.SetOnAduioClick(() =>UIRootMgr.Instance.Introduce.ShowIntroduce("desc_avatar_race_point"));

        // The two layouts differ in which blocks are active and where MyInfo is placed.
        // InitChallengeInfo and InitMyRankInfo each set both of these.
        if (mAccessor.RaceStage == AvatarRaceStage.RacePoint)
        {
            InitChallengeInfo();
            // The PullInfo handler is registered before the request is sent. S2C_PullInfo removes
            // it again, so it serves a single reply.
            if (mAccessor.IsPullRank)
            {
                UIRootMgr.Instance.IsLoading = true;
                GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.AvatarRacePointRank, 0));
            }
        }
        else
        {
            InitMyRankInfo();
        }
    }

    /// <summary>
    /// Clears the loading state and unregisters itself. It then rewrites the rank label from
    /// AvatarAccessor with the same rule as InitChallengeInfo.
    /// </summary>
    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        // A rank is shown only when PointRank is non-negative and the player has points. PointRank
        // counts from zero, so 0 is shown as 1.
        if (mAccessor.PointRank >= 0 && mAccessor.Points > 0)
        {
            mViewObj.TextPointRank.text = string.Format("排行：{0}", mAccessor.PointRank + 1);
        }
        else
        {
            mViewObj.TextPointRank.text = "排行：未入榜";
        }
    }

    private void BtnEvt_Challenge()
    {
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        // Two guards run in order: no spells means no entrant, then the start time is checked. The
        // battle is entered only when both pass.
        if (mAccessor.AvatarData.SpellList.Count <= 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("无可参赛的化身", Color.black);
            return;
        }

        if (AppTimer.CurTimeStampMsSecond < mAccessor.RacePointStartTime)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(LobbyDialogue.GetDescStr("warn_avatar_race_challenge"), Color.black);
            return;
        }

        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Battle, 0, PVESceneType.AvatarRacePoint);
        // Runs when the battle ends. It refreshes the challenge info so the remaining count and
        // points update. A result above zero counts as a win and reports num_point_challenge_win
        // points.
        Action<int> cb = (result) =>
        {
            InitChallengeInfo();
            if (result > 0)
            {
                LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("你击败了对手，获得了{0}点积分", GameConstUtils.num_point_challenge_win), LobbyUIMsgType.Loot);
            }
            else
            {
                LobbySceneMainUIMgr.Instance.ShowSystemMsg("挑战失败");
            }
        };
        BattleMgr.Instance.SetPveEndCallback(cb);
    }

    private void InitChallengeInfo()
    {
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        var enemy = mAccessor.CurEnemy;
        mViewObj.TextName.text = string.Format("名称：{0}", enemy.playerName);
        mViewObj.TextEnemyPoint.text = string.Format("积分：{0}", enemy.num);
        // An enemy without a positive hero id falls back to the default race hero. Only enemies
        // with a positive id get the full appearance: icon, sex, sect and weapon quality.
        int heroIdx = enemy.heroIdx;
        if (heroIdx <= 0)
        {
            heroIdx = GameConstUtils.id_sect_race_default_hero;
        }

        // curHero is only used in the fallback branch below, for its icon.
        var curHero = Hero.HeroFetcher.GetHeroByCopy(heroIdx);
        if (enemy.heroIdx > 0)
        {
            mViewObj.TexturePlayer.gameObject.CheckAddComponent<Part_NpcTex>().Init(this, enemy.playerIcon, Hero.GetSexByHeroId(enemy.heroIdx), enemy.sectType, enemy.weaponQuality);
        }
        else
        {
            mViewObj.TexturePlayer.gameObject.CheckAddComponent<Part_NpcTex>().Init(this, curHero.Icon);
        }

        if (mAccessor.PointRank >= 0 && mAccessor.Points > 0)
        {
            mViewObj.TextPointRank.text = string.Format("排行：{0}", mAccessor.PointRank + 1);
        }
        else
        {
            mViewObj.TextPointRank.text = "排行：未入榜";
        }
        mViewObj.TextPoints.text = string.Format("积分：{0}", mAccessor.Points);
        // Remaining challenges equal the maximum minus those used. With a maximum of 5 and 5 used,
        // num is 0, so the button is disabled and its text greyed.
        int num = GameConstUtils.num_challenge_max_avatar_race_point - mAccessor.ChallengeNum;
        mViewObj.TextChangeNum.text = string.Format("剩余次数：{0}", num);
        if (num <= 0)
        {
            // Only the TextButton component is disabled, and the click handler below is still
            // bound.
            mViewObj.BtnChallenge.enabled = false;
            mViewObj.BtnChallenge.TextBtn.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            mViewObj.BtnChallenge.enabled = true;
            mViewObj.BtnChallenge.TextBtn.color = new Color(1.0f, 0.9490196f, 0.24313726f);
        }
        mViewObj.BtnChallenge.SetOnAduioClick(BtnEvt_Challenge);

        mViewObj.ChallengeInfo.SetActive(true);
        mViewObj.Enemy.SetActive(true);
        // MyInfo sits at y 378 when the challenge and enemy blocks are visible, and at 543 when
        // InitMyRankInfo hides them.
        mViewObj.MyInfo.transform.localPosition = new Vector3(-52, 378, 0);
    }

    private void InitMyRankInfo()
    {
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        mViewObj.TextPoints.text = string.Format("积分：{0}", mAccessor.Points);
        // Unlike the challenge layout, this shows any non-negative rank without checking for
        // points.
        if (mAccessor.PointRank >= 0)
        {
            mViewObj.TextPointRank.text = string.Format("排行：{0}", mAccessor.PointRank + 1);
        }
        else
        {
            mViewObj.TextPointRank.text = "排行：未入榜";
        }

        var playerData = PlayerPrefsBridge.Instance.PlayerData;
        // Shows the player's own portrait, passing 0 where the enemy version passes a weapon
        // quality.
        mViewObj.TexturePlayer.gameObject.CheckAddComponent<Part_NpcTex>().Init(this, playerData.HeadIconIdx, playerData.Sex, playerData.MySect, 0);

        mViewObj.ChallengeInfo.SetActive(false);
        mViewObj.Enemy.SetActive(false);
        mViewObj.MyInfo.transform.localPosition = new Vector3(-52, 543, 0);
    }

    /// <summary>
    /// Closes this window and returns to the activity window's daily tab.
    /// </summary>
    private void BtnEvt_Exit()
    {
        base.CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
    }

    public class ViewObj
    {
        public TextButton BtnTab0;
        public Button BtnExit;
        public Button BtnQA;
        public RawImage TexturePlayer;
        public Text TextName;
        public Text TextEnemyPoint;
        public Text TextChangeNum;
        public TextButton BtnChallenge;
        public Text TextPointRank;
        public Text TextPoints;
        public GameObject Panel_Bottom;
        public GameObject ChallengeInfo;
        public GameObject MyInfo;
        public GameObject Enemy;

        public ViewObj(UIViewBase view)
        {
            BtnTab0 = view.GetCommon<TextButton>("BtnTab0");
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnQA = view.GetCommon<Button>("BtnQA");
            TexturePlayer = view.GetCommon<RawImage>("TexturePlayer");
            TextName = view.GetCommon<Text>("TextName");
            TextEnemyPoint = view.GetCommon<Text>("TextEnemyPoint");
            TextChangeNum = view.GetCommon<Text>("TextChangeNum");
            BtnChallenge = view.GetCommon<TextButton>("BtnChallenge");
            TextPointRank = view.GetCommon<Text>("TextPointRank");
            TextPoints = view.GetCommon<Text>("TextPoints");
            Panel_Bottom = view.GetCommon<GameObject>("Panel_Bottom");
            ChallengeInfo = view.GetCommon<GameObject>("ChallengeInfo");
            MyInfo = view.GetCommon<GameObject>("MyInfo");
            Enemy = view.GetCommon<GameObject>("Enemy");
        }
    }
}
