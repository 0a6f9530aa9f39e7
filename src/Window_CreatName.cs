/*
 * Collects a player name, checks it on the client, sends it to the server and handles the reply.
 * OpenWindow builds the view lookups once and opens the window, then Init clears the input, binds
 * the buttons and registers the reply handler. The OK button checks in order for an empty name,
 * the length, the allowed characters and a cached banned-word list. A name that passes sets the
 * loading flag and is sent. S2C_SetPlayerName clears that flag, reports success, closes the window
 * and, after a rename, refreshes an open inventory window.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Window_CreatName : WindowBase
{

    public class ViewObj
    {
        public InputField NameInput;

        public Button BtnOk;
        public Button BtnCancel;

        public ViewObj(UIViewBase view)
        {
            NameInput = view.GetCommon<InputField>("NameInput");

            BtnOk = view.GetCommon<Button>("BtnOk");
            BtnCancel = view.GetCommon<Button>("BtnCancel");
        }
    }

    ViewObj mViewObj;

    /// <summary>
    /// The reply handler gets only the packet, so it reads this flag to pick the success text and
    /// to decide whether to refresh the inventory.
    /// </summary>
    bool mIsChangeName;
    public void OpenWindow(bool isChangeName = false)
    {
        if (mViewObj == null)
        {
            // The view lookups run only on the first opening; later openings reuse the same
            // references.
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        Init(isChangeName);
    }

    private void Init(bool isChangeName)
    {
        mIsChangeName = isChangeName;

        mViewObj.NameInput.text = string.Empty;

        mViewObj.BtnOk.SetOnAduioClick(delegate
        {
            BtnEvt_CreatName(isChangeName);
        });

        mViewObj.BtnCancel.SetOnAduioClick(delegate
        {
            CloseWindow();
        });

        RegisterNetCodeHandler(NetCode_S.SetPlayerName, S2C_SetPlayerName);
    }

    /// <summary>
    /// 检查名字
    /// </summary>
    public void BtnEvt_CreatName(bool isChangeName)
    {
        string nameStr = mViewObj.NameInput.text;

        if (nameStr == string.Empty)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("请输入想要创建的名称", Color.white);
            return;
        }

        // Length counts UTF-16 units, and each character in the allowed Chinese range is one unit,
        // so six Chinese characters pass and seven fail.
        if (nameStr.Length > 6)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("输入名称过长", Color.black);
            return;
        }

        // 数字，英文，汉字
        var isLegal = System.Text.RegularExpressions.Regex.IsMatch(nameStr, "^[\\u4E00-\\u9FA5A-Za-z0-9]+$");
        if (!isLegal)
        {
            if( UIRootMgr.Instance.MessageBox.ShowStatus(930040002) ) 
              return;
        }
    
        // The banned-word list is loaded and split only on first use, then cached for later
        // checks.
        if(mIllegalStrArry == null)
        {
            #region 检测非法字符 说明：Text文件 每个非法字符◆隔开
            var tempObj = SharedAsset.Instance.LoadAssetSyncObj_ImmediateRelease(BundleType.IllegalText, "illegaltext");
            var testAsset = tempObj as TextAsset;
            mIllegalStrArry = testAsset.text.Split('◆');
            #endregion
        }

        for (int i = 0, iMax = mIllegalStrArry.Length; i < iMax; i++)
        {
            // This is a substring match, so a banned word anywhere inside the name rejects it.
            if (nameStr.Contains(mIllegalStrArry[i]))
            {
                if( UIRootMgr.Instance.MessageBox.ShowStatus(930040002) ) 
                {
                    TDebug.Log(string.Format("检测到非法字符：{0}", mIllegalStrArry[i]));
                    return;
                }
            }
        }

        // S2C_SetPlayerName clears this flag again when the reply arrives.
        UIRootMgr.Instance.IsLoading = true;

        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SetPlayerName(nameStr, isChangeName));
    }

    string[] mIllegalStrArry;
    string mIllegalString = string.Empty;

    public void S2C_SetPlayerName(System.IO.BinaryReader ios)
    {
        NetPacket.S2C_SetPlayerName msg = MessageBridge.Instance.S2C_SetPlayerName(ios);
        UIRootMgr.Instance.IsLoading = false;

        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(mIsChangeName? "改名成功" : "名称创建成功", Color.white);

        //桃源洞府 再打开背包更换名字后 刷新名字
        CloseWindow();
        if(mIsChangeName)
        {
            Window_ItemInventory winItemInventory = UIRootMgr.Instance.GetOpenWindow<Window_ItemInventory>(WinName.Window_ItemInventory);
            if (winItemInventory != null)
            {
                winItemInventory.FreshItemInventory();
            }
        }
    }
}
