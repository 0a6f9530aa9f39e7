/*
 * Shows which relationship results a partner group unlocks. For a group level it looks up the
 * group's relation entries, each naming a result and its required partners, and paints the partner
 * slots and result slots of a popup. OpenWindow builds the ViewObj widget cache once, opens the
 * window, then runs Init, so the cache exists before Init touches its lists. Init walks all
 * required partners with one running slot counter. It tints each partner slot and shows a result's
 * name only when every partner that result needs qualifies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Window_Relationship : WindowBase
{
    /// <summary>
    /// Widget cache created on the first OpenWindow call and reused on later openings.
    /// </summary>
    private Window_Relationship.ViewObj mViewObj;

    public Window_Relationship()
    {
    }

    public void OpenWindow(int groupLevel)
    {
        if (this.mViewObj == null)
        {
            this.mViewObj = new Window_Relationship.ViewObj(this.mViewBase);
        }
        // Init must follow the cache creation above, since it reads every list in mViewObj.
        this.OpenWin();
        this.Init(groupLevel);
    }

    private void Init(int groupLevel)
    {
        // Clicking the mask closes the window with no extra close action.
        UIExtend.SetOnClick(this.mViewObj.BtnMask, delegate
        {
            this.CloseWindow(CloseActionType.None);
        });
        PartnerGroup partnerGroupByCopy = PartnerGroup.PartnerGroupFetcher.GetPartnerGroupByCopy(groupLevel);
        PartnerAccessor partnerAccessor = PlayerPrefsBridge.Instance.PartnerAccessor;
        int[] relation = partnerGroupByCopy.Relation;
        // Running partner-slot index shared across all relation entries, unlike i, which indexes
        // result slots; with two entries of two partners each, num goes 0 to 3 while i goes 0 to
        // 1.
        int num = 0;
        for (int i = 0; i < relation.Length; i++)
        {
            Child childByCopy = Child.ChildFetcher.GetChildByCopy(relation[i]);
            // Starts true for each entry and, once any partner fails, stays false for the rest of
            // that entry.
            bool flag = true;
            int j = 0;
            while (j < childByCopy.Condition.Length)
            {
                Partner partnerByCopy = Partner.PartnerFetcher.GetPartnerByCopy(childByCopy.Condition[j]);
                this.mViewObj.NameList[num].text = partnerByCopy.Name;
                // A partner qualifies only when the player owns it, its Score is at least
                // max_partner_score and its state is not Lock; any other case greys its slot.
                if (partnerAccessor.PartnerInfos.ContainsKey(partnerByCopy.Idx))
                {
                    if (partnerAccessor.PartnerInfos[partnerByCopy.Idx].Score < GameConstUtils.max_partner_score || partnerAccessor.PartnerInfos[partnerByCopy.Idx].MPartnerState == PartnerInfo.PartnerState.Lock)
                    {
                        flag = false;
                        this.mViewObj.BgList[num].color = TUtility.Color_Btn_Disable;
                    }
                    else
                    {
                        this.mViewObj.BgList[num].color = Color.white;
                    }
                }
                else
                {
                    flag = false;
                    this.mViewObj.BgList[num].color = TUtility.Color_Btn_Disable;
                }
                // The result slot is rewritten after every partner, so its final state reflects
                // all partners of the entry: if the first partner qualifies and the second does
                // not, the name shown after the first is cleared after the second.
                if (flag)
                {
                    this.mViewObj.NullList[i].gameObject.SetActive(false);
                    this.mViewObj.ResultList[i].text = childByCopy.Name;
                }
                else
                {
                    this.mViewObj.NullList[i].gameObject.SetActive(true);
                    this.mViewObj.ResultList[i].text = string.Empty;
                }
                j++;
                num++;
            }
        }
    }

    /// <summary>
    /// Holds widgets looked up by name, plus lists that order them so a list index matches the slot
    /// number in the name.
    /// </summary>
    public class ViewObj
    {
        public Button BtnMask;

        public Text TextName0;

        public Text TextName1;

        public Text TextName2;

        public Text TextName3;

        public GameObject TexNull0;

        public GameObject TexNull1;

        public Text TextResult0;

        public Text TextResult1;

        public Image NPCItem0;

        public Image NPCItem1;

        public Image NPCItem2;

        public Image NPCItem3;

        /// <summary>
        /// Partner name slots, indexed by the running counter num in Init; BgList is parallel to
        /// it.
        /// </summary>
        public List<Text> NameList;

        public List<Image> BgList;

        /// <summary>
        /// Result placeholder and result text slots, indexed by relation entry i in Init;
        /// ResultList is parallel to it.
        /// </summary>
        public List<GameObject> NullList;

        public List<Text> ResultList;

        public ViewObj(UIViewBase view)
        {
            this.BtnMask = view.GetCommon<Button>("BtnMask");
            this.TextName0 = view.GetCommon<Text>("TextName0");
            this.TextName1 = view.GetCommon<Text>("TextName1");
            this.TextName2 = view.GetCommon<Text>("TextName2");
            this.TextName3 = view.GetCommon<Text>("TextName3");
            this.TexNull0 = view.GetCommon<GameObject>("TexNull0");
            this.TexNull1 = view.GetCommon<GameObject>("TexNull1");
            this.TextResult0 = view.GetCommon<Text>("TextResult0");
            this.TextResult1 = view.GetCommon<Text>("TextResult1");
            this.NPCItem0 = view.GetCommon<Image>("NPCItem0");
            this.NPCItem1 = view.GetCommon<Image>("NPCItem1");
            this.NPCItem2 = view.GetCommon<Image>("NPCItem2");
            this.NPCItem3 = view.GetCommon<Image>("NPCItem3");
            this.NameList = new List<Text>();
            this.NameList.Add(this.TextName0);
            this.NameList.Add(this.TextName1);
            this.NameList.Add(this.TextName2);
            this.NameList.Add(this.TextName3);
            this.BgList = new List<Image>();
            this.BgList.Add(this.NPCItem0);
            this.BgList.Add(this.NPCItem1);
            this.BgList.Add(this.NPCItem2);
            this.BgList.Add(this.NPCItem3);
            this.NullList = new List<GameObject>();
            this.NullList.Add(this.TexNull0);
            this.NullList.Add(this.TexNull1);
            this.ResultList = new List<Text>();
            this.ResultList.Add(this.TextResult0);
            this.ResultList.Add(this.TextResult1);
        }
    }
}
