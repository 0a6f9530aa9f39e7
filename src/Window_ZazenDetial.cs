/*
 * Shows a running sitting session: time left, per-minute income with bonuses, and a scroll of
 * description lines, with a way to end it early. OpenWindow binds ViewObj once, records isOrigin,
 * runs Init to load the lines and fill the texts, and registers the finish-reply handler. Update
 * refreshes the countdown every frame and appends one line about every 1.5 seconds through
 * TravelDes. When time runs out, or the server confirms an early finish, WindowBig_CaveChoose
 * opens on its Zazen tab in place of this window.
 */
using NetPacket;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_ZazenDetial : WindowBase
{
    #region 界面对象定义
    public class ViewObj
    {
        public Text TextSitTime;
        public Text TextBaseIncomeExp;
        public Text TextSitEffectExp;
        public Text TextBaseIncomePoten;
        public Text TextSitEffectPoten;
        public TextScrollView TextSitScrollView;
        public Button BtnSitOver;
        public ViewObj(UIViewBase view)
        {
            TextSitTime = view.GetCommon<Text>("TextSitTime");
            TextBaseIncomeExp = view.GetCommon<Text>("TextBaseIncomeExp");
            TextSitEffectExp = view.GetCommon<Text>("TextSitEffectExp");
            TextBaseIncomePoten = view.GetCommon<Text>("TextBaseIncomePoten");
            TextSitEffectPoten = view.GetCommon<Text>("TextSitEffectPoten");
            TextSitScrollView = view.GetCommon<TextScrollView>("TextSitScrollView");
            BtnSitOver = view.GetCommon<Button>("BtnSitOver");
        }
    }
    #endregion
    ViewObj mViewObj;
    bool isOriginTravel = false;
    /// <summary>
    /// Zero means the 1.5-second timer is not armed; otherwise it holds the millisecond timestamp
    /// from when it was armed.
    /// </summary>
    Int64 eventTimeCount = 0;
    List<string> mTravelDia;
    /// <summary>
    /// Next line in the 1-to-3 cycle; neither OpenWindow nor Init resets it, so the cycle resumes
    /// where it stopped.
    /// </summary>
    private int tempCount = 1;
    public Window_ZazenDetial() { }
    public void OpenWindow(bool isOrigin = false)
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);
        OpenWin();
        isOriginTravel = isOrigin;
        this.Init();
        RegisterNetCodeHandler(NetCode_S.ZazenFinish, new ServPacketHander(S2C_ZazenFinish));
    }

    void Update()
    {
        FreshTime();
        // The first frame arms the timer and returns; once 1500 ms have passed a line is appended
        // and the next frame re-arms, so lines come slightly more than 1.5 s apart.
        if(eventTimeCount == 0)
        {
            eventTimeCount = AppTimer.CurTimeStampMsSecond;
            return;
        }
        if(AppTimer.CurTimeStampMsSecond - eventTimeCount >= 1500)
        {
            eventTimeCount = 0;
            TravelDes();
        }
    }

    void TravelDes()
        {
            if(isOriginTravel)
            {
                if (mTravelDia != null && mTravelDia.Count > 0 && mTravelDia[0] != null)
                {
                    FreshTravelMsg("　　" + mTravelDia[0]);
                    isOriginTravel = false;
                }
            }
            else
            {
                if (mTravelDia != null && mTravelDia.Count > 1)
                {
                    FreshTravelMsg("　　" + mTravelDia[tempCount]);
                    tempCount++;
                    if(tempCount > 3)
                    {
                        tempCount = 1;
                    }
                }
            }
        }

    public void FreshTravelMsg(string msg)
    {
            mViewObj.TextSitScrollView.AppendTextNewLine(msg);
            mViewObj.TextSitScrollView.MoveBottom();
    }
    void Init()
    {
        // Lines desc_zazen0 to desc_zazen3 are fetched once and kept for later opens.
        if (mTravelDia == null)
        {
            mTravelDia = new List<string>();
            string key = "desc_zazen";
            for (int i = 0; i < 4; i++)
            {
                string str = LobbyDialogue.GetDescStr(key + i.ToString());
                mTravelDia.Add(str);
            }
        }
        if(isOriginTravel)
        {
            mViewObj.TextSitScrollView.AppendText(string.Empty, true);
        }
        else
        {
            mViewObj.TextSitScrollView.AppendText(string.Empty, true);
            for (int i = 1; i < 4; i++)
            {
                FreshTravelMsg("　　" + mTravelDia[tempCount]);
                tempCount++;
                if (tempCount > 3)
                {
                    tempCount = 1;
                }
            }
        }

        int caveLV = (int)PlayerPrefsBridge.Instance.PlayerData.CaveLevel;
        Cave cave = Cave.CaveFetcher.GetCaveByCopy(caveLV);
        int heroLV = (int)PlayerPrefsBridge.Instance.PlayerData.Level;
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(heroLV);
        mViewObj.TextBaseIncomeExp.text = string.Format("经验: {0}/分钟", levelUp.AutoExp + cave.BaseExp);
        mViewObj.TextBaseIncomePoten.text = string.Format("潜能: {0}/分钟", levelUp.AutoPotential + cave.BasePotential);
        int addPercent = 0;
        // Only an item of the Zazen effect type counts, and its EffectMisc[0] becomes the added
        // percent; an index of 0 or less, a missing item or another type leaves it at 0.
        if (PlayerPrefsBridge.Instance.GetExercise().ZazenUseItemIdx > 0)
        {
            Item item = Item.ItemFetcher.GetItemByCopy(PlayerPrefsBridge.Instance.GetExercise().ZazenUseItemIdx);
            if (item != null && item.EffectType == Item.ItemEffectType.Zazen)
            {
                addPercent = item.EffectMisc[0];
            }
        }
        int luk = PlayerPrefsBridge.Instance.PlayerData.GetPromTypeNum(PromType.Luk);
        bool isvip = PlayerPrefsBridge.Instance.PlayerData.IsVip();
        mViewObj.TextSitEffectExp.text = string.Format("经验加成: {0}%", GameUtils.GetPercentZazenAddition(cave.PercentExp, luk, addPercent, isvip).ToFloat_100());
        mViewObj.TextSitEffectPoten.text = string.Format("潜能加成: {0}%", GameUtils.GetPercentZazenAddition(cave.PercentPotential, luk, addPercent, isvip).ToFloat_100());

        UIExtend.SetOnAduioClick(mViewObj.BtnSitOver, () =>
        {
            BtnEvt_ZazenFinish();
        });

        if (!Window_Guide.IsStepFinished(GuideStepNum._23.ToInt()))
        {
            // Guide step 23 points at the countdown text, with no button and an empty callback.
            Window_Guide.CheckGuide(GuideStepNum._23.ToInt(), mViewObj.TextSitTime.transform, null, () => { });
        }
    }
    void FreshTime()
    {
        // Milliseconds left = start + max length - now: start 1,000,000, max 28,800,000 and now
        // 10,000,000 give 19,800,000 ms, shown as 19,800 seconds.
        Int64 leftTime = PlayerPrefsBridge.Instance.GetCurSitStartTime() + (Int64)GameConstUtils.max_zazen_time - (Int64)AppTimer.CurTimeStampMsSecond;
        // Once the full session length has passed, WindowBig_CaveChoose opens instead of a
        // negative time being shown.
        if (leftTime < 0)
        {
            UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseCurrent).OpenWindow(WindowBig_CaveChoose.ChildTab.Zazen, false);
            return;
        }
        mViewObj.TextSitTime.text = TUtility.TimeSecondsToDayStr_LCD((int)leftTime / 1000);
    }
    public void BtnEvt_BtnUseMedicine()
    {
        // No callback is passed, so an item chosen here is not acted on in this window.
        UIRootMgr.Instance.OpenWindow<Window_MedicineUse>(WinName.Window_MedicineUse).OpenWindow(Item.ItemEffectType.Zazen, null);
    }
    public void BtnEvt_ZazenFinish()
    {
        // Only the confirm action of the prompt sends the finish request.
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否提前结束打坐？",()=>
            {
                CallBack_ZazenFinish();
            });
    }
    void CallBack_ZazenFinish()
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ZazenFinish());
    }
    public void S2C_ZazenFinish(BinaryReader ios)
    {
        S2C_ZazenFinish packet = MessageBridge.Instance.S2C_ZazenFinish(ios);
        UIRootMgr.Instance.IsLoading = false;
        MainUIMgrContainer.LobbyUI.ShowSystemMsg("打坐已结束", 3, LobbyUIMsgType.System, false);
        UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseCurrent).OpenWindow(WindowBig_CaveChoose.ChildTab.Zazen, false);
    }
}
