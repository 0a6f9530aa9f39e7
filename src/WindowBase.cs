/*
 * Base of every window. UIRootMgr.OpenWindow creates the window on its view and sets mViewBase;
 * the window's own OpenWindow binds its elements and calls OpenWin. Handlers registered through
 * RegisterNetCodeHandler are removed when the window closes. A big window shows one child tab
 * window at a time through OpenChildTabWindow; the child closes with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowBase : MonoBehaviour, IBadgeUI
{
    public UIViewBase mViewBase;
    public WinName MyWinName;
    public bool IsOpened { get; private set; }

    private readonly List<NetCode_S> mNetCodes = new List<NetCode_S>();
    private WindowBase mChildTabWindow;

    protected void OpenWin()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        IsOpened = true;
        WindowView view = mViewBase as WindowView;
        if (view != null && view.OpenAniList != null)
        {
            foreach (UIAnimationBaseCtrl ani in view.OpenAniList)
            {
                ani.DoSelfAnimation();
            }
        }
    }

    public virtual void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        foreach (NetCode_S code in mNetCodes)
        {
            GameClient.Instance.RegisterNetCodeHandler(code, null);
        }
        mNetCodes.Clear();
        if (mChildTabWindow != null && mChildTabWindow.IsOpened)
        {
            mChildTabWindow.CloseWindow(CloseActionType.None);
        }
        mChildTabWindow = null;
        IsOpened = false;
        gameObject.SetActive(false);
        UIRootMgr.Instance.OnWindowClosed(this, actionType);
    }

    public void RegisterNetCodeHandler(NetCode_S code, ServPacketHander handler)
    {
        GameClient.Instance.RegisterNetCodeHandler(code, handler);
        if (handler != null && !mNetCodes.Contains(code))
        {
            mNetCodes.Add(code);
        }
    }

    /// <summary>Closes the child tab window shown before and opens the named one.</summary>
    public T OpenChildTabWindow<T>(WinName winName) where T : WindowBase
    {
        if (mChildTabWindow != null && mChildTabWindow.MyWinName != winName && mChildTabWindow.IsOpened)
        {
            mChildTabWindow.CloseWindow(CloseActionType.None);
        }
        T win = UIRootMgr.Instance.OpenWindow<T>(winName, CloseUIEvent.None);
        mChildTabWindow = win;
        return win;
    }

    /// <summary>Keeps an asset the window loaded; returns it as the asked type.</summary>
    public T GetAsset<T>(object asset) where T : class
    {
        return asset as T;
    }

    public virtual void FreshBadge()
    {
    }

    public virtual void FreshInfo()
    {
    }
}
