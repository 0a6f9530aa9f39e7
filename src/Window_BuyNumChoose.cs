/*
 * Lets the player pick how many units of one commodity to buy, showing the total price as the
 * count changes. OpenWindow stores the caller's callback, looks up the commodity by index and
 * starts the count at 1; plus and minus clamp it between 1 and the given maximum. On confirm the
 * player's diamonds or gold are checked against the total. The window then closes and the callback
 * receives the commodity index and count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Window_BuyNumChoose : WindowBase
{
    public class ViewObj
    {
        public Text TextPirceTips;
        public Text TextInputNum;
        public Button BtnSub;
        public Button BtnAdd;
        public Button BtnOk;
        public Button BtnCancel;
        public Text TextNameNum;
        public ViewObj(UIViewBase view)
        {
            TextPirceTips = view.GetCommon<Text>("TextPirceTips");
            TextInputNum = view.GetCommon<Text>("TextInputNum");
            BtnSub = view.GetCommon<Button>("BtnSub");
            BtnAdd = view.GetCommon<Button>("BtnAdd");
            BtnOk = view.GetCommon<Button>("BtnOk");
            BtnCancel = view.GetCommon<Button>("BtnCancel");
            TextNameNum = view.GetCommon<Text>("TextNameNum");
        }
    }
    private ViewObj mViewObj;
    /// <summary>
    /// Called on confirm with the commodity's Idx and the chosen count.
    /// </summary>
    private Action<int, int> mChooseOver;
    private int mMaxNum;
    private int mCurNum;
    private Commodity mCurCommodity;
    public void OpenWindow(int idx, Action<int, int> chooseOver, int maxNum)
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        mChooseOver = chooseOver;
        base.OpenWin();
        Init(idx, maxNum);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }
    void Init(int idx, int maxNum)
    {
        mMaxNum = maxNum;
        mCurCommodity = Commodity.CommodityFetcher.GetCommodityByCopy(idx);
        // With no matching commodity the buttons are left unbound and no count is shown.
        if (mCurCommodity == null)
        {
            return;
        }

        UIExtend.SetOnAduioClick(mViewObj.BtnAdd, () => BtnEvt_AddNum(1));
        UIExtend.SetOnAduioClick(mViewObj.BtnSub, () => BtnEvt_AddNum(-1));
        UIExtend.SetOnAduioClick(mViewObj.BtnOk, BtnEvt_Ok);
        UIExtend.SetOnClick(mViewObj.BtnCancel, () => CloseWindow());
        FreshNum(1);
    }
    /// <summary>
    /// Sets the count and redraws; the price is the first cost entry times the count, e.g. 20 each
    /// for 3 units shows 60.
    /// </summary>
    void FreshNum(int curNum)
    {
        mCurNum = curNum;
        mViewObj.BtnSub.enabled = curNum > 1;
        mViewObj.BtnAdd.enabled = curNum < mMaxNum;
        mViewObj.TextInputNum.text = mCurNum.ToString();
        mViewObj.TextPirceTips.text = string.Format("是否花费<color=#004B06FF>{0}</color>仙玉购买", mCurCommodity.GetCostNum(0) * curNum);
        mViewObj.TextNameNum.text = string.Format("<color=#004B06FF>{0}</color>份{1}？", mCurNum, mCurCommodity.Name);
    }
    public void BtnEvt_SliderChange(float val)
    {
        // Maps a 0..1 slider value to a count by rounding: with a maximum of 10, 0.26 gives 2.6
        // and so 3.
        FreshNum(Mathf.RoundToInt(mMaxNum * val));
    }
    public void BtnEvt_AddNum(int num)
    {
        int newNum = mCurNum + num;
        // Clamping keeps the count in 1..mMaxNum; pressing minus at 1 gives 0, which is clamped
        // back to 1.
        newNum = Mathf.Clamp(newNum, 1, mMaxNum);
        mViewObj.BtnSub.enabled = newNum > 1;
        mViewObj.BtnAdd.enabled = newNum < mMaxNum;
        FreshNum(newNum);
    }
    public void BtnEvt_Ok()
    {
        //钻石数量够吗

        GamePlayer.WealthType wealth = mCurCommodity.GetCostType(0);
        int costNum = mCurCommodity.GetCostNum(0);
        // Only diamond and gold costs are checked against the player's balance, and a shortfall
        // stops only when ShowStatus returns true; other cost types go straight through.
        if (wealth == GamePlayer.WealthType.Diamond)
        {
            if (PlayerPrefsBridge.Instance.PlayerData.Diamond < costNum * mCurNum && UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
            {
                return;
            }
        }
        else if (wealth == GamePlayer.WealthType.Gold)
        {
            if (PlayerPrefsBridge.Instance.PlayerData.Gold < costNum * mCurNum && UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU))
            {
                return;
            }
        }
        // The window is closed before the callback runs, so the caller's follow-up happens with
        // this window already closed.
        CloseWindow();
        if (null != mChooseOver)
        {
            mChooseOver(mCurCommodity.Idx, mCurNum);
        }
    }
}
