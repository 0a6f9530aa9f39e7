/*
 * Renders the four nimbus upgrade rows and the worm-challenge progress panel from the player data
 * in PlayerPrefsBridge, and turns player clicks into server requests or battles. Init builds the
 * view cache, registers the network reply handler for nimbus level-ups and calls Fresh, which
 * redraws everything from the current data. A level-up click checks costs locally and sends a
 * request; the server reply comes back through S2C_NimbusLevelUp, which redraws and plays the
 * "+value" animation on the upgraded row. A challenge click enters a PVE battle whose end callback
 * redraws the panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Panel_ChallengeWorm : MonoBehaviour {
    private Window_Nimbus mParentWin;

    /// <summary>
    /// Row views, one per nimbus type; row i always shows NimbusType i+1, and the list is rebuilt
    /// by Fresh to match NimbusDict.Count.
    /// </summary>
    private List<Part_ItemNimBus> mPart_ItemNimbus;
    private ViewObj mViewObj;

	// Use this for initialization
	public void Init (Window_Nimbus win) {
        if (mViewObj == null) {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }
        
        gameObject.SetActive(true);
        mParentWin = win;

        if (null == mPart_ItemNimbus) {
            mPart_ItemNimbus = new List<Part_ItemNimBus>();
        }

        // Clears the floating "+value" text to alpha 0 on rows kept from a previous opening, so a
        // half-finished animation does not show when the panel reopens; rows created later by
        // Fresh are not touched here.
        for (int i = 0; i < mPart_ItemNimbus.Count; i++) {
            if (null == mPart_ItemNimbus[i]) {
                continue;
            }
            mPart_ItemNimbus[i].AddtionTextAniText.color = new Color(
                mPart_ItemNimbus[i].AddtionTextAniText.color.r,
                mPart_ItemNimbus[i].AddtionTextAniText.color.g,
                mPart_ItemNimbus[i].AddtionTextAniText.color.b,
                0);
        }

        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.NimbusLevelUp, S2C_NimbusLevelUp);
        Fresh();
	}

    /// <summary>
    /// levelUpNimbusType is the numeric NimbusType just upgraded; the default -1 matches no row
    /// (rows are 1-based), so a plain refresh plays no animation.
    /// </summary>
    private void Fresh(int levelUpNimbusType = -1) {
        int wormIdx = PlayerPrefsBridge.Instance.FormatAccessor.NimbusWormIndex;
        NimbusWorm worm = NimbusWorm.NimbusWormFetcher.GetNimbusWormByCopy(GameConstUtils.id_nimbus_worm_san_shi);
        // The existing list is passed in and replaced with the list AddViewInstantiate returns,
        // sized to the number of nimbus entries, so the row count follows the saved data.
        mPart_ItemNimbus = TAppUtility.Instance.AddViewInstantiate<Part_ItemNimBus>(mPart_ItemNimbus, mViewObj.Part_ItemNimbus, mViewObj.RootItem, PlayerPrefsBridge.Instance.FormatAccessor.NimbusDict.Count);
        Dictionary<NimbusType, int> nimbusDic = PlayerPrefsBridge.Instance.FormatAccessor.NimbusDict;
        mViewObj.NimBusNumText.text = string.Format("灵气:{0}", TUtility.GetLargerNumStr((int)PlayerPrefsBridge.Instance.PlayerData.Nimbus));
        // Tracks the lowest nimbus level across all rows; it only decides the colour of the lock
        // text below, while the challenge gate is checked separately.
        int minLev = 1000;
        for (int i = 0; i < mPart_ItemNimbus.Count; i++) {
            // Assumes the dictionary keys are the enum values 1..Count; a missing key makes the
            // nimbusDic lookups throw KeyNotFoundException.
            NimbusType type = (NimbusType)(i + 1);
            Nimbus nimbus = Nimbus.NimbusFetcher.GetNimbusByCopy(type);
            if (minLev > nimbusDic[type]) {
                minLev = nimbusDic[type];
            }
            NimbusLevelUp nimbusLevelup = NimbusLevelUp.NimbusLevelUpFetcher.GetNimbusLevelUpFetcherByCopy(nimbusDic[type]);
            mPart_ItemNimbus[i].NimbusNameText.text = GetNimbusTypeName(type);
            mPart_ItemNimbus[i].NimbusLevText.text = string.Format("{0}", nimbusLevelup.Name);
            // The bonus shown is the per-level value times the current level, e.g. PromValue 5 at
            // level 3 shows "+15".
            mPart_ItemNimbus[i].NimbusPromText.text = string.Format("{0}+{1}",
                TUtility.TryGetAttrTypeStr(nimbus.PromType), nimbus.PromValue * nimbusDic[type]);

            if (levelUpNimbusType == i + 1) {
                mPart_ItemNimbus[i].AddtionTextAniText.text = string.Format("+{0}", nimbus.PromValue);
                mPart_ItemNimbus[i].AddtionTextAni.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
            }
            // Exact equality with the max level: a row at max shows a disabled button and a fixed
            // message instead of costs.
            if (nimbusDic[type] == GameConstUtils.max_nimbus_level) {
                mPart_ItemNimbus[i].BtnLevUp.enabled = false;
                mPart_ItemNimbus[i].BtnLevUp.TextBtn.color = TUtility.Color_Btn_Disable;
                mPart_ItemNimbus[i].BtnLevUp.TextBtn.text = "满级";
                mPart_ItemNimbus[i].ConsumeText.color = Color.black;
                mPart_ItemNimbus[i].ConsumeText.text = "已到满级，无法继续升级";
            }
            else {
                // Below the level requirement the button is disabled and its caption shows the
                // state name needed for LevelLimit.
                if ((int)PlayerPrefsBridge.Instance.PlayerData.Level < nimbusLevelup.LevelLimit) {
                    mPart_ItemNimbus[i].BtnLevUp.enabled = false;
                    mPart_ItemNimbus[i].BtnLevUp.TextBtn.color = TUtility.Color_Btn_Disable;
                    mPart_ItemNimbus[i].BtnLevUp.TextBtn.text = HeroLevelUp.GetStateName(nimbusLevelup.LevelLimit);

                }
                else {
                    mPart_ItemNimbus[i].BtnLevUp.enabled = true;
                    mPart_ItemNimbus[i].BtnLevUp.TextBtn.color = Color.white;
                    mPart_ItemNimbus[i].BtnLevUp.TextBtn.text = "升级";
                    // type is declared inside the loop body, so each button's closure captures its
                    // own row's type rather than the last one.
                    mPart_ItemNimbus[i].BtnLevUp.SetOnAduioClick(() => {
                        this.BtnEvt_NimbusLevelUp(type);
                    });
                }
                mPart_ItemNimbus[i].ConsumeText.text = string.Format("升级消耗:{0}潜能、{1}灵气", nimbusLevelup.Potential, nimbusLevelup.Nimbus);
                // Cost text turns red when either potential or nimbus is short; this is display
                // only, the real check happens again on click.
                if (nimbusLevelup.Potential > (int)PlayerPrefsBridge.Instance.PlayerData.Potential
                    || nimbusLevelup.Nimbus > (int)PlayerPrefsBridge.Instance.PlayerData.Nimbus) {
                    mPart_ItemNimbus[i].ConsumeText.color = Color.red;
                }
                else {
                    mPart_ItemNimbus[i].ConsumeText.color = Color.black;
                }
            }
        }

        // Shows progress as cleared stages over total stages, e.g. index 2 with 5 descriptions
        // gives "(2/5)".
        mViewObj.ProgressText.text = string.Format("{0}({1}/{2})", worm.Name, wormIdx, worm.Desc.Length);

        int curLimit;
        bool bCanChallenge = true;

        // wormIdx equal to or above the number of descriptions means every stage is cleared, so
        // the condition block is hidden and the completion text shown.
        if (wormIdx < worm.Desc.Length) {
            mViewObj.RootCondition.SetActive(true);
            mViewObj.CompleteText.gameObject.SetActive(false);
            curLimit = worm.NimbusLimit[wormIdx];
        mViewObj.ChallengeCostText.text = string.Format("每次挑战消耗{0}灵气", GameConstUtils.num_nimbus_challenge_cost);
            mViewObj.CurrentText.text = string.Format("当前虫尸：{0}", worm.Desc[wormIdx]);
            mViewObj.LockText.color = Color.red;
            if (minLev < curLimit) {
                mViewObj.LockText.color = Color.red;
            }
            else {
                mViewObj.LockText.color = Color.black;
            }
            mViewObj.LockText.text = string.Format("四灵等级{0}级", curLimit);
            // The challenge is allowed only if every nimbus level reaches the stage limit, e.g.
            // limit 10 with levels 10, 12, 9, 11 disables it because of the 9.
            for (int i = 0; i < nimbusDic.Count; i++) {
                NimbusType type = (NimbusType)(i + 1);
                if (curLimit > nimbusDic[type]) {
                    bCanChallenge = false;
                    break;
                }
            }
        }
        else {
            bCanChallenge = false;
            mViewObj.RootCondition.SetActive(false);
            mViewObj.CompleteText.gameObject.SetActive(true);
        }

        if (bCanChallenge) {
            mViewObj.BtnChallenge.enabled = true;
            mViewObj.BtnChallenge.TextBtn.color = Color.white;
            mViewObj.BtnChallenge.SetOnAduioClick(BtnEvt_Challenge);
        }
        else {
            mViewObj.BtnChallenge.enabled = false;
            mViewObj.BtnChallenge.TextBtn.color = TUtility.Color_Btn_Disable;
        }

        mViewObj.BtnShowProm.SetOnAduioClick(BtnEvt_ShowWormDetail);
        mViewObj.BtnReturn.SetOnAduioClick(BtnEvt_Return);
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the cost for the type's current level; the request is abandoned only when ShowStatus
    /// returns true, otherwise it carries on to the send.
    /// </summary>
    private void BtnEvt_NimbusLevelUp(NimbusType type) {
        NimbusLevelUp timbusLevUp = NimbusLevelUp.NimbusLevelUpFetcher.GetNimbusLevelUpFetcherByCopy(PlayerPrefsBridge.Instance.FormatAccessor.NimbusDict[type]);
        if ((int)PlayerPrefsBridge.Instance.PlayerData.Nimbus < timbusLevUp.Nimbus) {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("灵气不足", null)) {
                return;
            }
        }

        if ((int)PlayerPrefsBridge.Instance.PlayerData.Potential < timbusLevUp.Potential) {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("潜能不足", null)) {
                return;
            }
        }

        // The loading flag stays set until the server reply clears it in S2C_NimbusLevelUp.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_NimbusLevelUp(type));
    }

    /// <summary>
    /// The reply carries the upgraded type as one byte, which is passed to Fresh so that row plays
    /// its "+value" animation.
    /// </summary>
    private void S2C_NimbusLevelUp(BinaryReader ios) {
        UIRootMgr.Instance.IsLoading = false;
        int typeInt = ios.ReadByte();
        Fresh(typeInt);
    }

    /// <summary>
    /// Same check pattern as level-up: the battle is skipped only when ShowStatus returns true for
    /// insufficient nimbus.
    /// </summary>
    private void BtnEvt_Challenge() {
        if ((int)PlayerPrefsBridge.Instance.PlayerData.Nimbus < GameConstUtils.num_nimbus_challenge_cost) {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("灵气不足", null)) {
                return;
            }
        }

        //挑战远古伏尸
        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Battle, 0, PVESceneType.NimbusWorm);
        // The battle result is ignored; the panel simply redraws from whatever data the battle
        // left behind.
        System.Action<int> callback = (result) => {
            Fresh();
        };
        UIRootMgr.Instance.IsLoading = true;
        BattleMgr.Instance.SetPveEndCallback(callback);
    }

    private void BtnEvt_ShowWormDetail() {
        mParentWin.OpenWormDetail();
    }

    private void BtnEvt_Return() {
        mParentWin.BtnEvt_Exit();
    }

    /// <summary>
    /// Maps the four named types to display names; any other value falls back to the enum's own
    /// name.
    /// </summary>
    private string GetNimbusTypeName(NimbusType type) {
        switch (type) {
            case NimbusType.QingLong: return "青龙";
            case NimbusType.BaiHu: return "白虎";
            case NimbusType.ZhuQue: return "朱雀";
            case NimbusType.XuanWu: return "玄武";
        }
        return type.ToString();
    }

    /// <summary>
    /// Cached handles to the panel's widgets, looked up by name from the UIViewBase on this
    /// GameObject.
    /// </summary>
    public class ViewObj {
        public Text NimBusNumText;
        public TextButton BtnShowProm;
        public TextButton BtnChallenge;
        public TextButton BtnReturn;
        public Transform RootItem;
        public Text ProgressText;
        public Text CurrentText;
        public Text LockText;
        public Text CompleteText;
        public GameObject Part_ItemNimbus;
        public GameObject RootCondition;
        public Text ChallengeCostText;

        public ViewObj(UIViewBase view) {
            if (null != NimBusNumText) { return; }
            NimBusNumText = view.GetCommon<Text>("NimBusNumText");
            BtnShowProm = view.GetCommon<TextButton>("BtnShowProm");
            BtnChallenge = view.GetCommon<TextButton>("BtnChallenge");
            BtnReturn = view.GetCommon<TextButton>("BtnReturn");
            RootItem = view.GetCommon<Transform>("RootItem");
            ProgressText = view.GetCommon<Text>("ProgressText");
            CurrentText = view.GetCommon<Text>("CurrentText");
            LockText = view.GetCommon<Text>("LockText");
            Part_ItemNimbus = view.GetCommon<GameObject>("Part_ItemNimbus");
            CompleteText = view.GetCommon<Text>("CompleteText");
            RootCondition = view.GetCommon<GameObject>("RootCondition");
            ChallengeCostText = view.GetCommon<Text>("ChallengeCostText");
        }
    }

    public class Part_ItemNimBus : SmallViewObj {
        public Text NimbusNameText;
        public Text NimbusLevText;
        public Text NimbusPromText;
        public Text ConsumeText;
        public TextButton BtnLevUp;
        public UIAnimationBaseCtrl AddtionTextAni;
        public Text AddtionTextAniText;

        public Part_ItemNimBus() {

        }

        /// <summary>
        /// Returns early once View is set, so a reused row is not looked up again; the animation
        /// controller and its text are read from the same named object "AddtionTextAni".
        /// </summary>
        override public void Init(UIViewBase view) {
            if (null != View) { return; }
            base.Init(view);
            NimbusNameText = view.GetCommon<Text>("NimbusNameText");
            NimbusLevText = view.GetCommon<Text>("NimbusLevText");
            NimbusPromText = view.GetCommon<Text>("NimbusPromText");
            ConsumeText = view.GetCommon<Text>("ConsumeText");
            BtnLevUp = view.GetCommon<TextButton>("BtnLevUp");
            AddtionTextAni = view.GetCommon<UIAnimationBaseCtrl>("AddtionTextAni");
            AddtionTextAniText = view.GetCommon<Text>("AddtionTextAni");
        }
    }
}
