/*
 * Shows the five elemental soul values and lists the matching rune-water items by tab, and lets
 * the player use one to raise those values. OpenWindow binds the view once, registers the tab,
 * mask and network handlers, and fills the list through InitRuneWater. Using an item snapshots the
 * current soul values into oldSoulDic before sending the request. The server reply then rebuilds
 * the list and values, and AdditionAni shows each element's change against that snapshot. A
 * snapshot handler keeps the soul-body tip in step while the window is open, and closing removes
 * it and reopens Window_Soul.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using NetPacket;

/// <summary>
/// 灵元培养界面
/// </summary>
public class Window_SoulDevelop : WindowBase
{
    /// <summary>
    /// Cached references to the window's widgets, looked up by name from the view once in the
    /// constructor.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_itemRuneWater;
        public UIScroller Scroller;
        public Transform RootItem;
        public Text TextJin;
        public Text TextMu;
        public Text TextShui;
        public Text TextHuo;
        public Text TextTu;
        public Button BtnMask;
        public TextButton BtnTabJin;
        public TextButton BtnTabMu;
        public TextButton BtnTabShui;
        public TextButton BtnTabHuo;
        public TextButton BtnTabOther;
        public TextButton BtnTabTu;
        public Text TextNull;
        public GameObject AttrAddition;
        public Text TextAdditionJin;
        public Text TextAdditionMu;
        public Text TextAdditionShui;
        public Text TextAdditionHuo;
        public Text TextAdditionTu;
        public GameObject TextTips;

        /// <summary>
        /// Ordered 金, 木, 水, 火, 土 so index i lines up with TextAddition[i] in AdditionAni.
        /// </summary>
        public List<Text> SoulTextList;  // 五行灵元Text界面数据
        /// <summary>
        /// Ordered so each index equals its SoulTab value, with Tu at 4 and Other at 5, unlike the
        /// field order above; SelectTab relies on this match.
        /// </summary>
        public List<TextButton> TabList; // Tab数据
        /// <summary>
        /// Same element order as SoulTextList; AdditionAni pairs the two lists by index.
        /// </summary>
        public List<Text> TextAddition;  // 属性追加Text列表

        public ViewObj(UIViewBase view)
        {
            if (null != Part_itemRuneWater)
                return;

            Part_itemRuneWater = view.GetCommon<GameObject>("Part_itemRuneWater");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItem = view.GetCommon<Transform>("RootItem");
            TextJin = view.GetCommon<Text>("TextJin");
            TextMu = view.GetCommon<Text>("TextMu");
            TextShui = view.GetCommon<Text>("TextShui");
            TextHuo = view.GetCommon<Text>("TextHuo");
            TextTu = view.GetCommon<Text>("TextTu");
            BtnMask = view.GetCommon<Button>("BtnMask");
            BtnTabJin = view.GetCommon<TextButton>("BtnTabJin");
            BtnTabMu = view.GetCommon<TextButton>("BtnTabMu");
            BtnTabShui = view.GetCommon<TextButton>("BtnTabShui");
            BtnTabHuo = view.GetCommon<TextButton>("BtnTabHuo");
            BtnTabOther = view.GetCommon<TextButton>("BtnTabOther");
            BtnTabTu = view.GetCommon<TextButton>("BtnTabTu");
            TextNull = view.GetCommon<Text>("TextNull");
            AttrAddition = view.GetCommon<GameObject>("AttrAddition");
            TextAdditionJin = view.GetCommon<Text>("TextAdditionJin");
            TextAdditionMu = view.GetCommon<Text>("TextAdditionMu");
            TextAdditionShui = view.GetCommon<Text>("TextAdditionShui");
            TextAdditionHuo = view.GetCommon<Text>("TextAdditionHuo");
            TextAdditionTu = view.GetCommon<Text>("TextAdditionTu");
            TextTips = view.GetCommon<GameObject>("TextTips");
			SoulTextList = new List<Text>();
            SoulTextList.Add(TextJin);
            SoulTextList.Add(TextMu);
            SoulTextList.Add(TextShui);
            SoulTextList.Add(TextHuo);
            SoulTextList.Add(TextTu);

            TabList = new List<TextButton>();
            TabList.Add(BtnTabJin);
            TabList.Add(BtnTabMu);
            TabList.Add(BtnTabShui);
            TabList.Add(BtnTabHuo);
            TabList.Add(BtnTabTu);
            TabList.Add(BtnTabOther);

            TextAddition = new List<Text>();
            TextAddition.Add(TextAdditionJin);
            TextAddition.Add(TextAdditionMu);
            TextAddition.Add(TextAdditionShui);
            TextAddition.Add(TextAdditionHuo);
            TextAddition.Add(TextAdditionTu);
        }

        /// <summary>
        /// Stops any scroll inertia and sets the item root's y to 0, so the list shows from the
        /// top. It then raises a zero value change so the scroller lays out its items for that
        /// position.
        /// </summary>
        public void ResetSiteScroll()
        {
            Scroller.ScrollView.StopMovement();
            var localPos = RootItem.localPosition;
            RootItem.localPosition = new Vector3(localPos.x, 0, localPos.z);
            Scroller.OnValueChange(Vector2.zero);
        }

        /// <summary>
        /// Highlights the tab whose list index equals the enum value and disables that button so
        /// the active tab can't be clicked again. Every other tab is reset to white and re-enabled,
        /// so exactly one tab stays highlighted.
        /// </summary>
        public void SelectTab(SoulTab tab)
        {
            if (null == TabList)
                return;
            for (int i = 0, iMax = TabList.Count; i < iMax; ++i)
            {
                if (i == (int)tab)
                {
                    TabList[i].TextBtn.color = TUtility.Color_Tab_Select;
                    TabList[i].enabled = false;
                }
                else
                {
                    TabList[i].TextBtn.color = Color.white;
                    TabList[i].enabled = true;
                }
            }
        }
    }

    public enum SoulTab
    { 
        Jin = 0,  //金灵元标签
        Mu = 1,   //木灵元标签
        Shui = 2, //水灵元标签
        Huo = 3,  //火灵元标签
        Tu = 4,   //土灵元标签
        Other = 5,//其他灵元标签
    }

    public class RuneWaterObj : ItemIndexObj
    {
        public Text TextItemName;
        public Text TextEffect;
        public Button BtnUse;

        public RuneWaterObj()
        { 
            
        }

        /// <summary>
        /// Skipped when View is already set, so a recycled item keeps its existing widget bindings.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (null != View)
                return;

            base.Init(view); 
            TextItemName = view.GetCommon<Text>("TextItemName");
            TextEffect = view.GetCommon<Text>("TextEffect");
            BtnUse = view.GetCommon<Button>("BtnUse");
        }

        public void InitItem (Rune rune)
        {
            // Shows the name and held count, e.g. a rune named A with CurNum 3 reads "A×3".
            TextItemName.text = string.Format("{0}×{1}", rune.Name, rune.CurNum);
            TextEffect.text = rune.Desc;
        }
    }

    /// <summary>
    /// Created on the first OpenWindow and reused on later opens.
    /// </summary>
    ViewObj mViewObj;
    /// <summary>
    /// Row objects keyed by scroll index; InitRuneWater clears it before each rebuild.
    /// </summary>
    Dictionary<int, RuneWaterObj> mItemList = new Dictionary<int, RuneWaterObj>();
    /// <summary>
    /// Copy of the rune-water items for the current tab; FreshScrollItem reads rows from it by
    /// index.
    /// </summary>
    List<Rune> mRuneWaterList; // 五行灵元列表
    /// <summary>
    /// Current tab's soul type; the server reply rebuilds the list for this type.
    /// </summary>
    Soul.SoulType mSoulType;   // 点击的灵元类型 
    /// <summary>
    /// Soul values captured just before a use request; AdditionAni subtracts these from the updated
    /// values.
    /// </summary>
    Dictionary<Soul.SoulType, int> oldSoulDic; // 操作前的五行灵元属性
    public Window_SoulDevelop()
    { 
        
    }
    /// <summary>
    /// The tab handlers are registered before the initial InitRuneWater call, so every tab is
    /// clickable as soon as the list appears. The 其他 tab uses Soul.SoulType.Max, which GetRuneWater
    /// maps to the WUXIN rune subtype.
    /// </summary>
    public void OpenWindow(Soul.SoulType soulType)
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj (mViewBase);
        }

        OpenWin();
        InitSoulInfo();
        // Re-checks the soul-body tip whenever the player gains a soul body; CloseWin removes this
        // handler.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapShotAddSoulBody, CheckSoulBodyNum);
        CheckSoulBodyNum();
        mViewObj.BtnMask.SetOnAduioClick(CloseWin);
        RegisterNetCodeHandler(NetCode_S.DevelopSoul, S2C_DevelopSoul);

        // 注册金标签事件
        mViewObj.BtnTabJin.SetOnAduioClick(() =>
        {
            InitRuneWater(Soul.SoulType.JIN, true);
        });
        // 注册木标签事件
        mViewObj.BtnTabMu.SetOnAduioClick(() =>
        {
            InitRuneWater(Soul.SoulType.MU, true);
        });
        // 注册水标签事件
        mViewObj.BtnTabShui.SetOnAduioClick(() =>
        {
            InitRuneWater(Soul.SoulType.SHUI, true);
        });
        // 注册火标签事件
        mViewObj.BtnTabHuo.SetOnAduioClick(() =>
        {
            InitRuneWater(Soul.SoulType.HUO, true);
        });
        // 注册土标签事件
        mViewObj.BtnTabTu.SetOnAduioClick(() =>
        {
            InitRuneWater(Soul.SoulType.TU, true);
        });
        // 注册其他标签事件
        mViewObj.BtnTabOther.SetOnAduioClick(() =>
        {
            InitRuneWater(Soul.SoulType.Max, true);
        });
        mSoulType = soulType;
        InitRuneWater(mSoulType, true);
    }

    /// <summary>
    /// 初始化五行灵元值显示
    /// </summary>
    void InitSoulInfo()
    {
        // Writes each element's current value into its label, e.g. "金: 12".
        var soulDic = PlayerPrefsBridge.Instance.FormatAccessor.SoulDic;
        mViewObj.TextJin.text = string.Format("金: {0}", soulDic[Soul.SoulType.JIN]);
        mViewObj.TextMu.text = string.Format("木: {0}", soulDic[Soul.SoulType.MU]);
        mViewObj.TextShui.text = string.Format("水: {0}", soulDic[Soul.SoulType.SHUI]);
        mViewObj.TextHuo.text = string.Format("火: {0}", soulDic[Soul.SoulType.HUO]);
        mViewObj.TextTu.text = string.Format("土: {0}", soulDic[Soul.SoulType.TU]);
    }


    /// <summary>
    /// 初始化符文之水面板
    /// </summary>
    /// <param name="needReset">是否需要回到顶部</param>
    void InitRuneWater(Soul.SoulType subType, bool needReset = true)
    {
        // Stores the type first, so a later server reply rebuilds the same tab.
        mSoulType = subType;
        mViewObj.SelectTab(GetSoulTab(subType));
        if (needReset)
        {
            // 恢复Scroll到顶部
            mViewObj.ResetSiteScroll();
        }

        // Fetches only the runes whose subtype matches the tab; soul types outside the switch map
        // to RuneSubType.None.
        mRuneWaterList = PlayerPrefsBridge.Instance.GetRuneWaterListCopy(GetRuneWater(subType));

        // Clears the index map before the scroller requests rows again, so no entries remain from
        // the previous list.
        Reset();
        // The scroller is given the item count and calls FreshScrollItem for each index it needs
        // to show.
        mViewObj.Scroller.Init(delegate(int n)
        {
            FreshScrollItem(n);
        }, mRuneWaterList.Count);
        // The empty-list hint is shown only when the tab has no items.
        mViewObj.TextNull.gameObject.SetActive(mRuneWaterList.Count <= 0);
    }

    /// <summary>
    /// 显示符文之水
    /// </summary>
    /// <param name="index"></param>
    public void FreshScrollItem(int index)
    {
        // Item不存在(服务器有错误）
        if (index >= mRuneWaterList.Count || null == mRuneWaterList[index])
        {
            // Logs and leaves the row unfilled when the index is out of range or the entry is
            // null.
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        RuneWaterObj item;
        // Reuses a row from the scroller's unused queue when one is available; otherwise a new row
        // is created under RootItem from the item template.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            item = (RuneWaterObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new RuneWaterObj();
            item.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_itemRuneWater));
        }
        item.Scroller = mViewObj.Scroller;
        item.Index = index;
        mViewObj.Scroller._itemList.Add(item);
        item.InitItem(mRuneWaterList[index]);

        // Copies the rune's own Idx into a local, so the button sends that item's Idx and not its
        // row position in the list.
        int tempIndex = mRuneWaterList[index].Idx;
        item.BtnUse.SetOnAduioClick(delegate()
        {
            BtnEvt_UseRuneWater(tempIndex);
        });

        // Adds the row or replaces an earlier one at the same index, so a duplicate index never
        // throws.
        if (!mItemList.ContainsKey(index))
        {
            mItemList.Add(index, item);
        }
        else
        {
            mItemList[index] = item;
        }
    }

    public void Reset()
    {
        mItemList.Clear();
    }

    /// <summary>
    /// 增加属性动画
    /// </summary>
    /// <returns></returns>
    IEnumerator AdditionAni()
    {
        // Reads the values after the server reply has updated them; oldSoulDic holds the values
        // from before the request.
        var soulDic = PlayerPrefsBridge.Instance.FormatAccessor.SoulDic;
        for (int i = 0; i < mViewObj.TextAddition.Count; ++i)
        {
            var text = mViewObj.SoulTextList[i];

            // 赋值属性变动表位置
            Vector3 pos = mViewObj.TextAddition[i].rectTransform.anchoredPosition;
            // Places the change label 6 units to the right of the value text's end. For example,
            // text at x 100 with preferred width 40 puts the label at x 146.
            mViewObj.TextAddition[i].rectTransform.anchoredPosition = new Vector3(text.rectTransform.anchoredPosition.x + text.preferredWidth + 6, pos.y, pos.z);
            int addNum = 0;
            // Row i is read as soul type i + 1. If either dictionary lacks that type, the change
            // stays 0 and the label is blanked.
            if (soulDic.ContainsKey((Soul.SoulType)(i + 1)) && oldSoulDic.ContainsKey((Soul.SoulType)(i + 1)))
            {
                addNum = soulDic[(Soul.SoulType)(i + 1)] - oldSoulDic[(Soul.SoulType)(i + 1)];
            }

            if (addNum > 0)
            {
                // Gains are shown in green with an explicit plus sign, e.g. 15 − 12 shows "+3";
                // losses already carry their minus sign and are shown in red.
                mViewObj.TextAddition[i].text = string.Format("<color=#004B06FF>+{0}</color>", addNum);
            }
            else if (addNum < 0)
            {
                mViewObj.TextAddition[i].text = string.Format("<color=#F02222FF>{0}</color>", addNum);
            }
            else
            {
                mViewObj.TextAddition[i].text = string.Empty;
            }
        }

        // Plays the change-label animation; the coroutine then waits 2 seconds and ends.
        mViewObj.AttrAddition.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// 获取符文之水类型
    /// </summary>
    /// <param name="soulType"></param>
    /// <returns></returns>
    Rune.RuneSubType GetRuneWater(Soul.SoulType soulType)
    {
        switch (soulType)
        {
            case Soul.SoulType.JIN: return Rune.RuneSubType.JIN;
            case Soul.SoulType.MU:  return Rune.RuneSubType.MU;
            case Soul.SoulType.SHUI: return Rune.RuneSubType.SHUI;
            case Soul.SoulType.HUO:  return Rune.RuneSubType.HUO;
            case Soul.SoulType.TU:   return Rune.RuneSubType.TU;
            // The 其他 tab's Max type selects the WUXIN rune subtype; any other type returns None.
            case Soul.SoulType.Max:  return Rune.RuneSubType.WUXIN;
        }

        return Rune.RuneSubType.None;
    }

    /// <summary>
    /// 获取选中的灵元Tab类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    SoulTab GetSoulTab(Soul.SoulType type)
    {
        switch (type)
        {
            case Soul.SoulType.JIN:    return SoulTab.Jin;
            case Soul.SoulType.MU:     return SoulTab.Mu;
            case Soul.SoulType.SHUI:   return SoulTab.Shui;
            case Soul.SoulType.HUO:    return SoulTab.Huo;
            case Soul.SoulType.TU:     return SoulTab.Tu;
            case Soul.SoulType.Max: return SoulTab.Other;
        }

        // Any type not listed falls back to the 金 tab.
        return SoulTab.Jin;
    }

    void CloseWin()
    {
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotAddSoulBody, CheckSoulBodyNum);
        CloseWindow();
        // Returning from this window reopens the soul main window and closes the current one.
        UIRootMgr.Instance.OpenWindow<Window_Soul>(WinName.Window_Soul, CloseUIEvent.CloseCurrent).OpenWindow();
    }

    void BtnEvt_UseRuneWater(int idx)
    {
        // Marks the UI as loading until S2C_DevelopSoul clears it.
        UIRootMgr.Instance.IsLoading = true;
        var soulDic = PlayerPrefsBridge.Instance.FormatAccessor.SoulDic;
        // A fresh copy is built for each request, so the snapshot keeps the pre-use values while
        // the live dictionary is changed by the reply.
        oldSoulDic = new Dictionary<Soul.SoulType, int>();
        foreach (var soul in soulDic)
        {
            oldSoulDic.Add(soul.Key, soul.Value);
        }
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_DevelopSoul(idx));
    }

    /// <summary>
    /// Clears the loading state, then parses the reply. needReset is false so the list is rebuilt
    /// without jumping back to the top. The value labels are rewritten before the change animation
    /// computes its deltas.
    /// </summary>
    public void S2C_DevelopSoul(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;

        var obj = MessageBridge.Instance.S2C_DevelopSoul(ios);

        InitRuneWater(mSoulType, false);
        InitSoulInfo();

        StartCoroutine(AdditionAni());

        // Each successful use counts once toward the rune-water use achievement.
        PlayerPrefsBridge.Instance.FreshAchieveProgress(AchievementAccessor.ClientCountType.UseRuneWater, 1);
        PlayerPrefsBridge.Instance.FreshPromAchieve();

        // For each soul body in the reply that the fetcher resolves, a loot message and a lobby
        // tip are shown, but only while the lobby UI exists.
        var soulbodyArry = obj.GetSoulBodys;
        for (int i = 0, iMax = soulbodyArry.Length; i < iMax; ++i)
        {
            var body = SoulBody.SoulBodyFetcher.GetSoulBodyByCopy(soulbodyArry[i]);
            if (null != body)
            {
                //发送提示消息
                var text = string.Format("获得 灵体：{0}", body.Name);
                if (null != LobbySceneMainUIMgr.Instance)
                {
                    LobbySceneMainUIMgr.Instance.ShowSystemMsg(text, LobbyUIMsgType.Loot, false);
                    LobbySceneMainUIMgr.Instance.AppendLobbyTips(text);
                }
            }
        }
    }
    /// <summary>
    /// 监听灵体数量变更
    /// </summary>
    public void CheckSoulBodyNum()
    {
        var num = PlayerPrefsBridge.Instance.FormatAccessor.GetCurEquipSoulBodys().Count;
        // Shows the tip once the equipped soul-body count reaches the limit, e.g. at 5 when the
        // limit is 5.
        mViewObj.TextTips.SetActive(num >= GameConstUtils.max_soulbody_num);
    }
}
