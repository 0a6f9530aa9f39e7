/*
 * Shows one partner visit event and sends the player's chosen way of finishing it to the server.
 * Init fills the labels from the accessor's current visit event and NPC, and wires the left button
 * to the Default way and the right button to the Normal way. The Normal way first compares the
 * player's items or wealth with the event's Num and may stop at a warning box. Both ways then set
 * the loading flag, register S2C_FinishVisitTask and send the request. The reply clears loading,
 * reports the gained score and closes the panel through the parent window, so Init must run before
 * any click.
 */
using System.IO;
using static GamePlayer;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Events;

public class Panel_VisitEvent : MonoBehaviour
{
    /// <summary>
    /// Holds the UI references, each looked up once by name from the UIViewBase on this object.
    /// </summary>
    public class ViewObj
    {
        public Text TextName;		// 右边名字
        public Text TextFriendliness;		// 友情度
        public Button BtnL;		// 拜见按钮
        public Button BtnR;		// 拜见目的按钮
        public Text TextAddNormal;		// 友情度
        public Text TextContent;		// 探望内容
        public Text TextAddSpecial;		// 探望礼品增加内容
        public Text TextBtnR;		// 探望目的
        public Text TextBtnL;
        public ViewObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            TextFriendliness = view.GetCommon<Text>("TextFriendliness");
            BtnL = view.GetCommon<Button>("BtnL");
            BtnR = view.GetCommon<Button>("BtnR");
            TextAddNormal = view.GetCommon<Text>("TextAddNormal");
            TextContent = view.GetCommon<Text>("TextContent");
            TextAddSpecial = view.GetCommon<Text>("TextAddSpecial");
            TextBtnR = view.GetCommon<Text>("TextBtnR");
            TextBtnL = view.GetCommon<Text>("TextBtnL");
        }
    }

    /// <summary>
    /// The value is sent to the server as a byte, so None is 0, Default is 1 and Normal is 2;
    /// reordering these changes what is sent.
    /// </summary>
    public enum FinishWay
    {
        None,
        Default,
        Normal,
    }

    Panel_VisitEvent.ViewObj mViewObj;
    PartnerEvent CurPartnerEvent;
    Partner CurPartner;
    Window_Partner FatherWindow;

    public void Init(Window_Partner fatherWindow, PartnerAccessor partnerAcessor)
    {
        // The view lookup runs only on the first Init; later calls reuse it and only refresh the
        // event, partner and labels.
        if (mViewObj == null)
        {
            mViewObj = new Panel_VisitEvent.ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        PartnerEvent n = PartnerEvent.PartnerEventFetcher.GetPartnerEventByCopy(partnerAcessor.CurVisitEvent);
        CurPartner = Partner.PartnerFetcher.GetPartnerByCopy(partnerAcessor.CurVisitNpc);
        CurPartnerEvent = n;
        FatherWindow = fatherWindow;
        mViewObj.TextName.text = CurPartner.Name;
        // Friendliness comes from the stored PartnerAccessor, not the one passed in, and shows as
        // score over the maximum, for example 30/max.
        int num = PlayerPrefsBridge.Instance.PartnerAccessor.GetNpcScore(CurPartner.Idx);
        mViewObj.TextFriendliness.text = string.Format("友情: {0}/{1}", num, GameConstUtils.max_partner_score);
        mViewObj.TextContent.text = n.Desc;
        mViewObj.TextBtnL.text = LobbyDialogue.GetDescStr("desc_partner_btnName");
        // 如果是战斗类型的，判断一下是否可以探望
        if (n.Type == PartnerEvent.PartnerEventType.ToBattle && !partnerAcessor.isBattleEventFinished)
        {
            // Only the Button component is turned off, so clicks are ignored while the battle
            // event is unfinished and the label reads in progress in the disabled colour.
            mViewObj.BtnR.enabled = false;
            mViewObj.TextBtnR.text = "进行中";
            mViewObj.TextBtnR.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            mViewObj.BtnR.enabled = true;
            mViewObj.TextBtnR.text = n.BtnName;
            mViewObj.TextBtnR.color = Color.white;
        }
        // The left label shows the fixed default score and the right label shows the event's own
        // Score.
        mViewObj.TextAddNormal.text = string.Format("友情度增加{0}点", GameConstUtils.num_default_score_visit);
        mViewObj.TextAddSpecial.text = string.Format("友情度增加{0}点", n.Score);
        UIExtend.SetOnAduioClick(mViewObj.BtnL, () => BtnEvt_FinishPartnerTask(FinishWay.Default));
        UIExtend.SetOnAduioClick(mViewObj.BtnR, () => BtnEvt_FinishPartnerTask(FinishWay.Normal));
    }


    void BtnEvt_FinishPartnerTask(Panel_VisitEvent.FinishWay finishType)
    {
        // Only the Normal way is checked; Default always goes straight to the request.
        if (finishType == FinishWay.Normal)
        {
            // 说明这时钱或者道具不够
            switch (CurPartnerEvent.Type)
            {
                case PartnerEvent.PartnerEventType.ToItem:
                     // 道具
                    if (PlayerPrefsBridge.Instance.GetItemNum(CurPartnerEvent.Misc) < CurPartnerEvent.Num)
                    {
                        if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU))
                        {
                            return;
                        }
                    }
                    break;
                case PartnerEvent.PartnerEventType.ToMoney: // 钱
                    // For money events Misc is read as a WealthType; types not listed here, and
                    // event types other than item and money, pass without any check.
                    switch ((GamePlayer.WealthType)CurPartnerEvent.Misc)
                    {
                        case WealthType.Diamond:
                            if ((int)PlayerPrefsBridge.Instance.PlayerData.Diamond < CurPartnerEvent.Num)
                            {
                                if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
                                {
                                    return;
                                }
                            }
                            break;
                        case WealthType.Gold:
                            if ((int)PlayerPrefsBridge.Instance.PlayerData.Gold < CurPartnerEvent.Num)
                            {
                                if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU))
                                {
                                    return;
                                }
                            }
                            break;
                        case WealthType.Potentail:
                            if ((int)PlayerPrefsBridge.Instance.PlayerData.Potential < CurPartnerEvent.Num)
                            {
                                if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_QIAN_NENG_BU_ZU))
                                {
                                    return;
                                }
                            }
                            break;
                    }
                    break;
            }
        }
        // Loading stays on until the finish reply clears it.
        UIRootMgr.Instance.IsLoading = true;
        // The handler is registered again on every click before the request goes out.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.FinishVisitTask, S2C_FinishVisitTask); //注册完任务，得到反馈
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FinishVisitTask((byte)finishType));
    }

    #region server Oper

    void S2C_FinishVisitTask(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var ccc = MessageBridge.Instance.S2C_FinishVisitTask(ios);
        // The score shown is the one the server reports, not the event's Score.
        MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("你与{0}的友情度增加了{1}点", CurPartner.Name, ccc.Score), LobbyUIMsgType.Loot, false);
        FatherWindow.CloseEventPanel();
    }

    /// <summary>
    /// Clears loading, reads the reply, then registers null for GetVisitTask so this reply is no
    /// longer handled.
    /// </summary>
    void S2C_GetVisitTask(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var ccc = MessageBridge.Instance.S2C_GetVisitTask(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetVisitTask, null); //要完任务，收到反馈，移除监听
    }

    #endregion server Oper
}
