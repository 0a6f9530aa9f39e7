/*
 * Runs a highlight around eight partner name slots, stops on a given NPC, then hides itself and
 * runs a callback. OpenWindow builds ViewObj once and calls Init, which stores the callback, fills
 * the names from the level's partner group, finds npcId's slot and starts RandomAnimation. The
 * coroutine steps a highlight around the ring and copies each highlighted name into the centre
 * item NPCItemC. It speeds up first, then runs a fixed 11-step tail that lands on the target slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_VisitPartner : WindowBase
{
    ViewObj mViewObj;
    #region 界面对象定义
    public class NpcObj
    {
        public Text TextName;
        public Image Bg;
        public NpcObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            Bg = view.GetCommon<Image>("Bg");
        }
    }
    public class ViewObj
    {
        public NpcObj NPCItem0;
        public NpcObj NPCItem1;
        public NpcObj NPCItem2;
        public NpcObj NPCItem3;
        public NpcObj NPCItem4;
        public NpcObj NPCItem5;
        public NpcObj NPCItem6;
        public NpcObj NPCItem7;
        /// <summary>
        /// NPCItemC is the centre display and is left out of ListNPCItem, so the ring has exactly
        /// eight entries, indexed 0 to 7.
        /// </summary>
        public NpcObj NPCItemC;
        public List<NpcObj> ListNPCItem;
        public ViewObj(UIViewBase view)
        {
            NPCItem0 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem0"));
            NPCItem1 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem1"));
            NPCItem2 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem2"));
            NPCItem3 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem3"));
            NPCItem4 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem4"));
            NPCItem5 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem5"));
            NPCItem6 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem6"));
            NPCItem7 = new NpcObj(view.GetCommon<UIViewBase>("NPCItem7"));
            NPCItemC = new NpcObj(view.GetCommon<UIViewBase>("NPCItemC"));
            ListNPCItem = new List<NpcObj>();
            ListNPCItem.Add(NPCItem0);
            ListNPCItem.Add(NPCItem1);
            ListNPCItem.Add(NPCItem2);
            ListNPCItem.Add(NPCItem3);
            ListNPCItem.Add(NPCItem4);
            ListNPCItem.Add(NPCItem5);
            ListNPCItem.Add(NPCItem6);
            ListNPCItem.Add(NPCItem7);
        }
    }
    #endregion
    List<NpcObj> mListNPCItem;
    Action mCallBack;
    /// <summary>
    /// Colour of the highlighted slot; the slot it leaves is reset to white.
    /// </summary>
    Color mTurnColor = new Color(0.2f, 0.7882353f, 0.17254902f);
    int mCurIndex;
    public Window_VisitPartner() { }

    public void OpenWindow(int npcId, int level, Action callBack)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init(npcId, level, callBack);
    }
    private void Init(int npcId, int level, Action callBack)
    {
        mCallBack = callBack;
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_Partner, transform, false);
        gameObject.SetActive(true);
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        mListNPCItem = mViewObj.ListNPCItem;
        mViewObj.NPCItemC.TextName.fontSize = 70;
        mViewObj.NPCItemC.TextName.text = "？";
        mViewObj.NPCItemC.TextName.rectTransform.anchoredPosition = new Vector3(0, -12.8f);
        PartnerGroup partnerGroup = PartnerGroup.PartnerGroupFetcher.GetPartnerGroupByCopy(level);
        Partner partner = null;
        int index = 0;
        // NpcList needs at least eight entries; if npcId is not among them, index stays 0 and the
        // animation stops on slot 0.
        for (int i = 0; i < mListNPCItem.Count; i++)
        {
            partner = Partner.PartnerFetcher.GetPartnerByCopy(partnerGroup.NpcList[i]);
            mListNPCItem[i].TextName.text = partner.Name;
            mListNPCItem[i].Bg.color = Color.white;
            if (partnerGroup.NpcList[i] == npcId)
            {
                index = i;
            }
        }
        StartCoroutine(RandomAnimation(index));
    }
    IEnumerator RandomAnimation(int index)
    {
        yield return new WaitForSeconds(0.5f);
        NpcObj lastObj = null;
        float time = 0.4f;
        mCurIndex = 0;
        mViewObj.NPCItemC.TextName.fontSize = 40;
        mViewObj.NPCItemC.TextName.rectTransform.anchoredPosition = new Vector3(0, -24);
        // length makes the first loop end three slots before the target: with index 5, length is
        // 11 and the last step is 10 % 8 = 2; with index 1, length is 15 and the last step is 14 %
        // 8 = 6.
        int length = mListNPCItem.Count + ((index >= 2) ? (index - 2) : (index + mListNPCItem.Count - 2));
        for (int i = 0; i < length; i++)
        {
            if (i > 7)
            {
                mCurIndex = i % 8;
            }
            else
            {
                mCurIndex = i;
            }
            // The delay drops by 0.08 while above 0.15, so steps wait 0.32, 0.24, 0.16, then about
            // 0.08 each.
            if (time > 0.15f)
            {
                time -= 0.08f;
            }
            mListNPCItem[mCurIndex].Bg.color = mTurnColor;
            mViewObj.NPCItemC.TextName.text = mListNPCItem[mCurIndex].TextName.text;
            if (lastObj != null)
            {
                lastObj.Bg.color = Color.white;
            }
            lastObj = mListNPCItem[mCurIndex];
            yield return new WaitForSeconds(time);
        }
        // The tail starts one slot after the first loop and takes 11 steps, ending on index: for
        // index 5 it visits 3, 4, 5, 6, 7, 0, 1, 2, 3, 4, 5.
        mCurIndex++;
        for (int i = 0; i < 11; i++)
        {
            // The delay grows by 0.08 only on a step where the index wraps past 7, and only while
            // below 0.4, so the ring slows at each wrap.
            if (mCurIndex > 7 && time < 0.4f)
            {
                time += 0.08f;
            }
            if (mCurIndex > 7)
            {
                mCurIndex = mCurIndex % 8;
            }
            mListNPCItem[mCurIndex].Bg.color = mTurnColor;
            mViewObj.NPCItemC.TextName.text = mListNPCItem[mCurIndex].TextName.text;
            if (lastObj != null)
            {
                lastObj.Bg.color = Color.white;
            }
            lastObj = mListNPCItem[mCurIndex];
            yield return new WaitForSeconds(time);
            mCurIndex++;
        }
        // The final slot keeps its highlight through this pause, since lastObj is not reset after
        // the loop.
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
        if (mCallBack != null)
        {
            mCallBack();
        }
    }
}
