/// <summary>
/// Shows the outcome of finishing a retreat: either a failure panel, or a success panel with the
/// new state name, the stat gains from the previous level to the current one, and up to three newly
/// opened features. OpenWindow builds the view once, then Init fills whichever panel applies and
/// hooks both OK buttons to CloseWindow. CloseWindow first lets guide step 19 finish for players
/// under level 20. After a real close, it opens a full-screen dialog when a successful retreat has
/// reached the level held in module_fairy_map.
/// </summary>
public class Window_RetreatResult : WindowBase
{
    /// <summary>
    /// Holds view parts looked up by name; Funcs and OpenFuncs are parallel lists in which index i
    /// pairs the row Func{i} with its label TextFunc{i}.
    /// </summary>
    public class ViewObj
    {
        public UnityEngine.GameObject PanelFail;

        public UnityEngine.GameObject PanelSucess;

        public UnityEngine.UI.Text TextFailMsg;

        public UnityEngine.UI.Button BtnFailOk;

        public UnityEngine.UI.Text TextReslt;

        public UnityEngine.UI.Text TextHp;

        public UnityEngine.UI.Text TextPDef;

        public UnityEngine.UI.Text TextMp;

        public UnityEngine.UI.Text TextMDef;

        public UnityEngine.UI.Text TextAtk;

        public UnityEngine.UI.Text TextFunc0;

        public UnityEngine.UI.Text TextFunc1;

        public UnityEngine.UI.Text TextFunc2;

        public UnityEngine.UI.Button BtnOk;

        public UnityEngine.GameObject Func2;

        public UnityEngine.GameObject Func1;

        public UnityEngine.GameObject Func0;

        public System.Collections.Generic.List<UnityEngine.UI.Text> OpenFuncs;

        public System.Collections.Generic.List<UnityEngine.GameObject> Funcs;

        public ViewObj(UIViewBase view)
        {
            if (PanelSucess == null)
            {
                this.PanelSucess = view.GetCommon<UnityEngine.GameObject>("PanelSucess");
            }
            if (TextReslt == null)
            {
                this.TextReslt = view.GetCommon<UnityEngine.UI.Text>("TextReslt");
            }
            if (BtnOk == null)
            {
                this.BtnOk = view.GetCommon<UnityEngine.UI.Button>("BtnOk");
            }
            if (PanelFail == null)
            {
                this.PanelFail = view.GetCommon<UnityEngine.GameObject>("PanelFail");
            }
            if (BtnFailOk == null)
            {
                this.BtnFailOk = view.GetCommon<UnityEngine.UI.Button>("BtnFailOk");
            }
            if (TextFailMsg == null)
            {
                this.TextFailMsg = view.GetCommon<UnityEngine.UI.Text>("TextFailMsg");
            }
            if (TextHp == null)
            {
                this.TextHp = view.GetCommon<UnityEngine.UI.Text>("TextHp");
            }
            if (TextPDef == null)
            {
                this.TextPDef = view.GetCommon<UnityEngine.UI.Text>("TextPDef");
            }
            if (TextMp == null)
            {
                this.TextMp = view.GetCommon<UnityEngine.UI.Text>("TextMp");
            }
            if (TextMDef == null)
            {
                this.TextMDef = view.GetCommon<UnityEngine.UI.Text>("TextMDef");
            }
            if (TextAtk == null)
            {
                this.TextAtk = view.GetCommon<UnityEngine.UI.Text>("TextAtk");
            }
            if (TextFunc0 == null)
            {
                this.TextFunc0 = view.GetCommon<UnityEngine.UI.Text>("TextFunc0");
            }
            if (TextFunc1 == null)
            {
                this.TextFunc1 = view.GetCommon<UnityEngine.UI.Text>("TextFunc1");
            }
            if (TextFunc2 == null)
            {
                this.TextFunc2 = view.GetCommon<UnityEngine.UI.Text>("TextFunc2");
            }
            this.Func2 = view.GetCommon<UnityEngine.GameObject>("Func2");
            this.Func1 = view.GetCommon<UnityEngine.GameObject>("Func1");
            this.Func0 = view.GetCommon<UnityEngine.GameObject>("Func0");
            if (this.OpenFuncs == null)
            {
                this.OpenFuncs = new System.Collections.Generic.List<UnityEngine.UI.Text>();
                this.OpenFuncs.Add(this.TextFunc0);
                this.OpenFuncs.Add(this.TextFunc1);
                this.OpenFuncs.Add(this.TextFunc2);
            }
            this.Funcs = new System.Collections.Generic.List<UnityEngine.GameObject>();
            this.Funcs.Add(this.Func0);
            this.Funcs.Add(this.Func1);
            this.Funcs.Add(this.Func2);
        }
    }

    private Window_RetreatResult.ViewObj mViewObj;

    /// <summary>
    /// Kept from Init so that CloseWindow opens the full-screen dialog only after a success.
    /// </summary>
    private bool mSuccess;

    public void OpenWindow(bool sucess, bool playeAudio)
    {
        if (this.mViewObj == null)
        {
            this.mViewObj = new Window_RetreatResult.ViewObj(this.mViewBase);
        }
        this.OpenWin();
        this.Init(sucess, playeAudio);
    }

    /// <summary>
    /// The panels are toggled from sucess. Audio plays only when playAudio is set, using
    /// Sound_Retreate1 for success and Sound_Retreate0 for failure.
    /// </summary>
    private void Init(bool sucess, bool playAudio)
    {
        this.mSuccess = sucess;
        this.mViewObj.PanelFail.SetActive(!sucess);
        this.mViewObj.PanelSucess.SetActive(sucess);
        if (playAudio)
        {
            AudioMgr.Instance.PlayLongAudio(sucess ? AudioName.Sound_Retreate1 : AudioName.Sound_Retreate0);
        }
        if (!sucess)
        {
            this.mViewObj.TextFailMsg.text = "境界提升失败";
            UIExtend.SetOnAduioClick(this.mViewObj.BtnFailOk, delegate
            {
                this.CloseWindow(CloseActionType.None);
            });
        }
        else
        {
            // Each gain is the current level's entry minus the entry for level - 1; for example,
            // Attack 120 against 100 shows +20.
            int level = (int)PlayerPrefsBridge.Instance.PlayerData.Level;
            this.mViewObj.PanelSucess.SetActive(true);
            this.mViewObj.TextReslt.text = string.Format("提升至{0}", HeroLevelUp.GetStateName(level));
            UIExtend.SetOnAduioClick(this.mViewObj.BtnOk, delegate
            {
                this.CloseWindow(CloseActionType.None);
            });
            HeroLevelUp levelUpByCopy = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(level - 1);
            HeroLevelUp levelUpByCopy2 = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(level);
            this.mViewObj.TextAtk.text = string.Format("攻击: +{0}", levelUpByCopy2.Attack - levelUpByCopy.Attack);
            this.mViewObj.TextHp.text = string.Format("生命: +{0}", levelUpByCopy2.Hp - levelUpByCopy.Hp);
            this.mViewObj.TextMDef.text = string.Format("法防: +{0}", levelUpByCopy2.DefMagic - levelUpByCopy.DefMagic);
            this.mViewObj.TextPDef.text = string.Format("物防: +{0}", levelUpByCopy2.DefPhysical - levelUpByCopy.DefPhysical);
            this.mViewObj.TextMp.text = string.Format("灵力: +{0}", levelUpByCopy2.Mp - levelUpByCopy.Mp);
            // OpenFunc is a '|'-separated list: "A|B" fills rows 0 and 1 with those texts and
            // hides row 2. Entries beyond the third get no row, and a null or empty value hides
            // all three rows.
            if (levelUpByCopy2.OpenFunc == null || levelUpByCopy2.OpenFunc == string.Empty)
            {
                for (int i = 0, length = this.mViewObj.OpenFuncs.Count; i < length; i++)
                {
                    this.mViewObj.Funcs[i].SetActive(false);
                }
            }
            else
            {
                string[] array = levelUpByCopy2.OpenFunc.Split(new char[]
                {
                    '|'
                });
                if (array != null)
                {
                    if (array.Length > 0)
                    {
                        for (int i = 0, length = this.mViewObj.OpenFuncs.Count; i < length; i++)
                        {
                            if (i < array.Length)
                            {
                                this.mViewObj.Funcs[i].SetActive(true);
                                this.mViewObj.OpenFuncs[i].text = array[i];
                            }
                            else
                            {
                                this.mViewObj.Funcs[i].SetActive(false);
                            }
                        }
                    }
                }
            }
            // Guide step 19 highlights the OK button while that step is unfinished and the level
            // is below 20.
            if (!Window_Guide.IsStepFinished(GuideStepNum._19.ToInt()))
            {
                if (level < 20)
                {
                    Window_Guide.CheckGuide(GuideStepNum._19.ToInt(), this.mViewObj.BtnOk.transform, null, delegate
                    {
                    }, 0f);
                }
            }
        }
    }

    /// <summary>
    /// While step 19 is unfinished and the level is under 20, the close is deferred: the guide is
    /// finished from outside, its callback calls CloseWindow again, and this call returns without
    /// closing.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        if (!Window_Guide.IsStepFinished(GuideStepNum._19.ToInt()))
        {
            if ((int)PlayerPrefsBridge.Instance.PlayerData.Level < 20)
            {

                Window_Guide.FinishGuideByOut(GuideStepNum._19.ToInt(), delegate
                {
                    this.CloseWindow(CloseActionType.None);
                });
                return;
            }
        }
        base.CloseWindow(actionType);
        // After the close, a success whose level equals module_fairy_map opens the full-screen
        // dialog, which closes all other windows, and updates the lobby manager when one exists.
        if (PlayerPrefsBridge.Instance.PlayerData.Level == (Eint)GameConstUtils.module_fairy_map && this.mSuccess)
        {
            UIRootMgr.Instance.OpenWindow<Window_FullScreenDialog>(WinName.Window_FullScreenDialog, CloseUIEvent.CloseAll).OpenWindow();
            if (LobbySceneMainUIMgr.Instance != null)
            {
                LobbySceneMainUIMgr.Instance.SetWindowSp();
            }
        }
    }
}
