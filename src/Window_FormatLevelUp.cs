/*
 * Confirmation dialog for raising the formation one level. Init compares the current formation
 * with the one at its Next id and shows the gain in up to two attributes, the large and small rune
 * slots, the ally slots, and the next level's gold cost. Confirming sends the level-up request and
 * sets the loading state. When the FormatLevelUp reply arrives, the handler clears loading and
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
public class Window_FormatLevelUp : WindowBase
{
    private ViewObj mViewObj;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        UIExtend.SetOnAduioClick(mViewObj.BtnUpCancel, () =>
        {
            CloseWin();
        });
        UIExtend.SetOnAduioClick(mViewObj.BtnLevelUp, () =>
        {
            BtnEvt_LevelUp();
        });
        // The reply handler is registered through the window's own RegisterNetCodeHandler before
        // any request can be sent.
        RegisterNetCodeHandler(NetCode_S.FormatLevelUp, S2C_FormatLevelUp);

        Init();
    }

    private void Init()
    {
        Formation curFormat = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
    
        // Labels are filled only when a next formation exists, meaning Next is above 0 and it
        // resolves to a config entry.
        if (curFormat != null && curFormat.Next > 0)
        {
            var nextFormat = Formation.FormationFetcher.GetFormationByCopy(curFormat.Next);
            if (nextFormat == null)
            {
                return;
            }
            // Each attribute line needs that index in the type and value arrays of both
            // formations. It shows the current type with the value difference, for example
            // PromVal[0] of 100 going to 150 shows +50 after TryGetValOfAttr.
            if (curFormat.PromType.Length > 0&&nextFormat.PromType.Length>0&&curFormat.PromVal.Length>0&&nextFormat.PromVal.Length>0)
            {
                mViewObj.TextAttr0.text = string.Format("{0}<color=#004B06FF>+{1}</color>", TUtility.TryGetAttrTypeStr(curFormat.PromType[0]), TUtility.TryGetValOfAttr(curFormat.PromType[0], nextFormat.PromVal[0] - curFormat.PromVal[0]));
            }
            if (curFormat.PromType.Length > 1 && nextFormat.PromType.Length > 1 && curFormat.PromVal.Length > 1 && nextFormat.PromVal.Length > 1)
            {
                mViewObj.TextAttr1.text = string.Format("{0}<color=#004B06FF>+{1}</color>", TUtility.TryGetAttrTypeStr(curFormat.PromType[1]), TUtility.TryGetValOfAttr(curFormat.PromType[1], nextFormat.PromVal[1] - curFormat.PromVal[1]));
            }              

            // Slot gains are plain differences, for example RuneLarge going from 1 to 2 shows +1.
            mViewObj.TextAttr2.text = string.Format("大符文位<color=#004B06FF>+{0}</color>", nextFormat.RuneLarge - curFormat.RuneLarge);
            mViewObj.TextAttr3.text = string.Format("小符文位<color=#004B06FF>+{0}</color>", nextFormat.RuneSmall - curFormat.RuneSmall);
            //阵型栏位修改
            mViewObj.TextAttr4.text = string.Format("盟友位<color=#004B06FF>+{0}</color>", nextFormat.PartnerSlot - curFormat.PartnerSlot);
            // The cost shown is the next formation's GoldCost, formatted by
            // TUtility.GetLargerNumStr.
            mViewObj.TextCostGold.text = TUtility.GetLargerNumStr(nextFormat.GoldCost);
        }
    }

    public void BtnEvt_LevelUp()
    {
        // Loading is turned on here and turned off by S2C_FormatLevelUp.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FormatLevelUp());
    }

    private void S2C_FormatLevelUp(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var msg = MessageBridge.Instance.S2C_FormatLevelUp(ios);
        CloseWin();
    }

    public void CloseWin()
    {
        CloseWindow(); 
    }

    public class ViewObj
    {
        public Text TextAttr0;
        public Text TextAttr1;
        public Text TextAttr2;
        public Text TextAttr3;
        public Text TextAttr4;
        public Text TextCostGold;

        public Button BtnLevelUp;
        public Button BtnUpCancel;

        public ViewObj(UIViewBase view)
        {
            TextAttr0 = view.GetCommon<Text>("TextAttr0");
            TextAttr1 = view.GetCommon<Text>("TextAttr1");
            TextAttr2 = view.GetCommon<Text>("TextAttr2");
            TextAttr3 = view.GetCommon<Text>("TextAttr3");
            TextAttr4 = view.GetCommon<Text>("TextAttr4");
            TextCostGold = view.GetCommon<Text>("TextCostGold");
            BtnLevelUp = view.GetCommon<Button>("BtnLevelUp");
            BtnUpCancel = view.GetCommon<Button>("BtnUpCancel");
        }
    }
}
