/*
 * Asks whether to leave the game: OK quits the application, Cancel closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_ExitGame : WindowBase
{
    /// <summary>
    /// Built on the first open and reused; the button handlers are set again on each open.
    /// </summary>
    private ViewObj mViewObj;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        // OK calls Application.Quit, which Unity ignores in the editor; Cancel closes with
        // CloseActionType.None.
        mViewObj.BtnOk.SetOnAduioClick(Application.Quit);
        mViewObj.BtnCancel.SetOnAduioClick(() => CloseWindow(CloseActionType.None));
    }

    public class ViewObj
    {
        public Button BtnOk;
        public Button BtnCancel;

        /// <summary>
        /// Both buttons are found by name in the view.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            BtnOk = view.GetCommon<Button>("BtnOk");
            BtnCancel = view.GetCommon<Button>("BtnCancel");
        }
    }
}
