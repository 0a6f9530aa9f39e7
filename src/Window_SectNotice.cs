/*
 * Shows the sect's published notice and lets the holder of the sect's first title edit and publish
 * it. Init puts the window in view mode: it shows the stored text, the publisher and date, or a
 * placeholder, and enables the change button only for that title holder. Pressing change switches
 * to edit mode, and the same button then sends the text. Ending the edit with no change returns to
 * view mode. The server's reply shows a confirmation and runs Init again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Net.Sockets;
using UnityEngine.EventSystems;
using NetPacket;
using UnityEngine.Events;

public class Window_SectNotice : WindowBase
{
    public class ViewObj
    {
        public InputField NoticeInput;
        public Text TextTime;
        public Button BtnChange;
        public Text TextBtnChange;
        public Text TextCondition;
        public Text TextNull;

        public ViewObj(UIViewBase view)
        {
            if (NoticeInput != null) return;
            NoticeInput = view.GetCommon<InputField>("NoticeInput");
            TextTime = view.GetCommon<Text>("TextTime");
            BtnChange = view.GetCommon<Button>("BtnChange");
            TextBtnChange = view.GetCommon<Text>("TextBtnChange");
            TextCondition = view.GetCommon<Text>("TextCondition");
            TextNull = view.GetCommon<Text>("TextNull");
        }
    }
    private ViewObj mViewObj;
    /// <summary>
    /// Holds the text as it was when edit mode began. OnEndEdit compares against it to decide
    /// whether to leave edit mode.
    /// </summary>
    private String OldNotice;


    public Window_SectNotice()
    {
    }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        Init();

        // The publish reply goes through S2C_SetSectNotice, which runs Init again.
        RegisterNetCodeHandler(NetCode_S.SetSectNotice, S2C_SetSectNotice);
    }

    private void Init()
    {
        var accessor = PlayerPrefsBridge.Instance.SectNoticeAccessor;
        var player = PlayerPrefsBridge.Instance.PlayerData;

        mViewObj.NoticeInput.text = accessor.Content;

        // An empty notice hides the publisher and date line and shows a placeholder instead.
        if (accessor.Content == string.Empty)
        {
            mViewObj.TextTime.gameObject.SetActive(false);
            mViewObj.TextNull.text = "首席弟子可发布";
            mViewObj.TextNull.gameObject.SetActive(true);
        }
        else
        {
            DateTime dateTime = TUtility.ConvertToDateTime(accessor.SetTime);
            // Month and Day are written without zero padding, so the seventh day prints as 7
            // rather than 07.
            mViewObj.TextTime.text = String.Format("首席弟子{0}发布\r\n{1}-{2}-{3}", accessor.PlayerName, dateTime.Year, dateTime.Month, dateTime.Day);
            mViewObj.TextTime.gameObject.SetActive(true);
            mViewObj.TextNull.gameObject.SetActive(false);
        }

        // Only a player who holds the sect's first title gets a working button. Everyone else sees
        // it disabled and greyed out.
        if (player.GetTilteExist((Int32)GameConstUtils.id_race_sect_first_title))
        {
            mViewObj.BtnChange.enabled = true;
            mViewObj.TextBtnChange.color = Color.white;
            UIExtend.SetOnAduioClick(mViewObj.BtnChange, () => BtnEvt_ActiveInput());
        }
        else
        {
            mViewObj.BtnChange.enabled = false;
            mViewObj.TextBtnChange.color = TUtility.Color_Btn_Disable;
        }
        mViewObj.TextBtnChange.text = "更 改";
        // The input cannot be tapped in view mode. Only BtnEvt_ActiveInput turns it back on.
        mViewObj.NoticeInput.GetComponent<Image>().raycastTarget = false;
    }
    void Update()
    {
        // This runs every frame while the field has focus. If the two-character indent is deleted,
        // it is added back on the next frame, so the text always starts with it while being
        // edited.
        if (mViewObj.NoticeInput.isFocused && !mViewObj.NoticeInput.text.StartsWith("　　"))
        {//这是全角
            mViewObj.NoticeInput.text = string.Format("　　{0}", mViewObj.NoticeInput.text);


        }
    }
    private void BtnEvt_ActiveInput()
    {
        mViewObj.NoticeInput.GetComponent<Image>().raycastTarget = true;
        mViewObj.NoticeInput.ActivateInputField();
        mViewObj.NoticeInput.onEndEdit.RemoveListener(OnEndEdit);
        mViewObj.NoticeInput.onEndEdit.AddListener(OnEndEdit);
        mViewObj.TextNull.gameObject.SetActive(false);
        mViewObj.TextBtnChange.text = "确 定";
        // The same button now sends the notice instead of starting an edit, until Init binds it
        // back.
        UIExtend.SetOnAduioClick(mViewObj.BtnChange, () => BtnEvt_SetNotice());

        OldNotice = mViewObj.NoticeInput.text;
    }

    private void OnEndEdit(string currentInputString)
    {
        // If nothing changed, the window goes back to view mode. If the text did change, edit mode
        // stays on so the player can confirm with the button.
        if(mViewObj.NoticeInput.text == OldNotice || mViewObj.NoticeInput.text == string.Format("　　{0}", OldNotice))
        {
            Init();
        }
    }

    private void BtnEvt_SetNotice()
    {
        UIRootMgr.Instance.IsLoading = true;
        // The text is sent as typed, including the indent that Update added.
        String content = mViewObj.NoticeInput.text;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SetSectNotice(content));
    }
    /// <summary>
    /// Clears the loading state that BtnEvt_SetNotice set. It then redraws from SectNoticeAccessor,
    /// which also returns the button to its change role.
    /// </summary>
    private void S2C_SetSectNotice(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        S2C_SetSectNotice s2c = MessageBridge.Instance.S2C_SetSectNotice(ios);
        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("发布成功", Color.black);
        Init();
    }
}
