/*
 * Shows the current champion's notice, lets a player who holds the champion title edit and publish
 * it, and lets players claim a daily compensation reward or buy experience. Which of these is
 * offered depends on the title and on the level gap to the champion. Init reads all state from
 * PlayerPrefsBridge and rebuilds every button, and each server reply handler calls Init again so
 * the view follows the new state. Editing runs BtnEvt_ActiveInput, then Update (which keeps an
 * indent while focused), then either OnEndEdit (which reverts an unchanged edit) or
 * BtnEvt_SetNotice. OldNotice carries the pre-edit text between these steps.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_Compensate: WindowBase
{
    /// <summary>
    /// Text captured when editing starts; OnEndEdit compares the input against it both as-is and
    /// with the two-space indent that Update adds.
    /// </summary>
    string OldNotice;

    #region 调整代码添加属性
    /// <summary>
    /// Caches widget references, looked up by name, so the lookups happen only once per window
    /// instance.
    /// </summary>
    public class ViewObj                                        
    {                                                           
        //生成代码                                               
        public UnityEngine.UI.InputField NoticeInput;
        public TextButton BtnChange;
        public UnityEngine.UI.Text TextRule;
        public TextButton BtnGetReward;
        public UnityEngine.UI.Text TextNull;
        
        public ViewObj(UIViewBase view)                         
        {                                                       
            //生成代码                                           
            NoticeInput = view.GetCommon<UnityEngine.UI.InputField>("NoticeInput"); 
            BtnChange = view.GetCommon<TextButton>("BtnChange");
            TextRule = view.GetCommon<UnityEngine.UI.Text>("TextRule"); 
            BtnGetReward = view.GetCommon<TextButton>("BtnGetReward");  
            TextNull = view.GetCommon<UnityEngine.UI.Text>("TextNull"); 
        }                                                       
    }                                                           
    #endregion    
    
    /// <summary>
    /// 界面结构体
    /// </summary>
    private ViewObj mViewObj;
    
    #region 打开界面相关
    /// <summary>
    /// Init dereferences mViewObj, so the view object must exist before Init runs; it is built only
    /// on the first open and reused afterwards.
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
    
    #region 窗口逻辑代码
    /// <summary>
    /// Rebuilds the whole view from stored state, and is called again after every server reply and
    /// after an unchanged edit. For that reason it must reset every label, colour, listener and the
    /// input's raycast flag rather than rely on earlier values.
    /// </summary>
    private void Init()
    {
        var CompensateAccessor =
            PlayerPrefsBridge.Instance.CompensateAccessor;
        var player = PlayerPrefsBridge.Instance.PlayerData;
        mViewObj.NoticeInput.text = CompensateAccessor.RaceChampionMsg;
        mViewObj.TextRule.text = LobbyDialogue.GetDescStr("desc_compensate");
        // The placeholder appears only when the stored message equals the empty string.
        if (CompensateAccessor.RaceChampionMsg == string.Empty)
        {
            mViewObj.TextNull.text = "本届至尊可发布";
            mViewObj.TextNull.gameObject.SetActive(true);
        }
        else
        {
            mViewObj.TextNull.gameObject.SetActive(false);
        }
        // The title flag chooses both the reward label and which reward path the button takes
        // below.
        var isChampionTitle = player.GetTilteExist(GameConstUtils.id_race_champion_title);
        var championPlayer = CompensateAccessor.ChampionPlayer;
        mViewObj.BtnGetReward.TextBtn.text = isChampionTitle ? "领取奖励" : "聆听心得";
       
        // Positive when the champion is above the player; for example, a champion at level 60 and
        // a player at 45 give a gap of 15.
        var offsetLevel = championPlayer.Level - (int) player.Level;
        bool isOpenGetBtn = true;
        // A reward already taken or experience already bought disables the button, whatever the
        // title or gap.
        if (player.IsGetCompensateIncome ||
            CompensateAccessor.IsBuyExp)
        {
            isOpenGetBtn = false;
        }

        // A player without the title whose gap is at or below the lower threshold gets nothing.
        if (!isChampionTitle
            && offsetLevel <=
            GameConstUtils.arry_level_distribute[1])
        {
            isOpenGetBtn = false;
        }

        // A gap inside the buy-experience band is blocked while the player is below module_buyexp.
        if (offsetLevel >
            GameConstUtils.arry_level_distribute[1]
            && offsetLevel <= GameConstUtils.num_offset_compensate && (int) player.Level < GameConstUtils.module_buyexp)
        {
            isOpenGetBtn = false;
        }

        // The disabled label reads as already claimed only when something was actually taken;
        // otherwise it keeps the listen label.
        if (!isOpenGetBtn)
        {
            mViewObj.BtnGetReward.enabled = false;
            mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.BtnGetReward.TextBtn.text = player.IsGetCompensateIncome || CompensateAccessor.IsBuyExp ? "已领取" : "聆听心得";
        }
        else
        {
            mViewObj.BtnGetReward.enabled = true;
            mViewObj.BtnGetReward.TextBtn.color = Color.white;
            // An enabled button without the title always has a gap above the lower threshold, so
            // exactly one branch binds a listener. A title holder gets the reward with true; a gap
            // inside the band buys experience; a gap beyond num_offset_compensate gets the reward
            // with false.
            if (isChampionTitle)
            {
                mViewObj.BtnGetReward.SetOnAduioClick(() =>
                {
                    BtnEvt_GetReward(true);
                });
            }
            else if (offsetLevel >
                     GameConstUtils.arry_level_distribute[1]
                     && offsetLevel <= GameConstUtils.num_offset_compensate)
            {
                mViewObj.BtnGetReward.SetOnAduioClick(() =>
                {
                    BtnEvt_BuyExp(offsetLevel);
                });
            }
            else if (offsetLevel > GameConstUtils.num_offset_compensate)
            {
                mViewObj.BtnGetReward.SetOnAduioClick(() =>
                {
                    BtnEvt_GetReward(false);
                });
            }
        }

        // Only the title holder may edit the notice.
        if (isChampionTitle)
        {
            mViewObj.BtnChange.enabled = true;
            mViewObj.BtnChange.TextBtn.color = Color.white;
            mViewObj.BtnChange.SetOnAduioClick(() =>
            {
                BtnEvt_ActiveInput();
            });
        }
        else
        {
            
            mViewObj.BtnChange.enabled = false;
            mViewObj.BtnChange.TextBtn.color = TUtility.Color_Btn_Disable;
        }

        
        mViewObj.BtnChange.TextBtn.text = "更 改";
        // Keeps the input from taking clicks until BtnEvt_ActiveInput turns raycasting back on.
        mViewObj.NoticeInput.GetComponent<Image>().raycastTarget = false;
    }
    
    /// <summary>
    /// 通知文本激活
    /// </summary>
    void BtnEvt_ActiveInput()
    {
        mViewObj.NoticeInput.GetComponent<Image>().raycastTarget = true;
        // Removing the listener before adding it stops repeated activations from stacking
        // duplicate OnEndEdit calls.
        mViewObj.NoticeInput.ActivateInputField();
        mViewObj.NoticeInput.onEndEdit.RemoveListener(OnEndEdit);
        mViewObj.NoticeInput.onEndEdit.AddListener(OnEndEdit);
        mViewObj.TextNull.gameObject.SetActive(false);
        mViewObj.BtnChange.TextBtn.text = "确 定";
        // Turns the change button into a confirm button for this editing session; the next Init
        // binds it back to activation.
        mViewObj.BtnChange.SetOnAduioClick(() =>
        {
            BtnEvt_SetNotice();
        });
        // Captured at activation time, before Update has had a chance to add the indent.
        OldNotice = mViewObj.NoticeInput.text;
    }

    private void Update()
    {
        // While focused, forces the text to begin with two full-width spaces, so the published
        // notice carries that indent.
        if(mViewObj.NoticeInput.isFocused)
        {
            if(!mViewObj.NoticeInput.text.StartsWith("　　"))
            {
                mViewObj.NoticeInput.text = $"　　{mViewObj.NoticeInput.text}";
            }
        }
    }

    void OnEndEdit(string currentInputString)
    {
        // An edit that ends with unchanged text, with or without the added indent, returns the
        // window to its non-editing state. Changed text leaves the confirm button active.
        if (mViewObj.NoticeInput.text == OldNotice || mViewObj.NoticeInput.text == $"　　{OldNotice}")
        {
            Init();
        }
    }
    
    /// <summary>
    /// 发布公告
    /// </summary>
    void BtnEvt_SetNotice()
    {
        // The loading flag stays on until S2C_SetRaceChampionMsg clears it.
        UIRootMgr.Instance.IsLoading = true;
        var msg = mViewObj.NoticeInput.text;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SetRaceChampionMsg, S2C_SetRaceChampionMsg);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SetRaceChampionMsg(msg));
    }
    
    /// <summary>
    /// Reads nothing from the reply; it clears loading, reports success and rebuilds from stored
    /// state.
    /// </summary>
    void S2C_SetRaceChampionMsg(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("发布成功", Color.black);
        Init();
    }
    
    /// <summary>
    /// 聆听心得
    /// </summary>
    /// <param name="offsetLevel"></param>
    void BtnEvt_BuyExp(int offsetLevel)
    {
        // The level gap is passed negated, so a gap of 12 asks for the cost of -12.
        var exp = GameUtils.getBuyExpCostDiamond(-offsetLevel);
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel($"是否花费{exp}仙玉聆听心得？", () =>
        {
            // Experience at or above twice the current level's requirement counts as full, so a
            // second confirmation is shown before buying.
            if (PlayerPrefsBridge.Instance.PlayerData.CurLevelExp >=
                HeroLevelUp.GetCurLevelExp((int) PlayerPrefsBridge.Instance.PlayerData.Level) * 2)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("经验已满，无法继续获取，是否继续?", CallBack_BuyExp);
            }
            else
            {
                CallBack_BuyExp();
            }
        });
    }
    
    void CallBack_BuyExp()
    {
        UIRootMgr.Instance.IsLoading = true;
        // The handler is registered before the request is sent so that the reply is caught.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.BuyExp, S2C_BuyExp);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_BuyExp());
    }
    
    void S2C_BuyExp(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Unregisters the handler once the reply arrives.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.BuyExp, null);
        var buyExp = MessageBridge.Instance.S2C_BuyExp(ios);
        var nonMaxText = $"获得 经验×{buyExp.Exp}";
        LobbySceneMainUIMgr.Instance.AppendLobbyTips(nonMaxText);
        // Checked after the purchase is applied; at the cap, the actual amount is reported
        // separately from the plain gain notice.
        if (PlayerPrefsBridge.Instance.PlayerData.CurLevelExp >=
            HeroLevelUp.GetCurLevelExp((int) PlayerPrefsBridge.Instance.PlayerData.Level) * 2)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg("经验已满，无法继续获得", LobbyUIMsgType.System, false);
            LobbySceneMainUIMgr.Instance.ShowSystemMsg($"实际获得 经验×{buyExp.Exp}", LobbyUIMsgType.System, false);
        }
        else
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(nonMaxText, LobbyUIMsgType.System, false);
        }

        Init();
    }
    
    void BtnEvt_GetReward(bool getDiamond)
    {
        // Only the experience reward (false) is checked against the cap; the title holder's reward
        // skips the check.
        if (getDiamond == false &&
            PlayerPrefsBridge.Instance.PlayerData.CurLevelExp >=
            HeroLevelUp.GetCurLevelExp((int) PlayerPrefsBridge.Instance.PlayerData.Level) * 2)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("经验已满，无法继续获取，是否继续?", () =>
            {
                CallBack_GetReward(getDiamond);
            });
        }
        else
        {
            CallBack_GetReward(getDiamond);
        }
    }
    
    void CallBack_GetReward(bool getDiamond)
    {
        UIRootMgr.Instance.IsLoading = true;
        // Registers through the window's own handler method rather than GameClient.
        RegisterNetCodeHandler(NetCode_S.GetDailyCompensateIncome, S2C_GetDailyCompensateIncome);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetDailyCompensateIncome(getDiamond));
    }
    
    void S2C_GetDailyCompensateIncome(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var rsp = MessageBridge.Instance.S2C_GetDailyCompensateIncome(ios);
        // The drop's GoodsIdx chooses which of the two captions is shown.
        LobbySceneMainUIMgr.Instance.ShowDropInfo(new GoodsDrop[] {rsp.Drop},
            rsp.Drop.GoodsIdx == 4 ? "聆听了至尊心得" : "领取了至尊奖励");

        var wealthType = (GamePlayer.WealthType) rsp.Drop.GoodsIdx;
        // Only an experience drop that leaves the player at the cap gets the extra actual-amount
        // message.
        if (wealthType == GamePlayer.WealthType.Exp &&
            PlayerPrefsBridge.Instance.PlayerData.CurLevelExp >=
            HeroLevelUp.GetCurLevelExp((int) PlayerPrefsBridge.Instance.PlayerData.Level) * 2)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg($"实际获得 经验×{rsp.Drop.Amount}", LobbyUIMsgType.System, false);
        }

        Init();
    }
    #endregion
}
