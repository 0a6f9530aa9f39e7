/*
 * The one message box above every window. Each Show replaces what it showed before. OK and
 * Cancel close the box and then run their action. ShowStatus shows a check's failure text and
 * returns true when it showed one; a status code is shown as its ErrorStatus text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    private ViewObj mViewObj;
    private Action mOkAction;
    private Action mCancelAction;

    /// <summary>A key the caller gives the box it shows, to know later whether that box is still up.</summary>
    public string CurShowKey { get; set; }

    private void Show(string msg, Color color, bool ok, bool cancel, string okText, string cancelText)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }
        CurShowKey = string.Empty;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        mViewObj.TextMsg.text = msg;
        mViewObj.TextMsg.color = color;
        mViewObj.BtnOk.gameObject.SetActive(ok);
        mViewObj.BtnOk.TextBtn.text = okText;
        mViewObj.BtnCancel.gameObject.SetActive(cancel);
        mViewObj.BtnCancel.TextBtn.text = cancelText;
        mViewObj.BtnOk.SetOnAduioClick(() => Close(mOkAction));
        mViewObj.BtnCancel.SetOnAduioClick(() => Close(mCancelAction));
    }

    private void Close(Action action)
    {
        CloseWindow();
        if (action != null)
        {
            action();
        }
    }

    public void CloseWindow()
    {
        CurShowKey = string.Empty;
        mOkAction = null;
        mCancelAction = null;
        gameObject.SetActive(false);
    }

    public void ShowInfo_OnlyOk(string msg)
    {
        ShowInfo_OnlyOk(null, msg, Color.black);
    }

    public void ShowInfo_OnlyOk(string msg, Color color)
    {
        ShowInfo_OnlyOk(null, msg, color);
    }

    public void ShowInfo_OnlyOk(Action ok, string msg)
    {
        ShowInfo_OnlyOk(ok, msg, Color.black);
    }

    public void ShowInfo_OnlyOk(Action ok, string msg, Color color, string okText = "确定")
    {
        Show(msg, color, true, false, okText, string.Empty);
        mOkAction = ok;
        mCancelAction = null;
    }

    public void ShowInfo_HaveCancel(string msg, Action ok)
    {
        ShowInfo_HaveCancel(msg, "取消", ok, null);
    }

    public void ShowInfo_HaveCancel(string msg, Action ok, Action cancel)
    {
        ShowInfo_HaveCancel(msg, "取消", ok, cancel);
    }

    public void ShowInfo_HaveCancel(string msg, string cancelText, Action ok, Action cancel)
    {
        Show(msg, Color.black, true, true, "确定", cancelText);
        mOkAction = ok;
        mCancelAction = cancel;
    }

    /// <summary>A box with no button; the caller closes it.</summary>
    public void ShowInfo_NoOk(string msg, Color color)
    {
        Show(msg, color, false, false, string.Empty, string.Empty);
        mOkAction = null;
        mCancelAction = null;
    }

    public bool ShowStatus(string msg, Action ok = null)
    {
        if (string.IsNullOrEmpty(msg))
        {
            return false;
        }
        ShowInfo_OnlyOk(ok, msg, Color.red);
        return true;
    }

    public bool ShowStatus(int code, Action ok = null)
    {
        ErrorStatus es = ErrorStatus.ErrorStatusFetcher == null ? null : ErrorStatus.ErrorStatusFetcher.GetErrorStatusByCopy(code);
        return ShowStatus(es == null ? string.Format("未知错误:{0}", code) : es.Name, ok);
    }

    public class ViewObj
    {
        public Text TextMsg;
        public TextButton BtnOk;
        public TextButton BtnCancel;

        public ViewObj(UIViewBase view)
        {
            TextMsg = view.GetCommon<Text>("TextMsg");
            BtnOk = view.GetCommon<TextButton>("BtnOk");
            BtnCancel = view.GetCommon<TextButton>("BtnCancel");
        }
    }
}
