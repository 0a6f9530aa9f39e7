/*
 * Shows the upgrade panel for one crafting tool and runs its upgrade round trip. OpenWindow builds
 * the cached widget set once, stores the close callback and calls FreshLvUp. FreshLvUp reads the
 * tool's current entry from the player data, picks the normal or max-level layout and wires the
 * buttons. The upgrade button asks for confirmation, then sends the request and sets the loading
 * flag. The server reply clears that flag, posts a lobby message and calls FreshLvUp again, so the
 * panel shows the tool's new rank.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Window_PropLevelUp:WindowBase
{
    /// <summary>
    /// Widget references looked up from mViewBase; created on the first open and reused on every
    /// later open.
    /// </summary>
    ViewObj mViewObj;

    /// <summary>
    /// Caller-supplied callback, replaced on each OpenWindow and run by CloseWin after the window
    /// closes; it may be null.
    /// </summary>
    System.Action mCloseAction;
    public Window_PropLevelUp()
    {
    }

    /// <summary>
    /// type is cast to int to index PropLevelList, so its numeric value must be a valid index into
    /// that array.
    /// </summary>
    public void OpenWindow(AuxSkillLevel.SkillType type, System.Action closeAction)
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(this.mViewBase);
        }
        this.OpenWin();
        mCloseAction = closeAction;
        FreshLvUp(type);
    }

    public void CloseWin()
    {
        this.CloseWindow(CloseActionType.None);

        if(null != mCloseAction)
        {
            mCloseAction();
        }
    }

    /// <summary>
    /// Rebuilds the panel for one tool. The cost and realm requirement shown come from the tool's
    /// current entry in PropLevelList; the next-level entry is used only to decide whether a
    /// further level exists.
    /// </summary>
    void FreshLvUp(AuxSkillLevel.SkillType type)
    {
        var propLevelUp = PlayerPrefsBridge.Instance.PlayerData.PropLevelList[(int)type];
        PropLevelUp nextPropLevelUp = null;

        // Example: a tool at level 3, below max_prop_level, fetches the level 4 entry for its
        // type; at the cap nothing is fetched and nextPropLevelUp stays null.
        if(propLevelUp.Level < GameConstUtils.max_prop_level)
        {
            nextPropLevelUp = PropLevelUp.propLevelUpFetcher.GetPropLevelUpByCopy(propLevelUp.Level + 1, (PropLevelUp.PropLevelType)type);
        }
        // A null result, whether from the cap or a missing level entry, selects the max-level
        // layout, whose only action is the back button.
        if (null == nextPropLevelUp)
        {
            //已经是最大级别
            mViewObj.RootNormal.SetActive(false);
            mViewObj.RootMaxLevel.SetActive(true);

            mViewObj.BtnBack.SetOnAduioClick(CloseWin);    
        }
        else
        {
            // Only this layout registers the reply handler, so S2C_AuxSkillToolLevelUp receives
            // the server's AuxSkillToolLevelUp packets.
            mViewObj.RootNormal.SetActive(true);
            mViewObj.RootMaxLevel.SetActive(false);
            
            //需要升级
            RegisterNetCodeHandler(NetCode_S.AuxSkillToolLevelUp, S2C_AuxSkillToolLevelUp);
            mViewObj.BtnUpCancel.SetOnAduioClick(CloseWin);

            GamePlayer player = PlayerPrefsBridge.Instance.PlayerData; 
            PropLevelUp[] propLevelList = player.PropLevelList;

            //设置数据
            switch (type)
            {
                // Each case reads a fixed index from 0 to 4 for the title name; these indices must
                // line up with the (int)type index used above for the same tool.
                case AuxSkillLevel.SkillType.Forge:
                    mViewObj.TextTitle.text = string.Format("{0}器炉", propLevelList[0].Name);
                    mViewObj.TextEffect.text = "升阶效果：提升制造出高品质法宝的概率";
                    mViewObj.TextBtnLvUp.text = "升级器炉";
                    break;
                case AuxSkillLevel.SkillType.MakeDrug:
                    mViewObj.TextTitle.text = string.Format("{0}丹炉", propLevelList[1].Name);
                    mViewObj.TextEffect.text = "升阶效果：提升炼制丹药成功率";
                    mViewObj.TextBtnLvUp.text = "升级丹炉";
                    break;
                case AuxSkillLevel.SkillType.Mine:
                    mViewObj.TextTitle.text = string.Format("{0}矿锄", propLevelList[2].Name);
                    mViewObj.TextEffect.text = "升阶效果：提升获得高品质矿材的概率";
                    mViewObj.TextBtnLvUp.text ="升级矿锄";
                    break;
                case AuxSkillLevel.SkillType.GatherHerb:
                    mViewObj.TextTitle.text = string.Format("{0}药锄", propLevelList[3].Name);
                    mViewObj.TextEffect.text = "升阶效果：提升获得高品质草药的概率";
                    mViewObj.TextBtnLvUp.text = "升级药锄";
                    break;
                case AuxSkillLevel.SkillType.Rune:
                    mViewObj.TextTitle.text = string.Format("{0}符笔", propLevelList[4].Name);
                    mViewObj.TextEffect.text = "升阶效果：提升获得高品质符文符水的概率";
                    mViewObj.TextBtnLvUp.text = "升级符笔";
                    break;
            }

            // Shows the cost in the TextNumDiamond field; BtnEvt_AuxSkillToolLevelUp checks the
            // same Gold value against the player's Diamond.
            mViewObj.TextNumDiamond.text = propLevelUp.Gold.ToString();
            //判断升级需求
            if((int)player.Level < propLevelUp.State)
            {
                // Realm not reached: for example, a player Level of 5 against a State of 6 shows
                // the requirement in red, disables the Button component so it ignores clicks, and
                // greys the label text.
                mViewObj.TextLevelDemand.text = string.Format("<color=#F81414FF>境界需求：{0}</color>", HeroLevelUp.GetStateName(propLevelUp.State));
                mViewObj.BtnLvUp.enabled = false;
                mViewObj.TextBtnLvUp.color = TUtility.Color_Btn_Disable;
            }
            else
            {
                mViewObj.TextLevelDemand.text = string.Format("境界需求：{0}", HeroLevelUp.GetStateName(propLevelUp.State));

                // The click listener is set only when the requirement is met; the lambda captures
                // type so the confirmation refers to the tool being shown.
                mViewObj.BtnLvUp.SetOnAduioClick(() =>
                        {
                            BtnEvt_AuxSkillToolLevelUp(type);
                        }
                    );
                mViewObj.BtnLvUp.enabled = true;
                mViewObj.TextBtnLvUp.color = Color.white;

            }
            
        }
    }

    /// <summary>
    /// Rechecks the cost against the live player data at click time. Example: with 80 Diamond and a
    /// Gold cost of 100, the shortage status is shown; the method returns only when ShowStatus
    /// reports true, and otherwise it goes on to the confirmation.
    /// </summary>
    public void BtnEvt_AuxSkillToolLevelUp(AuxSkillLevel.SkillType type)
    { 
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData; 
        PropLevelUp propLevelUp = player.PropLevelList[(int)type];

        if ((int)player.Diamond < propLevelUp.Gold)
        {
            //元宝仙玉不足
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU, null))
            {
                return;
            }
        }

        // The message names the same cost read above; the default case covers type values outside
        // the five tools.
        string msg = string.Empty;
        switch (type)
        {
            case AuxSkillLevel.SkillType.Forge:
                msg = string.Format("是否花费{0}仙玉升级器炉?", propLevelUp.Gold);
                break;
            case AuxSkillLevel.SkillType.MakeDrug:
                msg = string.Format("是否花费{0}仙玉升级丹炉?", propLevelUp.Gold);
                break;
            case AuxSkillLevel.SkillType.Mine:
                msg = string.Format("是否花费{0}仙玉升级矿锄?", propLevelUp.Gold);
                break;
            case AuxSkillLevel.SkillType.GatherHerb:
                msg = string.Format("是否花费{0}仙玉升级药锄?", propLevelUp.Gold);
                break;
            case AuxSkillLevel.SkillType.Rune:
                msg = string.Format("是否花费{0}仙玉升级符笔?", propLevelUp.Gold);
                break;
            default:
                msg = string.Format("未知器具类型", propLevelUp.Gold);
                break;
        }

        // The request is sent only from the confirm callback, so cancelling the dialog sends
        // nothing.
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(msg, ()=>{
			CallBack_ToolLevelUp(type);
		});
    }

    void CallBack_ToolLevelUp(AuxSkillLevel.SkillType type)
    {
        // Sets the loading flag before sending; S2C_AuxSkillToolLevelUp clears it when the reply
        // arrives.
        UIRootMgr.Instance.IsLoading = true;
        
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AuxSkillToolLevelUp((int)type));
    }

    public void S2C_AuxSkillToolLevelUp(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_AuxSkillToolLevelUp des = MessageBridge.Instance.S2C_AuxSkillToolLevelUp(ios);

        // des.Pos is cast both to PropLevelType for the display name and to SkillType for the
        // refresh, so both enums must share a numeric value for each tool.
        string propName = EnumExtensionUtils.GetDesc((PropLevelUp.PropLevelType)des.Pos);
        MainUIMgrContainer.LobbyUI.ShowSystemMsg(
            string.Format("你的{0}升到了{1}阶", propName, TUtility.GetRankNumStr(des.Level)),
            LobbyUIMsgType.System, false);

        FreshLvUp((AuxSkillLevel.SkillType)des.Pos);
    }

    public class ViewObj
    {

        public UnityEngine.UI.Text TextEffect;
        public UnityEngine.UI.Button BtnLvUp;
        public UnityEngine.UI.Button BtnUpCancel;
        public UnityEngine.UI.Text TextNumDiamond;
        public UnityEngine.UI.Text TextTitle;
        public UnityEngine.UI.Text TextBtnLvUp;
        public UnityEngine.UI.Text TextLevelDemand;
        public GameObject RootNormal;
        public GameObject RootMaxLevel;
        public UnityEngine.UI.Button BtnBack;


        /// <summary>
        /// Fetches each widget by name from the view; every name must match an entry the view
        /// exposes through GetCommon.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            TextEffect = view.GetCommon<UnityEngine.UI.Text>("TextEffect");
            BtnLvUp = view.GetCommon<UnityEngine.UI.Button>("BtnLvUp");
            BtnUpCancel = view.GetCommon<UnityEngine.UI.Button>("BtnUpCancel");
            TextNumDiamond = view.GetCommon<UnityEngine.UI.Text>("TextNumDiamond");
            TextTitle = view.GetCommon<UnityEngine.UI.Text>("TextTitle");
            TextBtnLvUp = view.GetCommon<UnityEngine.UI.Text>("TextBtnLvUp");
            TextLevelDemand = view.GetCommon<UnityEngine.UI.Text>("TextLevelDemand");
            RootNormal = view.GetCommon<GameObject>("RootNormal");
            RootMaxLevel = view.GetCommon<GameObject>("RootMaxLevel");
            BtnBack = view.GetCommon<UnityEngine.UI.Button>("BtnBack");
        }

    }


}
