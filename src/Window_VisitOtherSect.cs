/*
 * Lists the sects other than the one passed in and opens the chosen sect's map. OpenWindow builds
 * the cached ViewObj once, makes the mask close the window, then Init fills six slots from sect
 * values 1 to 7, skipping the value passed in. Each slot's click leads to BtnEvt_VisitOtherSect,
 * which opens Window_SectMap on a map that depends on whether the sect is the player's own.
 * CloseWin hides every slot before closing, so the next Init starts from hidden slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Window_VisitOtherSect : WindowBase
{
    #region 界面对象定义
    /// <summary>
    /// Binds the controls by name; ListSect orders the six slot wrappers 0 to 5 so Init can fill
    /// them by position.
    /// </summary>
    public class ViewObj
    {
        public Button BtnMask;
        public SectObj ItemVisitSect0;
        public SectObj ItemVisitSect1;
        public SectObj ItemVisitSect2;
        public SectObj ItemVisitSect3;
        public SectObj ItemVisitSect4;
        public SectObj ItemVisitSect5;
        public List<SectObj> ListSect;
        public ViewObj(UIViewBase view)
        {
            if (BtnMask == null)
                BtnMask = view.GetCommon<Button>("BtnMask");
            if (ItemVisitSect0 == null)
                ItemVisitSect0 = new SectObj(view.GetCommon<UIViewBase>("ItemVisitSect0"));
            if (ItemVisitSect1 == null)
                ItemVisitSect1 = new SectObj(view.GetCommon<UIViewBase>("ItemVisitSect1"));
            if (ItemVisitSect2 == null)
                ItemVisitSect2 = new SectObj(view.GetCommon<UIViewBase>("ItemVisitSect2"));
            if (ItemVisitSect3 == null)
                ItemVisitSect3 = new SectObj(view.GetCommon<UIViewBase>("ItemVisitSect3"));
            if (ItemVisitSect4 == null)
                ItemVisitSect4 = new SectObj(view.GetCommon<UIViewBase>("ItemVisitSect4"));
            if (ItemVisitSect5 == null)
                ItemVisitSect5 = new SectObj(view.GetCommon<UIViewBase>("ItemVisitSect5"));
            if (ListSect == null)
            {
                ListSect = new List<SectObj>();
                ListSect.Add(ItemVisitSect0);
                ListSect.Add(ItemVisitSect1);
                ListSect.Add(ItemVisitSect2);
                ListSect.Add(ItemVisitSect3);
                ListSect.Add(ItemVisitSect4);
                ListSect.Add(ItemVisitSect5);
            }
        }
    }
    /// <summary>
    /// Wraps one slot: a button whose Image gets the sect icon and tint, the name text, the Mark
    /// object, and the root GameObject used to show or hide the slot.
    /// </summary>
    public class SectObj
    {
        public Button BtnBg;
        public Text TextName;
        public GameObject Mark;
        public GameObject gameobject;
        public SectObj(UIViewBase view)
        {
            if (BtnBg == null)
                BtnBg = view.GetCommon<Button>("BtnBg");
            if (TextName == null)
                TextName = view.GetCommon<Text>("TextName");
            if (Mark == null)
                Mark = view.GetCommon<GameObject>("Mark");
            if (gameobject == null)
                gameobject = view.gameObject;
        }
    }
    #endregion
    ViewObj mViewObj;

    public Window_VisitOtherSect() { }
    public void OpenWindow(Sect.SectType curStaySect)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        UIExtend.SetOnClick(mViewObj.BtnMask, () =>
        {
            CloseWin();
        });
        Init(curStaySect);
    }
    public void CloseWin()
    {
        for (int i = 0, icount = mViewObj.ListSect.Count; i < icount; i++)
        {
            mViewObj.ListSect[i].gameobject.SetActive(false);
        }
        CloseWindow(CloseActionType.OpenHide);
    }
    private void Init(Sect.SectType sectType)
    {
        // Candidate sect values run 1 to 7; index is the next free slot and advances with i except
        // on the skipped value.
        int icount = 8;
        int index = 0;
        for (int i = 1; i < icount; i++, index++)
        {
            // Skipping undoes this step's index increment, so the slots stay contiguous: with
            // sectType 3, values 1 and 2 go to slots 0 and 1, value 3 is skipped, and 4 to 7 go to
            // slots 2 to 5. Seven values fit six slots only because one is skipped.
            if (i == (int)sectType)
            {
                index--;
                continue;
            }
            Sect sect = Sect.SectFetcher.GetSectByCopy((Sect.SectType)i);
            Sprite spriteIcon = GetAsset<Sprite>(SharedAsset.Instance.LoadSpritePart<Sprite>(sect.Icon));
            SectObj obj = mViewObj.ListSect[index];
            obj.BtnBg.GetComponent<Image>().sprite = spriteIcon;
            // Mark shows only on the slot of the player's own sect.
            obj.Mark.SetActive(sect.Type == PlayerPrefsBridge.Instance.PlayerData.MySect);
            obj.BtnBg.GetComponent<Image>().color = TUtility.Switch16ToColor(sect.Color);
            obj.TextName.text = Sect.GetSectName((Sect.SectType)i);
            obj.gameobject.SetActive(true);
            // Copied to a per-iteration local because a lambda capturing i would see the shared
            // loop variable, which ends at 8, on every button.
            Sect.SectType tempSect = (Sect.SectType)i;
            UIExtend.SetOnClick(obj.BtnBg, () =>
            {
                BtnEvt_VisitOtherSect(tempSect);
            });
        }
    }
    private void BtnEvt_VisitOtherSect(Sect.SectType sectType)
    {
        Sect sect = Sect.SectFetcher.GetSectByCopy(sectType);
        // Missing sect data is logged and the click does nothing.
        if (sect == null)
        {
            TDebug.Log(string.Format("获取宗门信息失败Sect:{0}", sectType));
            return;
        }
        // The player's own sect opens on its LimitMap and any other sect on its FreeMap; both
        // replace this window via CloseCurrent.
        if (sectType == PlayerPrefsBridge.Instance.PlayerData.MySect)
            UIRootMgr.Instance.OpenWindow<Window_SectMap>(WinName.Window_SectMap, CloseUIEvent.CloseCurrent).OpenWindow(sect.LimitMap, sectType);
        else
            UIRootMgr.Instance.OpenWindow<Window_SectMap>(WinName.Window_SectMap, CloseUIEvent.CloseCurrent).OpenWindow(sect.FreeMap, sectType);
    }
}
