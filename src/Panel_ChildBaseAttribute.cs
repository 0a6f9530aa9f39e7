/*
 * Fills a child's basic info panel: birth, disposition, fate and nature names, a spirit-root line
 * derived from the fate record, and eleven attribute lines. OpenPanel shows the panel, builds the
 * widget cache on the first call only, then InitChildInfo reads each value from ChildData and the
 * config fetchers and writes it into the cached Text widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_ChildBaseAttribute : MonoBehaviour
{
    private ViewObj mViewObj;

    public void OpenPanel(ChildData data)
    {
        gameObject.SetActive(true);
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        InitChildInfo(data);
    }

    void InitChildInfo(ChildData data)
    {
        // Each lookup may return null; the display lines below fall back to an "unknown" caption
        // instead of failing.
        ChildResult birth = ChildResult.ChildResultFetcher.GetChildResultByCopy(data.BirthIdx);
        ChildResult fate = ChildResult.ChildResultFetcher.GetChildResultByCopy(data.FateIdx);
        ChildResult disposition = ChildResult.ChildResultFetcher.GetChildResultByCopy(data.DispositionIdx);
        ChildNature nt = ChildNature.ChildNatureFetcher.GetChildNatureByCopy(data.NatureIdx);
        mViewObj.TextBirth.text = string.Format("出生：{0}", birth == null ? "未知" : birth.Name);
        mViewObj.TextDisposition.text = string.Format("心性：{0}", disposition == null ? "未知" : disposition.Name);
        mViewObj.TextFate.text = string.Format("命格：{0}", fate == null ? "未知" : fate.Name);
        mViewObj.TextNature.text = string.Format("性格：{0}", nt == null ? "未知" : nt.Name);

        string soulStr = string.Empty;
        // Spirit roots come only from the fate record, evaluated against the child's battle value;
        // with no fate the line stays empty and gets the fallback below.
        if (fate != null)
        {
            Soul soul;
            //获取灵根
            Dictionary<Soul.SoulType, int> soulDic = fate.GetSoulValueDic(data.GetBattleValue());

            foreach (var item in soulDic)
            {
                Soul.SoulType stype = item.Key;
                soul = Soul.SoulFetcher.GetSoulByCopy(stype);
                // The value's quality index picks the name from NameList; an index past the end
                // gives an empty name, and the colour uses the index minus one.
                int qualityIndex = soul.GetValueIndex(soulDic[stype]);

                string tempStr = qualityIndex < soul.NameList.Length ? soul.NameList[qualityIndex] : string.Empty;
                tempStr = TUtility.GetTextByQuality(stype.GetDesc() + tempStr, qualityIndex - 1);

                // The first entry gets the label and two trailing spaces; later entries are
                // appended straight after it, e.g. label, then root A, then root B.
                if(soulStr != string.Empty)
                {
                    soulStr += tempStr;
                }
                else
                {
                    soulStr += string.Format("灵根：{0}  ", tempStr);
                }
            }
        }
        // Also covers a fate whose soul dictionary is empty.
        if(soulStr == string.Empty)
        {
            soulStr = "未知灵根";
        }

        mViewObj.TextSoul.text = soulStr;

        //属性
        
        PromType[] promType = new PromType[]
            {
                PromType.Str,
                PromType.Mana,
               PromType.Con, 
               PromType.Vit, 
               PromType.Mind , 

               PromType.Hit, 
               PromType.Dodge, 
               PromType.Crit, 
               PromType.Resilience,
               PromType.Broken, 
               PromType.Block
            };
        
        // Attribute i goes to TextAttrList[i], so the order of promType must match the list order
        // built in ViewObj (00-04 then 10-15), eleven entries each.
        for (int i = 0; i < promType.Length; ++i)
        {
            int value = data.GetPromValue(promType[i]);
            int quaIndex = 0;
            string valueStr = TUtility.GetAttrDesc(value, out quaIndex);

            mViewObj.TextAttrList[i].text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(promType[i]), valueStr);
        }
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    public class ViewObj
    {
        public Text TextBirth;
        public Text TextDisposition;
        public Text TextFate;
        public Text TextNature;
        public Text TextSoul;

        public Text TextAttr00;
        public Text TextAttr01;
        public Text TextAttr02;
        public Text TextAttr03;
        public Text TextAttr04;
        public Text TextAttr10;
        public Text TextAttr11;
        public Text TextAttr12;
        public Text TextAttr13;
        public Text TextAttr14;
        public Text TextAttr15;

        /// <summary>
        /// Same widgets as the TextAttr fields, in display order, so the fill loop can index them.
        /// </summary>
        public List<Text> TextAttrList;

        public ViewObj(UIViewBase view)
        {
            TextBirth = view.GetCommon<Text>("TextBirth");
            TextDisposition = view.GetCommon<Text>("TextDisposition");
            TextFate = view.GetCommon<Text>("TextFate");
            TextNature = view.GetCommon<Text>("TextNature");
            TextSoul = view.GetCommon<Text>("TextSoul");

            TextAttr00 = view.GetCommon<Text>("TextAttr00");
            TextAttr01 = view.GetCommon<Text>("TextAttr01");
            TextAttr02 = view.GetCommon<Text>("TextAttr02");
            TextAttr03 = view.GetCommon<Text>("TextAttr03");
            TextAttr04 = view.GetCommon<Text>("TextAttr04");
            TextAttr10 = view.GetCommon<Text>("TextAttr10");
            TextAttr11 = view.GetCommon<Text>("TextAttr11");
            TextAttr12 = view.GetCommon<Text>("TextAttr12");
            TextAttr13 = view.GetCommon<Text>("TextAttr13");
            TextAttr14 = view.GetCommon<Text>("TextAttr14");
            TextAttr15 = view.GetCommon<Text>("TextAttr15");

            TextAttrList = new List<Text>();
            TextAttrList.Add(TextAttr00);
            TextAttrList.Add(TextAttr01);
            TextAttrList.Add(TextAttr02);
            TextAttrList.Add(TextAttr03);
            TextAttrList.Add(TextAttr04);

            TextAttrList.Add(TextAttr10);
            TextAttrList.Add(TextAttr11);
            TextAttrList.Add(TextAttr12);
            TextAttrList.Add(TextAttr13);
            TextAttrList.Add(TextAttr14);
            TextAttrList.Add(TextAttr15);
        }
    }
}
