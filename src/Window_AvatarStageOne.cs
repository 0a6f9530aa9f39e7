/*
 * Drives the avatar training window through three states chosen from the stored training progress.
 * An introduction panel gates a new run by event time and daily count. Steps 1 to 9 use a
 * challenge panel plus a two-stage choice panel: first a spell or pet, then an attribute bonus. A
 * replace panel appears once the step reaches 10. Starting a run and confirming both choices each
 * send a server request, and the matching response handler picks the next panel. mChoiceStep is
 * the state shared by InitChoicePanel and BtnEvt_ChoiceReward, and it must be 0 before each new
 * pair of choices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Window_AvatarStageOne : WindowBase
{
    /// <summary>
    /// Built on the first open and reused on later opens, so the widget lookups run only once.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Pooled reward rows; AddViewInstantiate resizes this list to the current option count, and
    /// row i shows entry i of the active random list.
    /// </summary>
    List<Part_choiceReward> mPart_choiceReward;
    /// <summary>
    /// 0 while picking the spell or pet, 1 while picking the attribute; reaching 2 sends both picks
    /// to the server.
    /// </summary>
    private int mChoiceStep = 0;
    /// <summary>
    /// Row position tapped at step 0, not a config id; it is sent to the server as a byte.
    /// </summary>
    private int mChoiceIdx1;
    /// <summary>
    /// Row position tapped at step 1, sent together with mChoiceIdx1.
    /// </summary>
    private int mchoiceIdx2;
    #region 窗口声明周期
    /// <summary>
    /// Must run before any other method, since it creates mViewObj, which every panel routine
    /// reads.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init();
    }
    #endregion
    #region 初始化
    /// <summary>
    /// Picks the panel from the saved CurStep: 0 shows the introduction, 1 to 9 the challenge
    /// panel, and 10 or more the replace panel. For example, CurStep 4 with a non-empty
    /// FirstRandomList restores a pending choice when the window is reopened. mChoiceStep is reset
    /// here, so a reopened window always restarts at the first pick.
    /// </summary>
    private void Init()
    {
        mViewObj.BtnTab.TextBtn.text = "化身培养";
        mViewObj.BtnExit.SetOnAduioClick(BtnEvt_ExitWindow);
        mViewObj.BtnQA.SetOnClick(() => {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_avatar_stageone_fun");
        });
        mViewObj.Panel_AvatarBtn.Init();
        mChoiceStep = 0;
        AvatarDevelopAccessor info = PlayerPrefsBridge.Instance.AvatarDevelopAccessor;
        if (info.CurStep == 0)
        {
            InitIntroducePanel();
        }
        else if (info.CurStep < 10)
        {
            mViewObj.Panel_Introduce.SetActive(false);
            mViewObj.Panel_Challenge.Init(this);
            // An empty list means no choice is pending at this step, so only the challenge panel
            // shows.
            if(info.FirstRandomList.Count != 0)
            {
                InitChoicePanel();
            }
        }
        else
        {
            mViewObj.Panel_Replace.Init(this);
        }
    }
    #endregion
    #region 介绍界面
    /// <summary>
    /// Resets to the start screen: it hides the choice and challenge panels, then enables the begin
    /// button only inside the event window and while daily runs remain. It is also the message box
    /// callback after a finished run, so it rereads all stored state instead of relying on fields.
    /// </summary>
    public void InitIntroducePanel()
    {
        AvatarDevelopAccessor info = PlayerPrefsBridge.Instance.AvatarDevelopAccessor;
        mViewObj.Panel_ChoiceReward.SetActive(false);
        mViewObj.Panel_Challenge.ClosePanel();
        mViewObj.Panel_Introduce.SetActive(true);
        // A non-empty spell list on the avatar selects the second label.
        if (PlayerPrefsBridge.Instance.AvatarAccessor.AvatarData.SpellList.Count > 0)
        {
            mViewObj.BtnBegin.TextBtn.text = "再次培养";
        }
        else
        {
            mViewObj.BtnBegin.TextBtn.text = "开始培养";
        }
        // Times are compared in milliseconds; the allowed range runs from DevelopStartTime to
        // DevelopBattleEndTime, both ends included.
        if(AppTimer.CurTimeStampMsSecond > PlayerPrefsBridge.Instance.AvatarAccessor.DevelopBattleEndTime
            || AppTimer.CurTimeStampMsSecond < PlayerPrefsBridge.Instance.AvatarAccessor.DevelopStartTime)
        {
            mViewObj.TextRemainNum.text = "不在活动时间";
            // Turning off the Button component stops clicks; the label color is set by hand to
            // match.
            mViewObj.BtnBegin.enabled = false;
            mViewObj.BtnBegin.TextBtn.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            // The daily cap depends on VIP status. With a cap of 3, DevelopNum 1 shows 2 remaining
            // and DevelopNum 3 disables the button.
            var num = (int)VipAddition.MAX_TRAIN_AVATAR_NUM.getValueByVip(PlayerPrefsBridge.Instance.PlayerData.IsVip());
            if(info.DevelopNum >= num)
            {
                mViewObj.TextRemainNum.text = "今日次数已用完";
                mViewObj.BtnBegin.enabled = false;
                mViewObj.BtnBegin.TextBtn.color = TUtility.Color_Btn_Disable;
            }
            else
            {
                mViewObj.TextRemainNum.text = string.Format("剩余次数：{0}", num - info.DevelopNum);
                mViewObj.BtnBegin.enabled = true;
                mViewObj.BtnBegin.TextBtn.color = Color.white;
            }
        }
        mViewObj.TextIntroduce.text = LobbyDialogue.GetDescStr("desc_avatar_stageone");
        mViewObj.BtnBegin.SetOnAduioClick(BtnEvt_Begin);
    }
    #endregion
    #region 选择培养奖励
    /// <summary>
    /// Fills the choice panel for the current mChoiceStep using the AvatarResult config for
    /// CurStep. The random lists hold indices into that config: FirstRandomList into Round, and
    /// SecondRandomList into Attribute and Value. Entry i of the list drives row i.
    /// </summary>
    public void InitChoicePanel()
    {
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarStageOne, mViewObj.Panel_ChoiceReward.transform);
        mViewObj.Panel_ChoiceReward.SetActive(true);
        AvatarDevelopAccessor info = PlayerPrefsBridge.Instance.AvatarDevelopAccessor;
        AvatarResult tSpell = AvatarResult.AvatarResultFetcher.GetAvatarResultByCopy(info.CurStep);
        if (mPart_choiceReward == null)
        {
            mPart_choiceReward = new List<Part_choiceReward>();
        }

        if (mChoiceStep == 0)
        {
            // Resizes the row pool to the option count before the rows are filled in list order.
            mPart_choiceReward = TAppUtility.Instance.AddViewInstantiate(mPart_choiceReward, mViewObj.Part_choiceReward, mViewObj.RewardRoot, info.FirstRandomList.Count);
            // All icons in both branches come from this one atlas prefab.
            var iconPrefab = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
            var spritePrefab = iconPrefab.GetComponent<SpritePrefab>();
            // Round holds spell ids or pet ids depending on Type.
            if(tSpell.Type == AvatarResult.AvatarResultType.Spell)
            {
                mViewObj.TextTile.text = "可选功法";
                for (int i = 0; i < mPart_choiceReward.Count; i++)
                {
                    var index = info.FirstRandomList[i];
                    var spell = Spell.SpellFetcher.GetSpellByNoCopy(tSpell.Round[index]);
                    mPart_choiceReward[i].IconItem.gameObject.SetActive(true);
                    mPart_choiceReward[i].IconItem.sprite = spritePrefab.GetSprite(spell.Icon);
                    mPart_choiceReward[i].NameText.text = spell.ColorName;
                    mPart_choiceReward[i].BgBtn.enabled = true;
                    // Per-row copy for the closures; a for loop shares one variable, so without it
                    // every button would see the final value of i.
                    var tempId = i;
                    mPart_choiceReward[i].BgBtn.SetOnClick(() => {
                        BtnEvt_ShowChoiceSpellDes(tempId, spell);
                    });
                    mPart_choiceReward[i].BtnAffirm.SetOnAduioClick(() => {
                        BtnEvt_ChoiceReward(tempId);
                    });
                }
            }else if(tSpell.Type == AvatarResult.AvatarResultType.Pet)
            {
                mViewObj.TextTile.text = "可选伙伴";
                for (int i = 0; i < mPart_choiceReward.Count; i++)
                {
                    var index = info.FirstRandomList[i];
                    var pet = Pet.PetFetcher.GetPetByCopy(tSpell.Round[index]);
                    mPart_choiceReward[i].IconItem.gameObject.SetActive(true);
                    mPart_choiceReward[i].IconItem.sprite = spritePrefab.GetSprite(TUtility.TryGetPetIcon(pet.Type));
                    mPart_choiceReward[i].NameText.text = pet.ColorName;
                    mPart_choiceReward[i].BgBtn.enabled = true;
                    var tempId = i;
                    mPart_choiceReward[i].BgBtn.SetOnClick(() => {
                        BtnEvt_ShowChoicePetDes(tempId, pet);
                    });
                    mPart_choiceReward[i].BtnAffirm.SetOnAduioClick(() => {
                        BtnEvt_ChoiceReward(tempId);
                    });
                }
            }
        }else if(mChoiceStep == 1)
        {
            mPart_choiceReward = TAppUtility.Instance.AddViewInstantiate(mPart_choiceReward, mViewObj.Part_choiceReward, mViewObj.RewardRoot, info.SecondRandomList.Count);
            mViewObj.TextTile.text = "可选属性";
            for (int i = 0; i < mPart_choiceReward.Count; i++)
            {
                var index = info.SecondRandomList[i];
                // Attribute[index] is cast to PromType, and Value[index] is its raw number,
                // formatted for that type by TryGetValOfAttr.
                var type = (PromType)tSpell.Attribute[index];
                var value = TUtility.TryGetValOfAttr(type, tSpell.Value[index]);
                // Rows are reused from step 0, so the icon is hidden and the background button
                // disabled; its old click handler stays bound but cannot fire.
                mPart_choiceReward[i].IconItem.gameObject.SetActive(false);
                mPart_choiceReward[i].NameText.text = string.Format("{0}:{1}", TUtility.TryGetAttrTypeStr(type), value);
                var tempId = i;
                mPart_choiceReward[i].BgBtn.enabled = false;
                mPart_choiceReward[i].BtnAffirm.SetOnAduioClick(() => {
                    BtnEvt_ChoiceReward(tempId);
                });
            }
        }

    }
    #endregion
    #region 按钮函数
    /// <summary>
    /// Shows the spell text, then sizes the background to the text height plus 60 at a fixed width
    /// of 710 so it wraps the content.
    /// </summary>
    private void BtnEvt_ShowChoiceSpellDes(int index, Spell spell)
    {
        OpenDescPanel(index);
        mViewObj.TextSpellDesc.text = spell.Desc;
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextSpellDesc.preferredHeight + 60);
    }

    /// <summary>
    /// Places the shared description popup beside the tapped row, with each row 120 units lower.
    /// For example, index 0 puts the background at y 350 and index 2 at y 110. A click on the mask
    /// hides the popup again.
    /// </summary>
    private void OpenDescPanel(int index)
    {
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarStageOne, mViewObj.InfoDesc.transform);
        mViewObj.InfoDesc.SetActive(true);
        mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
        mViewObj.BgDesc.anchoredPosition = new Vector2(-300, 350 - index * 120f);
        mViewObj.BtnMask.SetOnClick(() => {
            mViewObj.InfoDesc.SetActive(false);
        });
    }
    /// <summary>
    /// Lists each pet skill as name and description, one per line. The line break is added only
    /// before entries after the first, so there is no trailing break, and a pet with no skills
    /// leaves the text empty.
    /// </summary>
    private void BtnEvt_ShowChoicePetDes(int index, Pet pet)
    {
        OpenDescPanel(index);
        string desTxt = string.Empty;
        for (int i = 0; i < pet.Skill.Length; i++)
        {
            var spell = Spell.SpellFetcher.GetSpellByCopy(pet.Skill[i]);
            if(desTxt != string.Empty)
            {
                desTxt += "\r\n";
            }
            desTxt += string.Format("{0}：{1}", spell.Name, spell.Desc);
        }
        mViewObj.TextSpellDesc.text = desTxt;
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextSpellDesc.preferredHeight + 60);
    }
    /// <summary>
    /// Records the tapped row for the current step and advances. After the first pick it redraws
    /// the panel with attribute options. After the second pick it sends both row positions and
    /// stays in the loading state until S2C_AvatarDevelopChoose.
    /// </summary>
    private void BtnEvt_ChoiceReward(int idx)
    {
        if(mChoiceStep == 0)
        {
            mChoiceIdx1 = idx;
        }else if(mChoiceStep ==1)
        {
            mchoiceIdx2 = idx;
        }
        mChoiceStep++;
        if(mChoiceStep >= 2)
        {
            // The handler is registered before sending, so the reply has a receiver when it
            // arrives.
            RegisterNetCodeHandler(NetCode_S.AvatarDevelopChoose, S2C_AvatarDevelopChoose);
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AvatarDevelopChoose((byte)mChoiceIdx1, (byte)mchoiceIdx2));
        }
        else
        {
            InitChoicePanel();
        }
    }
    /// <summary>
    /// Asks the server to start a run; the introduction stays up until S2C_StartAvatarDeveLop
    /// answers.
    /// </summary>
    private void BtnEvt_Begin()
    {
        RegisterNetCodeHandler(NetCode_S.StartAvatarDeveLop, S2C_StartAvatarDeveLop);
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_StartAvatarDeveLop());
    }
    /// <summary>
    /// Reopens the activity window on its daily tab before closing this one.
    /// </summary>
    private void BtnEvt_ExitWindow()
    {
        var win = UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity);
        win.OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        CloseWindow();
    }
    #endregion
    #region socket
    /// <summary>
    /// The reply body is not read; the reply alone moves the window to the challenge panel.
    /// </summary>
    void S2C_StartAvatarDeveLop(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        mViewObj.Panel_Introduce.SetActive(false);
        mViewObj.Panel_Challenge.Init(this);
    }
    /// <summary>
    /// Clears loading and resets mChoiceStep so the next choice starts at step 0. There are three
    /// outcomes. A replace flag ends the run with a message whose OK returns to the introduction. A
    /// CurStep of 10 or more opens the replace panel. Otherwise the challenge continues.
    /// </summary>
    void S2C_AvatarDevelopChoose(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var package = MessageBridge.Instance.S2C_AvatarDevelopChoose(ios);
        mChoiceStep = 0;
        mViewObj.Panel_ChoiceReward.SetActive(false);
        if (package.isReplace)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(InitIntroducePanel, "完成培养");
        }else if(PlayerPrefsBridge.Instance.AvatarDevelopAccessor.CurStep >= 10)
        {
            mViewObj.Panel_Replace.Init(this);
        }
        else
        {
            mViewObj.Panel_Challenge.Init(this);
        }
    }
    #endregion
    #region viewobj
    /// <summary>
    /// Looks up every widget by name once; the Panel_Challenge, Panel_AvatarBtn and Panel_Replace
    /// controllers are added as components when missing.
    /// </summary>
    public class ViewObj
    {
        public Button BtnExit;
        public TextButton BtnTab;
        public Text TextRemainNum;
        public Panel_AvatarBtn Panel_AvatarBtn;

        public Panel_Challenge Panel_Challenge;

        public GameObject Panel_Introduce;
        public Text TextIntroduce;
        public TextButton BtnBegin;

        public GameObject Part_choiceReward;
        public Button BtnMask;
        public Transform RewardRoot;
        public GameObject Panel_ChoiceReward;
        public Panel_Replace Panel_Replace;
        public GameObject ReplaceMask;
        public Text TextSpellDesc;
        public GameObject InfoDesc;
        public RectTransform Arrow;
        public RectTransform BgDesc;
        public Button BtnQA;
        public Text TextTile;

        public ViewObj(UIViewBase view)
        {
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnTab = view.GetCommon<TextButton>("BtnTab");
            TextRemainNum = view.GetCommon<Text>("TextRemainNum");

            Panel_Challenge = view.GetCommon<GameObject>("Panel_Challenge").CheckAddComponent<Panel_Challenge>();

            Panel_Introduce = view.GetCommon<GameObject>("Panel_Introduce");
            TextIntroduce = view.GetCommon<Text>("TextIntroduce");
            BtnBegin = view.GetCommon<TextButton>("BtnBegin");

            Part_choiceReward = view.GetCommon<GameObject>("Part_choiceReward");
            InfoDesc = view.GetCommon<GameObject>("InfoDesc");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextSpellDesc = view.GetCommon<Text>("TextSpellDesc");
            RewardRoot = view.GetCommon<Transform>("RewardRoot");
            Panel_ChoiceReward = view.GetCommon<GameObject>("Panel_ChoiceReward");
            Panel_AvatarBtn = view.GetCommon<GameObject>("Panel_AvatarBtn").CheckAddComponent<Panel_AvatarBtn>();
            Panel_Replace = view.GetCommon<GameObject>("Panel_Replace").CheckAddComponent<Panel_Replace>();
            ReplaceMask = view.GetCommon<GameObject>("ReplaceMask");
            Arrow = view.GetCommon<RectTransform>("Arrow");
            BgDesc = view.GetCommon<RectTransform>("BgDesc");
            BtnQA = view.GetCommon<Button>("BtnQA");
            TextTile = view.GetCommon<Text>("TextTile");
        }
    }
    /// <summary>
    /// One reward row; Init returns early when View is already set, so a reused row keeps its first
    /// lookups.
    /// </summary>
    public class Part_choiceReward : SmallViewObj
    {
        public Image IconItem;
        public Text NameText;
        public Button BtnAffirm;
        public Button BgBtn;

        public override void Init(UIViewBase view)
        {
            if (this.View != null)
                return;
            IconItem = view.GetCommon<Image>("IconItem");
            NameText = view.GetCommon<Text>("NameText");
            BtnAffirm = view.GetCommon<Button>("BtnAffirm");
            BgBtn = view.GetCommon<Button>("BgBtn");
        }
    }
    #endregion
}
