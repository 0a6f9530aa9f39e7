/*
 * Shows the SearchMap sub-event of the current festival: a scrolling list of commodities from the
 * sub-event's shop that can be exchanged, plus a button that opens a resource map a limited number
 * of times. OpenWindow either uses shop data already held in PlayerPrefsBridge or first pulls shop
 * buy info from the server; both paths end in Init, which fills the title, wires the buttons,
 * builds the list and scrolls to the top. The scroller calls FreshScrollItem for each index it
 * needs, reusing pooled Part_ItemExchange rows. Update refreshes the countdown and entry button
 * every 30th frame and can pull festivity info once per opening. A purchase reply rebinds the rows
 * from the commodity list already loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探矿活动
/// </summary>
public class Window_SearchMap : WindowBase
{
    /// <summary>
    /// Built on the first OpenWindow and kept for later openings, so widget lookups happen once.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Read through PlayerPrefsBridge on every access, so it always reflects the accessor currently
    /// held there.
    /// </summary>
    private FestivityAccessor mFestivityAccessor { get { return PlayerPrefsBridge.Instance.FestivityAccessor; } }
    /// <summary>
    /// Filled only by FreshItem(true); a scroller index is an index into this list.
    /// </summary>
    private List<Commodity> mCommodities = new List<Commodity>();

    /// <summary>
    /// 是否需要重新拉取
    /// </summary>
    private bool mNeedPull = false;

    /// <summary>
    /// Maps a scroller index to the row most recently bound to it; a later bind for the same index
    /// overwrites the entry, and Reset empties it before each scroller Init.
    /// </summary>
    private Dictionary<int, Part_ItemExchange> mPart_ItemExchange = new Dictionary<int, Part_ItemExchange>();

    public class ViewObj
    {
        public Transform ItemRoot;
        public TextButton BtnEnterMap;
        public Text TextEnterNum;
        public Text TextFestivalEndTime;
        public GameObject Part_ItemExchange;
        public Text TextTitle;
        public Button BtnQA;

        public UIScroller Scroller;
        public ViewObj(UIViewBase view)
        {
            ItemRoot = view.GetCommon<Transform>("ItemRoot");
            BtnEnterMap = view.GetCommon<TextButton>("BtnEnterMap");
            TextEnterNum = view.GetCommon<Text>("TextEnterNum");
            TextFestivalEndTime = view.GetCommon<Text>("TextFestivalEndTime");
            Part_ItemExchange = view.GetCommon<GameObject>("Part_ItemExchange");
            TextTitle = view.GetCommon<Text>("TextTitle");
            BtnQA = view.GetCommon<Button>("BtnQA");

            Scroller = view.GetCommon<UIScroller>("Scroller");
        }

        /// <summary>
        /// Stops any scroll inertia first, then moves ItemRoot back to y = 0 while keeping x and z,
        /// so the list shows from its first row.
        /// </summary>
        public void ResetScroll()
        {
            Scroller.ScrollView.StopMovement();
            var pos = ItemRoot.localPosition;
            ItemRoot.localPosition = new Vector3(pos.x, 0f, pos.z);
        }
    }

    /// <summary>
    /// One row of the exchange list; rows are pooled by the scroller and rebound through InitItem.
    /// </summary>
    public class Part_ItemExchange : ItemIndexObj
    {
        public Text TextGoodsName;
        public Button BtnExchange;
        public Text TextExchange;
        public Text TextLimitNum;
        public Text TextNeedGoods;

        /// <summary>
        /// Returns early when View is already set, so calling Init again on a row that already has
        /// a view does not look up its widgets a second time.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }

            base.Init(view);
            TextGoodsName = view.GetCommon<Text>("TextGoodsName");
            BtnExchange = view.GetCommon<Button>("BtnExchange");
            TextExchange = view.GetCommon<Text>("TextExchange");
            TextLimitNum = view.GetCommon<Text>("TextLimitNum");
            TextNeedGoods = view.GetCommon<Text>("TextNeedGoods");
        }

        /// <summary>
        /// Fills the row for one commodity, then picks the button state: time window first,
        /// affordability second.
        /// </summary>
        public void InitItem(Commodity commodity)
        {
            var subFestivity =
                SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                    PlayerPrefsBridge.Instance.FestivityAccessor.FestivityId);
            // A null limit string hides the limit label instead of showing an empty one.
            var limitNum = PlayerPrefsBridge.Instance.GetShopInfoLimiteNumString(commodity.Idx);
            if (limitNum != null)
            {
                TextLimitNum.gameObject.SetActive(true);
                TextLimitNum.text = limitNum;
            }
            else
            {
                TextLimitNum.gameObject.SetActive(false);
            }

            TextGoodsName.text = commodity.Name;

            // Cleared first because a reused row still holds the previous commodity's cost text,
            // which the loop below appends to.
            TextNeedGoods.text = string.Empty;
            // SellType, SellId and Number are read as parallel arrays with the same index. Money
            // costs add text only for Diamond or Gold; other wealth types add nothing.
            for (int i = 0; i < commodity.SellType.Length; i++)
            {
                var tempType = commodity.SellType[i];
                if (tempType == Loot.LootType.Money)
                {
                    var moneyType = commodity.GetCostType(commodity.SellId[i]);
                    if (moneyType == GamePlayer.WealthType.Diamond)
                    {
                        TextNeedGoods.text += string.Format("仙玉 × {0} ", commodity.Number[i]);
                    }
                    else if (moneyType == GamePlayer.WealthType.Gold)
                    {
                        TextNeedGoods.text += string.Format("灵石 × {0} ", commodity.Number[i]);
                    }
                }
                else if (tempType == Loot.LootType.Item)
                {
                    var item = Item.ItemFetcher.GetItemByCopy(commodity.SellId[i]);
                    if (item == null)
                    {
                        TDebug.LogError("参数错误");
                        // Stops here, so the time and affordability checks below do not run for
                        // this row.
                        return;
                    }

                    TextNeedGoods.text += string.Format("{0}×{1} ", item.Name, commodity.Number[i]);
                }
            }

            // Both checks use millisecond timestamps. Exchange is open from StartTime to
            // RewardEnd, both ends included; outside that range the button is disabled with a
            // status text.
            if (AppTimer.CurTimeStampMsSecond < subFestivity.StartTime)
            {
                BtnExchange.enabled = false;
                TextExchange.text = "未开始";
                TextExchange.color = TUtility.Color_Btn_Disable;
                return;
            }

            if (AppTimer.CurTimeStampMsSecond > subFestivity.RewardEnd)
            {
                BtnExchange.enabled = false;
                TextExchange.text = "活动结束";
                TextExchange.color = TUtility.Color_Btn_Disable;
                return;
            }

            // Checks every cost with CheckConsume(..., false) and stops at the first one that
            // fails. For example, with two costs where the first is affordable and the second is
            // not, tempMat ends false and the row shows 材料不足. An empty SellType leaves tempMat
            // true, so the button is enabled.
            bool tempMat = true;
            for (int i = 0; i < commodity.SellType.Length; i++)
            {
                tempMat = PlayerPrefsBridge.Instance.CheckConsume(commodity.SellType[i], commodity.SellId[i],
                    commodity.Number[i], false);
                if (tempMat == false)
                {
                    break;
                }
            }

            if (tempMat == true)
            {
                BtnExchange.enabled = true;
                TextExchange.color = Color.white;
                TextExchange.text = "兑换";
            }
            else
            {
                BtnExchange.enabled = false;
                TextExchange.color = TUtility.Color_Btn_Disable;
                TextExchange.text = "材料不足";
            }
        }
    }

    /// <summary>
    /// Sets mNeedPull so FreshTime may send one festivity pull during this opening. The purchase
    /// reply handler is registered on every opening.
    /// </summary>
    public void OpenWindow()
    {
        mNeedPull = true;
        RegisterNetCodeHandler(NetCode_S.BuyProduct, S2C_BuyProduct);
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();

        // Held shop data is used only when it is initialised and its NextRefreshTime is still in
        // the future. Otherwise ShopBuyInfo is pulled behind the loading overlay, and S2C_PullInfo
        // calls Init when the reply arrives.
        if (PlayerPrefsBridge.Instance.ShopAccessor.IsShopInit && PlayerPrefsBridge.Instance.ShopAccessor.NextRefreshTime > AppTimer.CurTimeStampMsSecond)
        {
            Init();    
        }
        else
        {
            RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ShopBuyInfo,0));
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // A missing sub-event is logged, and nothing is wired or listed.
        var subFestivity =
            SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                mFestivityAccessor.FestivityId);
        if (subFestivity == null)
        {
           TDebug.LogError("子活动不存在");
           return;
        }

        mViewObj.TextTitle.text = subFestivity.Name;
        mViewObj.BtnQA.SetOnAduioClick(BtnEvt_BtnQA);
        mViewObj.BtnEnterMap.SetOnAduioClick(BtnEvt_EnterSearchMap);
        // Passes true so the commodity list is reloaded from configuration, not reused.
        FreshItem(true);
        FreshBtnEnterMap();
        mViewObj.ResetScroll();
    }

    /// <summary>
    /// 刷新滚动器item
    /// </summary>
    /// <param name="index"></param>
    public void FreshScrollItem(int index)
    {
        // Rejects an index past the list or a null entry, logging it instead of binding a row.
        if (index >= mCommodities.Count || mCommodities[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        Part_ItemExchange tempPart_ItemExchange;
        // Takes a recycled row from the scroller's unused queue when one is available; otherwise
        // it instantiates the Part_ItemExchange template under ItemRoot and looks up its widgets.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            tempPart_ItemExchange = (Part_ItemExchange) mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            tempPart_ItemExchange = new Part_ItemExchange();
            tempPart_ItemExchange.Init(mViewObj.Scroller.GetNewObj(mViewObj.ItemRoot, mViewObj.Part_ItemExchange));
        }

        // The row gets its scroller and index and is added to _itemList, so the scroller can later
        // return it to the unused queue.
        tempPart_ItemExchange.Scroller = mViewObj.Scroller;
        tempPart_ItemExchange.Index = index;
        mViewObj.Scroller._itemList.Add(tempPart_ItemExchange);
        tempPart_ItemExchange.InitItem(mCommodities[index]);
        // The commodity id is copied into a local, so the click handler captures the id as it was
        // when the row was bound.
        int comId = mCommodities[index].Idx;
        tempPart_ItemExchange.BtnExchange.SetOnAduioClick(() => BtnEvt_ExchangeGoods(comId));

        //放待释放池子里
        if (!mPart_ItemExchange.ContainsKey(index))
        {
            // First bind for this index; a rebind replaces the stored row in the else branch.
            mPart_ItemExchange.Add(index, tempPart_ItemExchange);
        }
        else
        {
            mPart_ItemExchange[index] = tempPart_ItemExchange;
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Only forgets the index-to-row map; the rows themselves stay with the scroller.
        mPart_ItemExchange.Clear();
    }

    /// <summary>
    /// 刷新信物
    /// </summary>
    private void FreshItem(bool reset = false)
    {
        // true reloads commodities from the sub-event's shop configuration. false (after a
        // purchase) keeps the current list and only rebinds rows, so limits and affordability
        // refresh.
        if (reset)
        {
            var subFestivity =
                SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                    mFestivityAccessor.FestivityId);
            mCommodities.Clear();
            // With no shop found the method returns before Reset and Scroller.Init, leaving the
            // list emptied but the scroller not reinitialised.
            var tempShop = Shop.ShopFetcher.GetShopByCopy(subFestivity.mCommodityId);
            if (tempShop == null)
            {
                return;
            }

            for (int i = 0; i < tempShop.Commodity.Length; i++)
            {
                // Commodities that cannot be found are skipped, so the list can be shorter than
                // the shop's entries while its indices stay contiguous.
                var tempCom = Commodity.CommodityFetcher.GetCommodityByCopy(tempShop.Commodity[i]);
                if (tempCom != null)
                {
                    mCommodities.Add(tempCom);
                }
            }
        }

        Reset();
        // The scroller is given the row count and a callback that binds each index through
        // FreshScrollItem.
        mViewObj.Scroller.Init(n => { FreshScrollItem(n); }, mCommodities.Count);
    }

    private void Update()
    {
        // Refreshes time-based state only on every 30th frame instead of every frame.
        if (Time.frameCount % 30 == 0)
        {
            FreshTime();
        }
    }

    /// <summary>
    /// 刷新进入探矿按钮
    /// </summary>
    private void FreshBtnEnterMap()
    {
        // Shows used/max entries, with Condition[0] as the cap. For example, SearchMapNum 3 with
        // Condition[0] 3 shows 3/3 and disables the button. This method only disables the button;
        // enabling is done in FreshTime.
        var subFestivity =
            SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                mFestivityAccessor.FestivityId);
        mViewObj.TextEnterNum.text = string.Format("{0}/{1}", mFestivityAccessor.SearchMapNum, subFestivity.Condition[0]);
        if (mFestivityAccessor.SearchMapNum == subFestivity.Condition[0] || AppTimer.CurTimeStampMsSecond > subFestivity.EndTime)
        {
            mViewObj.BtnEnterMap.enabled = false;
            mViewObj.BtnEnterMap.TextBtn.color = TUtility.Color_Btn_Disable;
        }
    }

    /// <summary>
    /// 刷新活动时间
    /// </summary>
    private void FreshTime()
    {
        // Three states by time: before StartTime and after EndTime both disable entry with a
        // status text; in between, the remaining time is shown.
        var subFestivity =
            SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                mFestivityAccessor.FestivityId);
        if (AppTimer.CurTimeStampMsSecond < subFestivity.StartTime)
        {
            mViewObj.BtnEnterMap.enabled = false;
            mViewObj.BtnEnterMap.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.TextFestivalEndTime.text = "活动未开始";
        }
        else if (AppTimer.CurTimeStampMsSecond > subFestivity.EndTime)
        {
            mViewObj.BtnEnterMap.enabled = false;
            mViewObj.BtnEnterMap.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.TextFestivalEndTime.text = "活动已结束";
        }
        else
        {
            // Re-enables entry only while below the cap, so a button disabled at the cap stays
            // disabled.
            if (mFestivityAccessor.SearchMapNum < subFestivity.Condition[0])
            {
                mViewObj.BtnEnterMap.enabled = true;
                mViewObj.BtnEnterMap.TextBtn.color = Color.white;
            }

            // Integer division turns the remaining milliseconds into whole seconds. For example,
            // 90,500 ms left gives 90.
            var restSecond = (subFestivity.EndTime - AppTimer.CurTimeStampMsSecond) / 1000;
            mViewObj.TextFestivalEndTime.text = string.Format("活动剩余时间：{0}", TUtility.GetStringTime(restSecond));
        }

        // Once NextRefreshTime has passed, festivity info is pulled once per opening; clearing
        // mNeedPull first stops repeats on later ticks. The reply runs Init again and rebuilds the
        // list.
        if (AppTimer.CurTimeStampMsSecond > mFestivityAccessor.NextRefreshTime && mNeedPull)
        {
            mNeedPull = false;
            RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.Festivity,0));
        }
    }

    /// <summary>
    /// 进入探矿场景
    /// </summary>
    private void BtnEvt_EnterSearchMap()
    {
        // Checks map configuration, player level against the map's OpenLevel, and today's entry
        // count, in that order. Each check returns only when ShowStatus returns true.
        var subFestivity =
            SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                mFestivityAccessor.FestivityId);
        var mapData = MapData.MapDataFetcher.GetMapDataByCopy(subFestivity.Map);
        if (mapData == null)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("配置错误"))
                return;
        }

        if ((int)PlayerPrefsBridge.Instance.PlayerData.Level < mapData.OpenLevel)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("等级不足"))
                return;
        }

        // Entry is refused once the count reaches the first condition value; for example, 3
        // entries against a cap of 3 is refused.
        if (mFestivityAccessor.SearchMapNum >= subFestivity.TryGetCondition(0))
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("今日次数不足"))
                return;
        }

        // Opens the resource map window with this map's Idx and closes all other UI.
        UIRootMgr.Instance.OpenWindow<Window_ResourceMap>(WinName.Window_ResourceMap, CloseUIEvent.CloseAll)
            .OpenWindow(mapData.Idx);
    }

    /// <summary>
    /// 兑换商品
    /// </summary>
    private void BtnEvt_ExchangeGoods(int goodsIdx)
    {
        // The commodity is fetched again by id; an unknown id does nothing.
        Commodity tempCom = Commodity.CommodityFetcher.GetCommodityByCopy(goodsIdx);
        if (tempCom == null)
            return;

        // A remaining purchase limit of zero or less shows a message and sends nothing.
        int limitNum = PlayerPrefsBridge.Instance.GetShopInfoLimiteNum(tempCom.Idx);
        if (limitNum <= 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("购买次数不足", Color.black);
            return;
        }

        //先领取免费物品
        Loot.EnsureGetGoodsDrop(() => { CallBack_ExchangeGoods(tempCom.Idx, 1); }, tempCom.ComId);
    }

    /// <summary>
    /// Shows the help text stored under the desc_festivity_search_map key.
    /// </summary>
    private void BtnEvt_BtnQA()
    {
        UIRootMgr.Instance.Introduce.ShowIntroduce("desc_festivity_search_map");
    }

    /// <summary>
    /// Sends a purchase of num units of goodsId from the sub-event's shop (mCommodityId) behind the
    /// loading overlay; S2C_BuyProduct clears the overlay.
    /// </summary>
    private void CallBack_ExchangeGoods(int goodsId, int num)
    {
        var subFestivity =
            SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.SearchMap,
                mFestivityAccessor.FestivityId);
        Commodity com = Commodity.CommodityFetcher.GetCommodityByCopy(goodsId);
        if (com == null)
        {
            return;
        }

        UIRootMgr.Instance.IsLoading = true;
        TDebug.Log(string.Format("BtnEvt_Buy==goodsId:{0},{2}==StoreId:{1},num:{3}", goodsId, subFestivity.mCommodityId,
            com.Name, num));
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_BuyProduct(goodsId, subFestivity.mCommodityId, num));
    }

    /// <summary>
    /// 购买结果
    /// </summary>
    private void S2C_BuyProduct(BinaryReader ios)
    {
        // Clears the overlay, shows the received drops, then calls FreshItem without reset so the
        // rows rebind with new limits and affordability.
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_BuyProduct data = MessageBridge.Instance.S2C_BuyProduct(ios);
        MainUIMgrContainer.LobbyUI.ShowDropInfo(data.TranslateList, string.Empty);
        FreshItem();
    }

    /// <summary>
    /// 拉取信息
    /// </summary>
    private void S2C_PullInfo(BinaryReader ios)
    {
        // Shared by the shop-info pull in OpenWindow and the festivity pull in FreshTime; either
        // reply reruns the full Init.
        UIRootMgr.Instance.IsLoading = false;
        Init();
    }
}
