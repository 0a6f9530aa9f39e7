/*
 * Shows a child's full computed attributes. OpenPanel builds the widget cache once and calls
 * InitChildInfo, which finds the child by index in ChildDic, takes a copy of the Hero for its
 * growth record, applies the child's PromDic to it and writes sixteen formatted attribute lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_ChildDetailAttribute : MonoBehaviour
{
    private ViewObj mViewObj;

    public void OpenPanel(int chidIdx)
    {
        gameObject.SetActive(true);
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        InitChildInfo(chidIdx);
    }

    void InitChildInfo(int childIdx)
    {
        var childDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        // An unknown index leaves the panel showing whatever it held before.
        if (false == childDic.ContainsKey(childIdx)) return;
        var child = childDic[childIdx];
        var childGrow = child.ChildLevelUp;
        // A missing growth record means local config is absent; an OK-only message asks for a
        // restart and nothing is filled.
        if (null == childGrow)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("本地配置缺失，请重新启动游戏", Color.black);
            return;
        }
        Hero hero = Hero.HeroFetcher.GetHeroByCopy(childGrow.HeroID);
        
        // Applies the child's own bonuses to the fetched hero copy so the values read below
        // include them.
        hero.PropertiesChild(child.PromDic);
        mViewObj.TextStr.text = GetAttrStr(hero.Str, PromType.Str);
        mViewObj.TextMana.text = GetAttrStr(hero.Mana, PromType.Mana);
        mViewObj.TextCon.text = GetAttrStr(hero.Con, PromType.Con);
        mViewObj.TextVit.text = GetAttrStr(hero.Vit, PromType.Vit);
        mViewObj.TextMind.text = GetAttrStr(hero.Mind, PromType.Mind);
        mViewObj.TextAtk.text = GetAttrStr(hero.Attack, PromType.Attack);
        mViewObj.TextHp.text = GetAttrStr(hero.Hp, PromType.Hp);
        mViewObj.TextMDef.text = GetAttrStr(hero.DefMagic, PromType.DefMagic);
        mViewObj.TextPDef.text = GetAttrStr(hero.DefPhysical, PromType.DefPhysical);
        mViewObj.TextMp.text = GetAttrStr(hero.Mp, PromType.Mp);
        mViewObj.TextHit.text = GetAttrStr(hero.Hit, PromType.Hit);
        // TextMiss shows the dodge value and TextDefCrit below shows resilience.
        mViewObj.TextMiss.text = GetAttrStr(hero.Dodge, PromType.Dodge);
        mViewObj.TextCrit.text = GetAttrStr(hero.Crit, PromType.Crit);
        mViewObj.TextDefCrit.text = GetAttrStr(hero.Resilience, PromType.Resilience);
        mViewObj.TextBroken.text = GetAttrStr(hero.Broken, PromType.Broken);
        mViewObj.TextBlock.text = GetAttrStr(hero.Block, PromType.Block);
    }

    /// <summary>
    /// Builds "name: value", with the value formatted by attribute type through TryGetValOfAttr.
    /// </summary>
    string GetAttrStr(int value , PromType promType)
    {
        return string.Format("{0}: {1}",
          TUtility.TryGetAttrTypeStr(promType),
          TUtility.TryGetValOfAttr(promType, value));
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    public class ViewObj
    {

        public Text TextStr;
        public Text TextCon;
        public Text TextMind;
        public Text TextVit;
        public Text TextMana;
        public Text TextHp;
        public Text TextMDef;
        public Text TextAtk;
        public Text TextMp;
        public Text TextPDef;
        public Text TextHit;
        public Text TextMiss;
        public Text TextCrit;
        public Text TextDefCrit;
        public Text TextBroken;
        public Text TextBlock;

        /// <summary>
        /// Looks up each widget by name on the panel's UIViewBase; OpenPanel creates this only once
        /// per panel.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            if (null != TextStr) { return; }
            TextStr = view.GetCommon<Text>("TextStr");
            TextCon = view.GetCommon<Text>("TextCon");
            TextMind = view.GetCommon<Text>("TextMind");
            TextVit = view.GetCommon<Text>("TextVit");
            TextMana = view.GetCommon<Text>("TextMana");
            TextHp = view.GetCommon<Text>("TextHp");
            TextMDef = view.GetCommon<Text>("TextMDef");
            TextAtk = view.GetCommon<Text>("TextAtk");
            TextMp = view.GetCommon<Text>("TextMp");
            TextPDef = view.GetCommon<Text>("TextPDef");
            TextHit = view.GetCommon<Text>("TextHit");
            TextMiss = view.GetCommon<Text>("TextMiss");
            TextCrit = view.GetCommon<Text>("TextCrit");
            TextDefCrit = view.GetCommon<Text>("TextDefCrit");
            TextBroken = view.GetCommon<Text>("TextBroken");
            TextBlock = view.GetCommon<Text>("TextBlock");
        }
    }
}
