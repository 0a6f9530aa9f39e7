/*
 * Runs the skill-comprehension flow: the player starts a timed learning session, waits out the
 * countdown, then claims the result. Init wires the buttons and the two network handlers, then
 * FreshLearnState picks one of two button states from PlayerData.SpellLearnTime. While a session
 * runs, Update refreshes that state every 30 frames and the text box gains a description line
 * about every 3 seconds. The start and finish buttons set a loading flag and send requests, and
 * each server reply clears the flag and refreshes the state; the finish reply also shows the
 * dropped goods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using NetPacket;

/// <summary>
/// 技能学习
/// </summary>
public class Window_SpellLearn : WindowBase
{
    public class ViewObj
    {
        public Button BtnMask;
        public GameObject Part_InteractBtnItem;
        public Text TextTime;
        public TextButton BtnFinish;
        public Button BtnSpellLearn;

        public TextScrollView TextScrollView;   // 聊天文本框

        /// <summary>
        /// Looks up the widgets by name from the view; OpenWindow creates this only once.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            if (null != BtnMask)
                return;

            BtnMask = view.GetCommon<Button>("BtnMask");
            Part_InteractBtnItem = view.GetCommon<GameObject>("Part_InteractBtnItem");
            TextTime = view.GetCommon<Text>("TextTime");
            BtnFinish = view.GetCommon<TextButton>("BtnFinish");
            BtnSpellLearn = view.GetCommon<Button>("BtnSpellLearn");
            TextScrollView = view.GetCommon<TextScrollView>("TextScrollView");
        }
    }
    ViewObj mViewObj;
    /// <summary>
    /// Remaining time of the current session; refreshed from PlayerData before each use.
    /// </summary>
    long mLearnDownTime; // 技能领悟倒计时
    /// <summary>
    /// Description lines split from one dialogue string; entry 0 is the idle line, and the rest
    /// cycle during learning.
    /// </summary>
    string[] mSpellLearnDescList; // 学习技能描述
    /// <summary>
    /// Millisecond timestamp of the last added line; starting at 0 makes the first refresh add a
    /// line at once.
    /// </summary>
    long mLastAddDescTime;   // 上次添加描述文字的时间
    int mLastAddDescIndex;  // 上次添加描述数组的下标

    public Window_SpellLearn()
    { 
        
    }
    public void OpenWindow()
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        Init();
    }

    void Init()
    {
        // 事件注册
        mViewObj.BtnFinish.SetOnAduioClick(BtnEvt_SpellLearnFinish);
        mViewObj.BtnSpellLearn.SetOnAduioClick(BtnEvt_SpellLearn);
        mViewObj.BtnMask.SetOnAduioClick(CloseWin);

        RegisterNetCodeHandler(NetCode_S.SpellLearn, S2C_SpellLearn);
        RegisterNetCodeHandler(NetCode_S.SpellLearnFinish, S2C_SpellLearnFinish);

        // The description list is loaded only on the first Init, and later opens reuse it.
        mLearnDownTime = PlayerPrefsBridge.Instance.PlayerData.GetSpellLearnDownTime();
 	    // 领悟描述数组
        if (null == mSpellLearnDescList)
        {
            var str = LobbyDialogue.GetDescStr("desc_spell_learn_list");
            mSpellLearnDescList = str.Split(new char[] { '|' });
        }
        FreshLearnState();
    }

    void Update()
    {
        // Polls every 30th frame, and only while a session is recorded, e.g. about twice a second
        // at 60 frames per second.
        if (Time.frameCount % 30 == 0 && PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime > 0)
        {
            FreshLearnState();
        }
    }

    /// <summary>
    /// 刷新技能领悟状态
    /// </summary>
    void FreshLearnState()
    {
        // A positive SpellLearnTime means a session has started; the finish button then replaces
        // the learn button.
        if (PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime > 0)
        {
            // 描述
            FreshLearnDescList(true);
            if (mViewObj.BtnSpellLearn.gameObject.activeSelf)
            {
                mViewObj.BtnSpellLearn.gameObject.SetActive(false);
            }
            if (!mViewObj.BtnFinish.gameObject.activeSelf)
            {
                mViewObj.BtnFinish.gameObject.SetActive(true);
            }

            mLearnDownTime = PlayerPrefsBridge.Instance.PlayerData.GetSpellLearnDownTime();
            // 等于0说明学习时间到了，显示 可领取 字样
            if (mLearnDownTime > 0)
            {
                mViewObj.TextTime.text = TUtility.TimeSecondsToDayStr_LCD(mLearnDownTime.ToInt_1000());
                mViewObj.BtnFinish.TextBtn.text = "正在领悟";
                mViewObj.BtnFinish.TextBtn.color = Color.white;
            }
            else
            {
                mViewObj.BtnFinish.TextBtn.text = "完成领悟";
                mViewObj.BtnFinish.TextBtn.color = Color.yellow;
                mViewObj.TextTime.text = string.Empty;
            }
        }
        else
        {
            // 描述
            FreshLearnDescList(false);
            mViewObj.TextTime.text = string.Empty;
            // Any non-positive value is stored as 0, so later checks read a plain "not learning"
            // state.
            PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime = 0; // 另外这种情况下记得把自己的time设置为0
            if (!mViewObj.BtnSpellLearn.gameObject.activeSelf)
            {
                mViewObj.BtnSpellLearn.gameObject.SetActive(true);
            }
            mViewObj.BtnFinish.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新技能领悟状态
    /// 描述列表刷新
    /// </summary>
    void FreshLearnDescList(bool isLearning)
    {
        if (mSpellLearnDescList.Length > 0)
        {
            // 如果正在领悟
            if (isLearning)
            {
                // 增加描述字符,每3秒增加一条
                if ((AppTimer.CurTimeStampMsSecond - mLastAddDescTime) > 3000)
                {
                    // Advances and wraps the index, then clamps it to 1 or higher so the idle line
                    // never shows while learning. With 4 entries the index runs 1, 2, 3, then
                    // Repeat(4, 4) gives 0, which the clamp raises to 1.
                    mLastAddDescIndex = (int)Mathf.Clamp(Mathf.Repeat(mLastAddDescIndex + 1, mSpellLearnDescList.Length), 1, mSpellLearnDescList.Length - 1);
                    FreshLearnMsg(mSpellLearnDescList[mLastAddDescIndex], false);
                    mLastAddDescTime = AppTimer.CurTimeStampMsSecond;
                }
            }
            else
            {
                // In the idle state the box is cleared before the idle line is written. This way,
                // repeated refreshes don't stack copies of it.
                FreshLearnMsg(mSpellLearnDescList[0], true);
            }
        }
    }

    /// <summary>
    /// 刷新领悟信息
    /// </summary>
    void FreshLearnMsg(string msg, bool isClear)
    {
        if (isClear)
        {
            // Appending an empty string with the clear flag empties the box before the new line is
            // added.
            mViewObj.TextScrollView.AppendText(string.Empty, true);
        }
        mViewObj.TextScrollView.AppendTextNewLine(msg);
        mViewObj.TextScrollView.MoveBottom();
    }

    void BtnEvt_SpellLearn()
    {
        if (PlayerPrefsBridge.Instance.PlayerData.SpellLearnTime > 0)
        {
            // The request is dropped only when a session is running and ShowStatus returns true.
            if (UIRootMgr.Instance.MessageBox.ShowStatus("正在领悟技能"))
            {
                return;
            }
        }

        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SpellLearn());
    }

    void S2C_SpellLearn(BinaryReader ios)
    {
        var accessor = MessageBridge.Instance.S2C_SpellLearn(ios);

        UIRootMgr.Instance.IsLoading = false;
        FreshLearnState();
    }

    void BtnEvt_SpellLearnFinish()
    {
        mLearnDownTime = PlayerPrefsBridge.Instance.PlayerData.GetSpellLearnDownTime();
        // Finishing early is refused only while time remains and ShowStatus returns true; at zero
        // the request is sent.
        if (mLearnDownTime > 0 && UIRootMgr.Instance.MessageBox.ShowStatus("时间未到"))
        {
            return;
        }

        UIRootMgr.Instance.IsLoading = true;
        // Resets the cycle, so the next session's first added line is entry 1.
        mLastAddDescIndex = 0;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SpellLearnFinish());
    }

    void S2C_SpellLearnFinish(BinaryReader ios)
    {
        var accessor = MessageBridge.Instance.S2C_SpellLearnFinish(ios);
        UIRootMgr.Instance.IsLoading = false;
        // The reply is expected to clear the session, so this refresh restores the learn button
        // and the idle line.
        FreshLearnState();

        // 弹出物品提示
        LobbySceneMainUIMgr.Instance.ShowDropInfo(accessor.GoodsList, "你完成了领悟");
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    void CloseWin()
    {
        CloseWindow();
    }
}
