/*
 * The store (商城), a two-tab window. The charge tab lists the recharges (Recharge) with their
 * price and jade; buying one goes to the platform's payment: on Android the player first chooses
 * Alipay or WeChat (Window_AndroidPay) unless a channel SDK pays, elsewhere the app store pays.
 * The tab also opens the first-charge reward. The goods tab lists the goods of the store's shop
 * (Shop, its Commodity ids) with their price; buying one asks how many (Window_BuyNumChoose), then
 * sends the purchase, and the server's reply gives the goods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class WindowBig_Store : WindowBase
{
    /// <summary>
    /// The values also serve as indexes into ViewObj's tab lists. None matches no index.
    /// </summary>
    public enum ChildTab : sbyte
    {
        None = -1,
        Charge = 0,
        Goods,
    }

    /// <summary>The shop whose goods the store sells: its row in Shop.</summary>
    private const int StoreShopId = 1;
    /// <summary>The most of one good bought at once.</summary>
    private const int MaxBuyNum = 99;

    public class ViewObj
    {
        public Button BtnExit;
        public Button BtnCharge;
        public Text TextBtnCharge;
        public Button BtnGoods;
        public Text TextBtnGoods;
        public GameObject ChargeRoot;
        public Button BtnFirstCharge;
        public Transform ChargeItemRoot;
        public GameObject Part_ItemCharge;
        public GameObject GoodsRoot;
        public Transform GoodsItemRoot;
        public GameObject Part_ItemGoods;

        public List<Text> TextBtnList;
        public List<Button> BtnTab;
        public List<GameObject> TabRoot;

        public ViewObj(UIViewBase view)
        {
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnCharge = view.GetCommon<Button>("BtnCharge");
            TextBtnCharge = view.GetCommon<Text>("TextBtnCharge");
            BtnGoods = view.GetCommon<Button>("BtnGoods");
            TextBtnGoods = view.GetCommon<Text>("TextBtnGoods");
            ChargeRoot = view.GetCommon<GameObject>("ChargeRoot");
            BtnFirstCharge = view.GetCommon<Button>("BtnFirstCharge");
            ChargeItemRoot = view.GetCommon<Transform>("ChargeItemRoot");
            Part_ItemCharge = view.GetCommon<GameObject>("Part_ItemCharge");
            GoodsRoot = view.GetCommon<GameObject>("GoodsRoot");
            GoodsItemRoot = view.GetCommon<Transform>("GoodsItemRoot");
            Part_ItemGoods = view.GetCommon<GameObject>("Part_ItemGoods");

            TextBtnList = new List<Text> { TextBtnCharge, TextBtnGoods };
            BtnTab = new List<Button> { BtnCharge, BtnGoods };
            TabRoot = new List<GameObject> { ChargeRoot, GoodsRoot };
        }

        /// <summary>The tab's button takes the select color and is disabled, and only its root shows.</summary>
        public void SelectTabBtn(ChildTab child)
        {
            for (int i = 0; i < BtnTab.Count; i++)
            {
                bool isCur = (sbyte)child == i;
                TextBtnList[i].color = isCur ? TUtility.Color_Tab_Select : Color.white;
                BtnTab[i].enabled = !isCur;
                TabRoot[i].SetActive(isCur);
            }
        }
    }

    /// <summary>A recharge: its name, price and jade, and its buy button.</summary>
    public class Part_ItemCharge : SmallViewObj
    {
        public Text TextName;
        public Text TextPrice;
        public Text TextDiamond;
        public Button BtnBuy;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextPrice = view.GetCommon<Text>("TextPrice");
            TextDiamond = view.GetCommon<Text>("TextDiamond");
            BtnBuy = view.GetCommon<Button>("BtnBuy");
        }

        public void InitItem(Recharge recharge)
        {
            TextName.text = recharge.Name;
            TextPrice.text = string.Format("¥{0}", recharge.Price);
            TextDiamond.text = recharge.DiamondAdd > 0
                ? string.Format("仙玉 × {0}，另赠{1}", recharge.Diamond, recharge.DiamondAdd)
                : string.Format("仙玉 × {0}", recharge.Diamond);
        }
    }

    /// <summary>A good: its name and price, and its buy button.</summary>
    public class Part_ItemGoods : SmallViewObj
    {
        public Text TextGoodsName;
        public Text TextCost;
        public Button BtnBuy;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            TextGoodsName = view.GetCommon<Text>("TextGoodsName");
            TextCost = view.GetCommon<Text>("TextCost");
            BtnBuy = view.GetCommon<Button>("BtnBuy");
        }

        public void InitItem(Commodity commodity)
        {
            TextGoodsName.text = commodity.Name;
            string money = commodity.GetCostType(0) == GamePlayer.WealthType.Diamond ? "仙玉" : "灵石";
            TextCost.text = string.Format("{0} × {1}", money, commodity.GetCostNum(0));
        }
    }

    private ViewObj mViewObj;
    public ChildTab CurTab;
    private List<Part_ItemCharge> mChargeItems;
    private List<Part_ItemGoods> mGoodsItems;

    /// <summary>Opens the store on the tab; with isFresh the tab's list is built again even when it is shown.</summary>
    public void OpenWindow(ChildTab childTab = ChildTab.Goods, bool isFresh = false)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (!IsOpened || isFresh)
        {
            CurTab = ChildTab.None;
        }
        OpenWin();
        RegisterNetCodeHandler(NetCode_S.BuyProduct, S2C_BuyProduct);

        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () => CloseWindow());
        UIExtend.SetOnAduioClick(mViewObj.BtnCharge, () => OpenChildWindow(ChildTab.Charge));
        UIExtend.SetOnAduioClick(mViewObj.BtnGoods, () => OpenChildWindow(ChildTab.Goods));
        UIExtend.SetOnAduioClick(mViewObj.BtnFirstCharge, BtnEvt_FirstCharge);

        OpenChildWindow(childTab);
    }

    private void OpenChildWindow(ChildTab toTab)
    {
        if (CurTab != ChildTab.None && CurTab == toTab)
        {
            return;
        }
        CurTab = toTab;
        mViewObj.SelectTabBtn(toTab);
        switch (toTab)
        {
            case ChildTab.Charge:
                FreshCharge();
                break;
            case ChildTab.Goods:
                FreshGoods();
                break;
        }
    }

    private void FreshCharge()
    {
        GameSDKBridge.Instance.InitPay();
        List<Recharge> recharges = Recharge.RechargeFetcher.GetRechargesByCopy();
        Recharge month = Recharge.RechargeFetcher.GetMonthRechargeByCopy();
        if (month != null)
        {
            recharges.Add(month);
        }
        mChargeItems = TAppUtility.Instance.AddViewInstantiate(mChargeItems, mViewObj.Part_ItemCharge, mViewObj.ChargeItemRoot, recharges.Count);
        for (int i = 0; i < recharges.Count; i++)
        {
            Recharge recharge = recharges[i];
            mChargeItems[i].InitItem(recharge);
            UIExtend.SetOnAduioClick(mChargeItems[i].BtnBuy, () => BtnEvt_Charge(recharge));
        }
    }

    private void FreshGoods()
    {
        List<Commodity> goods = new List<Commodity>();
        Shop shop = Shop.ShopFetcher.GetShopByCopy(StoreShopId);
        if (shop != null)
        {
            for (int i = 0; i < shop.Commodity.Length; i++)
            {
                Commodity commodity = Commodity.CommodityFetcher.GetCommodityByCopy(shop.Commodity[i]);
                if (commodity != null)
                {
                    goods.Add(commodity);
                }
            }
        }
        mGoodsItems = TAppUtility.Instance.AddViewInstantiate(mGoodsItems, mViewObj.Part_ItemGoods, mViewObj.GoodsItemRoot, goods.Count);
        for (int i = 0; i < goods.Count; i++)
        {
            int goodsId = goods[i].Idx;
            mGoodsItems[i].InitItem(goods[i]);
            UIExtend.SetOnAduioClick(mGoodsItems[i].BtnBuy, () => BtnEvt_Buy(goodsId));
        }
    }

    /// <summary>
    /// Pays for a recharge on the platform: on Android the channel SDK's payment, or, without a
    /// channel, the player's choice of Alipay or WeChat (the lobby's add-jade button hides until
    /// that choice closes); elsewhere the app store.
    /// </summary>
    private void BtnEvt_Charge(Recharge recharge)
    {
        if (PlatformUtils.PlatformTy != PlatformType.Android)
        {
            PurchaseMgr.Instance.CreatePayOrder(recharge.Idx, recharge.ProductID, PurchaserChannel.AppStore, null);
            return;
        }
        switch (AppSetting.ChannelGroup)
        {
            case ChannelGroupType.YiJie:
                PurchaseMgr.Instance.CreatePayOrder(recharge.Idx, recharge.ProductID, PurchaserChannel.AndroidYiJie, null);
                break;
            case ChannelGroupType.OPPO:
                PurchaseMgr.Instance.CreatePayOrder(recharge.Idx, recharge.ProductID, PurchaserChannel.AndroidOPPO, null);
                break;
            case ChannelGroupType.YingYongBao:
                PurchaseMgr.Instance.CreatePayOrder(recharge.Idx, recharge.ProductID,
                    ChannelSDKMyActivity.platform == "1" ? PurchaserChannel.AndroidYingYongBao_QQ : PurchaserChannel.AndroidYingYongBao_WX, null);
                break;
            default:
                LobbySceneMainUIMgr.Instance.SetButtonAddDiamond(false);
                UIRootMgr.Instance.OpenWindow<Window_AndroidPay>(WinName.Window_AndroidPay, CloseUIEvent.None).OpenWindow(recharge.Idx, recharge.ProductID);
                break;
        }
    }

    private void BtnEvt_FirstCharge()
    {
        UIRootMgr.Instance.OpenWindow<Window_ChargeReward>(WinName.Window_ChargeReward, CloseUIEvent.None).OpenWindow();
    }

    private void BtnEvt_Buy(int goodsId)
    {
        UIRootMgr.Instance.OpenWindow<Window_BuyNumChoose>(WinName.Window_BuyNumChoose, CloseUIEvent.None).OpenWindow(goodsId, CallBack_Buy, MaxBuyNum);
    }

    private void CallBack_Buy(int goodsId, int num)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_BuyProduct(goodsId, StoreShopId, num));
    }

    private void S2C_BuyProduct(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_BuyProduct data = MessageBridge.Instance.S2C_BuyProduct(ios);
        MainUIMgrContainer.LobbyUI.ShowDropInfo(data.TranslateList, string.Empty);
    }
}
