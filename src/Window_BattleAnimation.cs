/*
 * Plays a three-round duel between two fighters. It first sets both portraits and names, then a
 * coroutine animates each round, reads its result for the given layer and updates the running
 * score. After the last round, the button becomes a return button. Pressing it closes the window
 * and tells the caller's callback whether the left side won at least two rounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;

public class Window_BattleAnimation : WindowBase
{
    private ViewObj mViewObj;
    /// <summary>
    /// Optional; when null, the result is not reported.
    /// </summary>
    private UnityAction<bool> mCallBack;
    #region 窗口声明周期
    public void OpenWindow(int winLayer, BattleAnimationPlayer playerL, BattleAnimationPlayer playerR, UnityAction<bool> callBack = null)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mCallBack = callBack;
        InitAni(winLayer, playerL, playerR);
    }
    #endregion
    #region 初始化
    /// <summary>
    /// Index 0 is the left side and 1 the right, matching ArryBody and ArryTextName. A HeroIdx of 0
    /// or less is replaced by the default hero on the passed object itself. A positive HeadIcon
    /// draws a composed figure at half scale; otherwise the hero icon is drawn at full scale, so
    /// the scale is reset on every open.
    /// </summary>
    private void InitAni(int winLayer,BattleAnimationPlayer playerL, BattleAnimationPlayer playerR)
    {
        var arryPlayer = new[] { playerL, playerR };
        for (int i = 0; i < 2; i++)
        {
            var player = arryPlayer[i];
            if(player.HeroIdx <= 0)
            {
                player.HeroIdx = GameConstUtils.id_sect_race_default_hero;
            }
            var hero = Hero.HeroFetcher.GetHeroByCopy(player.HeroIdx);
            if (player.HeadIcon > 0)
            {
                mViewObj.ArryBody[i].gameObject.CheckAddComponent<Part_NpcTex>().Init(this, player.HeadIcon, hero.MySex, player.Sect, player.WeaponQuality);
                mViewObj.ArryBody[i].rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                mViewObj.ArryBody[i].gameObject.CheckAddComponent<Part_NpcTex>().Init(this, hero.Icon);
                mViewObj.ArryBody[i].rectTransform.localScale = Vector3.one;
            }
            mViewObj.ArryTextName[i].text = player.Name;
        }
        // The button stays disabled until ResultAni finishes, so the window cannot be closed
        // mid-animation.
        mViewObj.BtnEnter.TextBtn.text = "进行中";
        mViewObj.BtnEnter.enabled = false;
        StartCoroutine(ResultAni(winLayer));
    } 
    /// <summary>
    /// Each round hides the last result, plays both body animations, waits 0.7 s, reads the result
    /// for round i, shows it, updates the scores and waits 0.6 s, about 3.9 s in total. The right
    /// score counts the left side's losses.
    /// </summary>
    IEnumerator ResultAni(int winLayer)
    {
        var winNum = 0;
        var failNum = 0;
        mViewObj.TextScoreL.text = string.Format("{0}胜", winNum.ToString());
        mViewObj.TextScoreR.text = string.Format("{0}胜", failNum.ToString());
        for (int i = 0; i < 3; i++)
        {
            mViewObj.TextResult.gameObject.SetActive(false);
            mViewObj.BodyL.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
            mViewObj.BodyR.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
            yield return new WaitForSeconds(0.7f);
            if(RaceAccessor.GetResult(winLayer, i))
            {
                mViewObj.TextResult.text = "胜";
                mViewObj.TextResult.color = new Color(0.1882353f, 0.827451f, 0.24705882f);
                winNum++;
            }
            else
            {
                mViewObj.TextResult.text = "败";
                mViewObj.TextResult.color = new Color(0.41960785f, 0.41960785f, 0.41960785f);
                failNum++;
            }
            mViewObj.TextScoreL.text = string.Format("{0}胜", winNum.ToString());
            mViewObj.TextScoreR.text = string.Format("{0}胜", failNum.ToString());
            mViewObj.TextResult.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.6f);
        }
        // Best of three: win, loss, win gives winNum 2 and a win. All three rounds always play,
        // even when two wins come early.
        var isWin =  winNum >= 2;
        mViewObj.BtnEnter.TextBtn.text = "返  回";
        mViewObj.BtnEnter.enabled = true;
        // The window closes first, and then the callback receives isWin.
        mViewObj.BtnEnter.SetOnAduioClick(() => {
            CloseWindow();
            if(mCallBack != null)
            {
                mCallBack(isWin);
            }
        });
    }
    #endregion
    #region viewobj
    /// <summary>
    /// ArryTextName and ArryBody pair the left and right widgets so InitAni can loop over both
    /// sides by index.
    /// </summary>
    public class ViewObj
    {
        public TextButton BtnEnter;
        public Text TextNameL;
        public Text TextNameR;
        public Text TextScoreL;
        public Text TextScoreR;
        public RawImage BodyL;
        public RawImage BodyR;
        public Text TextResult;

        public Text[] ArryTextName;
        public RawImage[] ArryBody;
        public ViewObj(UIViewBase view)
        {
            BtnEnter = view.GetCommon<TextButton>("BtnEnter");
            TextNameL = view.GetCommon<Text>("TextNameL");
            TextNameR = view.GetCommon<Text>("TextNameR");
            TextScoreL = view.GetCommon<Text>("TextScoreL");
            TextScoreR = view.GetCommon<Text>("TextScoreR");
            BodyL = view.GetCommon<RawImage>("BodyL");
            BodyR = view.GetCommon<RawImage>("BodyR");
            TextResult = view.GetCommon<Text>("TextResult");

            ArryTextName = new[] { TextNameL, TextNameR };
            ArryBody = new[] { BodyL, BodyR };
        }
    }
    #endregion
}
