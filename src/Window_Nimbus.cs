/*
 * Runs the nimbus window: a single fixed tab, a challenge panel, and a popup listing the worms of
 * one configured nimbus entry. OpenWindow builds the view cache, then Init wires the exit button
 * and hands the window to Panel_ChallengeWorm. OpenWormDetail fills mWorms from config, resets the
 * index map and starts the UIScroller. The scroller then calls FreshScrollItem for each index it
 * needs, and that method takes a row from the scroller's unused queue or creates one. Rows show a
 * worm as cleared when its index is below the player's NimbusWormIndex.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Window_Nimbus : WindowBase
{
    public class ViewObj
    {
        public Button BtnExit;
        public TextButton BtnTab0;
        public Panel_ChallengeWorm Panel_ChallengeWorm;
        public GameObject RootDetailProm;
        public UIScroller Scroller;
        public Transform ItemRoot;
        public GameObject Part_ItemBugProm;
        public Button WormDetailMask;
        public ViewObj(UIViewBase view)
        {
            if (this.BtnExit != null)
                return;

            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnTab0 = view.GetCommon<TextButton>("BtnTab0");
            // The GameObject named Panel_ChallengeWorm is given a Panel_ChallengeWorm component
            // through CheckAddComponent.
            Panel_ChallengeWorm = view.GetCommon<GameObject>("Panel_ChallengeWorm").CheckAddComponent<Panel_ChallengeWorm>();
            RootDetailProm = view.GetCommon<GameObject>("RootDetailProm");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            ItemRoot = view.GetCommon<Transform>("ItemRoot");
            Part_ItemBugProm = view.GetCommon<GameObject>("Part_ItemBugProm");
            WormDetailMask = view.GetCommon<Button>("WormDetailMask");
        }

        /// <summary>
        /// Stops any inertial scrolling before snapping the item root to y = 0, so that leftover
        /// motion does not move it again.
        /// </summary>
        public void ResetScroll()
        {
            this.Scroller.ScrollView.StopMovement();
            Vector3 vec = this.ItemRoot.localPosition;
            this.ItemRoot.localPosition = new Vector3(vec.x, 0, vec.z);
        }
    }

    /// <summary>
    /// One scroller row. It is reused through the scroller's unused queue, so Init binds the view
    /// only once.
    /// </summary>
    public class Part_ItemBugProm : ItemIndexObj
    {
        public Text NameText;
        public Text PromText;
        public Text ConditionText;

        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;

            base.Init(view);

            NameText = view.GetCommon<Text>("NameText");
            PromText = view.GetCommon<Text>("PromText");
            ConditionText = view.GetCommon<Text>("ConditionText");
        }

        public void InitItem(Worm worm, int idx, int curNimbusIdx)
        {
            this.NameText.text = worm.Des;
            BookSpell spell = BookSpell.BookSpellFetcher.GetBookSpellByNoCopy(worm.BookSpell);
            this.PromText.text = string.Empty;
            // Joins every base attribute of the worm's spell into one line separated by "、", with
            // no separator before the first entry.
            for (int i = 0; i < spell.BaseAttType.Length; i++)
            {
                PromType type = spell.BaseAttType[i];
                int attVal = spell.BaseAttVal[i];
                if (this.PromText.text != string.Empty)
                {
                    this.PromText.text += string.Format("、{0}:{1}", TUtility.TryGetAttrTypeStr(type), TUtility.TryGetValOfAttr(type, attVal));
                }
                else
                {
                    this.PromText.text = string.Format("{0}:{1}", TUtility.TryGetAttrTypeStr(type), TUtility.TryGetValOfAttr(type, attVal));
                }
            }

            // With NimbusWormIndex 3, rows 0 to 2 show as cleared (green) and rows 3 onward show
            // as not cleared (red).
            if (idx < curNimbusIdx)
            {
                this.ConditionText.color = TUtility.Switch16ToColor("00451EFF");
                this.ConditionText.text = "已斩除";
            }
            else
            {
                this.ConditionText.color = TUtility.Switch16ToColor("AC0000FF");
                this.ConditionText.text = "未斩除";
            }
        }
    }

    /// <summary>
    /// One list entry, taken from matching positions of the config's Desc and BookSpell arrays.
    /// </summary>
    public class Worm
    {
        public string Des;
        public int BookSpell;
    }

    ViewObj mViewObj;

    /// <summary>
    /// The latest row shown for each worm index. A row that is reused for another index also stays
    /// under its old key.
    /// </summary>
    Dictionary<int, Part_ItemBugProm> mPart_ItemBugPromObj = new Dictionary<int, Part_ItemBugProm>();
    List<Worm> mWorms = new List<Worm>();

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();

        this.Init();
    }

    private void Init()
    {
        // Tab 0 is the only tab. It is highlighted and disabled, so it cannot be clicked.
        mViewObj.BtnTab0.TextBtn.color = Color.yellow;
        mViewObj.BtnTab0.enabled = false;
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, BtnEvt_Exit);
        mViewObj.RootDetailProm.SetActive(false);

        // The challenge panel keeps a reference to this window, which lets it call back into
        // methods such as OpenWormDetail.
        mViewObj.Panel_ChallengeWorm.Init(this);
    }

    public void FreshScrollItem(int index)
    {
        // Read on every refresh, so rows reflect the current progress each time they are shown.
        int curNimbusCount = PlayerPrefsBridge.Instance.FormatAccessor.NimbusWormIndex;
        // 上限控制
        if (index >= mWorms.Count || mWorms[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        Part_ItemBugProm item;
        // Reuses a row the scroller has queued as unused before instantiating a new one from the
        // template.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            item = (Part_ItemBugProm)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new Part_ItemBugProm();
            item.Init(mViewObj.Scroller.GetNewObj(mViewObj.ItemRoot, mViewObj.Part_ItemBugProm));
        }

        item.Scroller = mViewObj.Scroller;
        item.Index = index;
        // The row is registered with the scroller so it can later be recycled into the unused
        // queue.
        mViewObj.Scroller._itemList.Add(item);
        item.InitItem(mWorms[index], index, curNimbusCount);

        if (!mPart_ItemBugPromObj.ContainsKey(index))
        {
            mPart_ItemBugPromObj.Add(index, item);
        }
        else
        {
            mPart_ItemBugPromObj[index] = item;
        }
    }

    public void Reset()
    {
        mPart_ItemBugPromObj.Clear();
    }

    private void FreshItem()
    {
        NimbusWorm worm = NimbusWorm.NimbusWormFetcher.GetNimbusWormByCopy(GameConstUtils.id_nimbus_worm_san_shi);

        mWorms.Clear();
        // Desc and BookSpell are read at the same index, and the loop length comes from Desc.
        for (int i = 0; i < worm.Desc.Length; i++)
        {
            var worem = new Worm();
            worem.Des = worm.Desc[i];
            worem.BookSpell = worm.BookSpell[i];
            if (this.mWorms != null)
            {
                this.mWorms.Add(worem);
            }
        }

        this.Reset();
        // Gives the scroller the row count and a callback that builds or refreshes the row for
        // index n.
        mViewObj.Scroller.Init((n) =>
        {
            FreshScrollItem(n);
        }, mWorms.Count);
    }

    public void OpenWormDetail()
    {
        // The detail root is moved into the top lobby layer before it is filled and shown, so it
        // appears above other UI.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_Nimbus, mViewObj.RootDetailProm.transform, true);
        FreshItem();
        UIExtend.SetOnClick(mViewObj.WormDetailMask, CloseWormDetail);
        mViewObj.RootDetailProm.SetActive(true);
    }

    public void CloseWormDetail()
    {
        mViewObj.RootDetailProm.SetActive(false);
    }

    public void BtnEvt_Exit()
    {
        CloseWindow();
        // Passing null removes the NimbusLevelUp network handler while this window is closed.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.NimbusLevelUp, null);
        // Closes all other UI and returns to the cave chooser on its CaveInfo tab.
        var win = UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseAll);
        win.OpenWindow(WindowBig_CaveChoose.ChildTab.CaveInfo, false);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }
}
