/*
 * Runs the new-character intro: three story texts typed out in order, with a sex choice after the
 * second. The choice sends either a create-role request or a rebirth request, depending on how the
 * window was opened. The create path chains create, then enter game, then the last story text,
 * then closing the window and starting entry. mCurContentIndex ties each finished text to the
 * matching step in DoByIndex.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_CreateRole : WindowBase
{
    #region 调整代码添加属性

    public class ViewObj
    {
        public Text SexChooseText;
        public Button ManBtn;
        public Button WomanBtn;
        public Text TextWomanBtn;
        public Text TextManBtn;
        public Button StoryBgBtn;
        public Transform Root_StartStory;
        public TypewriterEffect DescText;
        public Text ContinueTipsText;
        public Transform SexChooseRoot;

        public ViewObj(UIViewBase view) //界面初始化
        {
            SexChooseText = view.GetCommon<Text>("SexChooseText");
            TextManBtn = view.GetCommon<Text>("TextManBtn");
            TextWomanBtn = view.GetCommon<Text>("TextWomanBtn");
            ManBtn = view.GetCommon<Button>("ManBtn");
            WomanBtn = view.GetCommon<Button>("WomanBtn");
            Root_StartStory = view.GetCommon<Transform>("Root_StartStory");
            // Adds the typewriter component to the story text object if it is not already there.
            DescText = view.GetCommon<GameObject>("DescText").CheckAddComponent<TypewriterEffect>(); //剧情文本
            ContinueTipsText = view.GetCommon<Text>("ContinueTipsText");
            StoryBgBtn = view.GetCommon<Button>("StoryBgBtn");
            // The field is always null on a freshly constructed object, so this lookup always
            // runs.
            if (SexChooseRoot == null)
            {
                SexChooseRoot = view.GetCommon<Transform>("SexChooseRoot");
            }
        }
    }

    //根据生成代码动态添加
    #endregion
    /// <summary>
    /// 界面结构体
    /// </summary>
    private ViewObj mViewObj;

    /// <summary>
    /// Description keys in display order; indices 0, 1 and 2 match the three branches of DoByIndex.
    /// </summary>
    List<string> mContentList = new List<string>()
    {
        "newer_world",
        "newer_chooseSex",
        "newer_birth"
    };

    private int mCurContentIndex = 0;

    private bool mIsRebirth = false;

    #region 打开界面相关

    public void OpenWindow(bool isRebirth = false)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        Init();
        // Set after Init, which is safe because the flag is read only when a sex button is
        // clicked.
        mIsRebirth = isRebirth;
    }

    #endregion

    #region 窗口逻辑代码

    private void Init()
    {
        ShowNext(0);
        mViewObj.ManBtn.SetOnAduioClick(() => { BtnEvt_ChooseSex(true); });
        mViewObj.WomanBtn.SetOnAduioClick(() => { BtnEvt_ChooseSex(false); });
        // All three reply handlers are registered up front, before any request is sent.
        RegisterNetCodeHandler(NetCode_S.CreateRole, S2C_CreateRole);
        RegisterNetCodeHandler(NetCode_S.EnterGame, S2C_EnterRole);
        RegisterNetCodeHandler(NetCode_S.HeroRebirthVerity, S2C_HeroRebirthVerity);
    }

    void ShowNext(int contentIndex)
    {
        // Valid indices are 0 to 2.
        mCurContentIndex = contentIndex;
        if (mCurContentIndex >= mContentList.Count)
        {
            TDebug.LogError("逻辑错误");
        }

        var key = mContentList[mCurContentIndex];
        var content = LobbyDialogue.GetDescStr(key);
        OpenChooseSexIntroduce(content, DoByIndex);
    }

    /// <summary>
    /// Runs when a text finishes typing, replacing the speed-up click on the background. After
    /// index 0 a tap moves to the sex choice; index 1 shows the choice buttons and hides the
    /// continue tip; index 2 waits for a tap to enter the game.
    /// </summary>
    void DoByIndex()
    {
        if (mCurContentIndex == 0)
        {
            mViewObj.ContinueTipsText.transform.gameObject.SetActive(true);
            mViewObj.StoryBgBtn.SetOnClick(() => { ShowNext(1); });
        }
        else if (mCurContentIndex == 1)
        {
            mViewObj.SexChooseRoot.gameObject.SetActive(true);
            mViewObj.TextManBtn.text = LangMgr.GetText("男");
            mViewObj.TextWomanBtn.text = LangMgr.GetText("女");
            mViewObj.SexChooseText.text = LangMgr.GetText("请选择你的性别");
            mViewObj.ContinueTipsText.gameObject.SetActive(false);
        }
        else
        {
            mViewObj.ContinueTipsText.transform.gameObject.SetActive(true);
            mViewObj.StoryBgBtn.SetOnClick(EnterNewRole);
        }
    }

    #region C2S：请求创建角色

    /// <summary>
    /// 选择性别
    /// </summary>
    public void BtnEvt_ChooseSex(bool isMan)
    {
        Hero.Sex value = isMan ? Hero.Sex.Man : Hero.Sex.Woman;
        // Loading stays on until a reply handler clears it.
        UIRootMgr.Instance.IsLoading = true;
        if (mIsRebirth)
        {
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_HeroRebirthVerity(value));
        }
        else
        {
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_CreateRole(value));
        }
    }

    #endregion

    #region S2C：创建角色响应

    public void S2C_CreateRole(BinaryReader ios)
    {
        // Loading is kept on because the enter-game request goes out straight away with the new
        // role's id.
        UIRootMgr.Instance.IsLoading = true;
        var reply = MessageBridge.Instance.S2C_CreateRole(ios);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_EnterGame(reply.RoleUid));
    }

    public void S2C_EnterRole(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var reply = MessageBridge.Instance.S2C_EnterGame(ios);
        // The player data is passed to the SDK bridge before the closing story text is shown.
        GameSDKBridge.Instance.SetPlayerData(PlayerPrefsBridge.Instance.PlayerData, SetPlayerDataScene.CreateRole);
        ShowNext(2);
    }

    public void S2C_HeroRebirthVerity(BinaryReader ios)
    {
        // The rebirth path ends by confirming and logging out through the SDK, not by entering the
        // game here.
        mViewObj.SexChooseRoot.gameObject.SetActive(false);
        UIRootMgr.Instance.IsLoading = false;
        var reply = MessageBridge.Instance.S2C_HeroRebirthVerity(ios);
        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(() =>
        {
            GameSDKBridge.Instance.SDKLogout(true);
        }, LobbyDialogue.GetDescStr("desc_rebirth_success"), Color.black);
    }
    #endregion

    #endregion

    /// 进入新手村
    public void EnterNewRole()
    {
        // The window closes before the start UI begins entering the role.
        CloseWindow(CloseActionType.None);
        MainUIMgrContainer.StartUI.StartEnterRole();
    }

    void OpenChooseSexIntroduce(string content, System.Action overCallback)
    {
        mViewObj.SexChooseRoot.gameObject.SetActive(false);
        mViewObj.Root_StartStory.transform.gameObject.SetActive(true);
        mViewObj.ContinueTipsText.transform.gameObject.SetActive(false);
        //剧情开始
        mViewObj.DescText.StartWriter(content, overCallback);

        //当玩家点击屏幕时候加快文本显示速度
        mViewObj.StoryBgBtn.SetOnClick(() => { mViewObj.DescText.SetCurCharsPerSecond(80); });
    }
}
