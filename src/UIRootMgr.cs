/*
 * The root of the UI (view UI/UIRoot): the scenes' main UIs live under Main, windows under
 * Windows, and the message box, tips, load bar, rule pop-up, beginner guide and loading mask under
 * Top. OpenWindow makes a window from its view when it is not open (a closed one is dropped, so a
 * window always opens fresh, as its view makes it) and keeps it while it is open; it opens it on
 * top, first closing all others or the current one as asked. The open list keeps the open windows in the order they opened. A window opened with hide
 * hides the named windows until it closes with CloseActionType.OpenHide. SetRootInTopLobby lifts
 * part of a window above every window until that window closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRootMgr : MonoBehaviour
{
    public static UIRootMgr Instance { get; private set; }

    public MessageBox MessageBox;
    public Window_UpTips Window_UpTips;
    public Window_LoadBar Window_LoadBar;
    public Window_Introduce Introduce;
    public Camera MyUICam;
    public bool IsNight;

    public Transform MainRoot { get; private set; }

    private Transform mWindowRoot;
    private Transform mTopRoot;
    private GameObject mLoading;
    private GameObject mTopMask;
    private readonly Dictionary<WinName, WindowBase> mWindows = new Dictionary<WinName, WindowBase>();
    private readonly List<WindowBase> mOpenList = new List<WindowBase>();
    private readonly Dictionary<WindowBase, List<WindowBase>> mHiddenBy = new Dictionary<WindowBase, List<WindowBase>>();
    private readonly Dictionary<WinName, List<KeyValuePair<Transform, Transform>>> mTopRoots = new Dictionary<WinName, List<KeyValuePair<Transform, Transform>>>();
    private WindowBase mCurWindow;

    private void Awake()
    {
        Instance = this;
        UIViewBase view = GetComponent<UIViewBase>();
        MainRoot = view.GetCommon<Transform>("Main");
        mWindowRoot = view.GetCommon<Transform>("Windows");
        mTopRoot = view.GetCommon<Transform>("Top");
        mLoading = view.GetCommon<GameObject>("Loading");
        mTopMask = view.GetCommon<GameObject>("TopMasking");
        MessageBox = view.GetCommon<MessageBox>("MessageBox");
        Window_UpTips = view.GetCommon<Window_UpTips>("Window_UpTips");
        Window_LoadBar = view.GetCommon<Window_LoadBar>("Window_LoadBar");
        Introduce = view.GetCommon<Window_Introduce>("Window_Introduce");
        MyUICam = view.GetCommon<Camera>("UICamera");
        Introduce.Init();
        view.GetCommon<Window_Guide>("Window_Guide").Init();
    }

    /// <summary>The loading mask: shown while a request waits for its reply.</summary>
    public bool IsLoading
    {
        get { return mLoading.activeSelf; }
        set
        {
            mLoading.SetActive(value);
            mLoading.transform.SetAsLastSibling();
        }
    }

    /// <summary>A mask above every window that takes no clicks, as while an ad plays.</summary>
    public bool TopMasking
    {
        get { return mTopMask.activeSelf; }
        set { mTopMask.SetActive(value); }
    }

    public T OpenWindow<T>(WinName winName, CloseUIEvent closeEvent = CloseUIEvent.None) where T : WindowBase
    {
        if (closeEvent == CloseUIEvent.CloseAll)
        {
            foreach (WindowBase open in mOpenList.ToArray())
            {
                if (open.MyWinName != winName && open.IsOpened)
                {
                    open.CloseWindow(CloseActionType.None);
                }
            }
        }
        else if (closeEvent == CloseUIEvent.CloseCurrent && mCurWindow != null && mCurWindow.MyWinName != winName)
        {
            mCurWindow.CloseWindow(CloseActionType.None);
        }
        WindowBase win;
        if (!mWindows.TryGetValue(winName, out win) || win == null || !mOpenList.Contains(win))
        {
            if (win != null)
            {
                Destroy(win.gameObject);
            }
            GameObject prefab = Resources.Load<GameObject>("UI/" + winName);
            GameObject go = Instantiate(prefab, mWindowRoot);
            go.name = winName.ToString();
            win = go.CheckAddComponent<T>();
            win.mViewBase = go.GetComponent<UIViewBase>();
            win.MyWinName = winName;
            mWindows[winName] = win;
            WindowView closeView = win.mViewBase as WindowView;
            if (closeView != null && closeView.CloseEvent == CloseWinType.ClickClose)
            {
                WindowBase closing = win;
                go.CheckAddComponent<UnityEngine.UI.Button>().SetOnClick(() => closing.CloseWindow(CloseActionType.None));
            }
        }
        win.gameObject.SetActive(true);
        win.transform.SetAsLastSibling();
        mOpenList.Remove(win);
        mOpenList.Add(win);
        WindowView view = win.mViewBase as WindowView;
        if (view == null || view.SetToCurrentWin)
        {
            mCurWindow = win;
        }
        return (T)win;
    }

    public T OpenWindowWithHide<T>(WinName winName, params WinName[] hideWins) where T : WindowBase
    {
        List<WindowBase> hidden = new List<WindowBase>();
        foreach (WinName hide in hideWins)
        {
            WindowBase open = GetOpenListWindow(hide);
            if (open != null && open.gameObject.activeSelf)
            {
                open.gameObject.SetActive(false);
                hidden.Add(open);
            }
        }
        T win = OpenWindow<T>(winName, CloseUIEvent.None);
        mHiddenBy[win] = hidden;
        return win;
    }

    /// <summary>Called by WindowBase.CloseWindow.</summary>
    public void OnWindowClosed(WindowBase win, CloseActionType actionType)
    {
        mOpenList.Remove(win);
        List<WindowBase> hidden;
        if (mHiddenBy.TryGetValue(win, out hidden))
        {
            mHiddenBy.Remove(win);
            if (actionType == CloseActionType.OpenHide)
            {
                foreach (WindowBase h in hidden)
                {
                    if (mOpenList.Contains(h))
                    {
                        h.gameObject.SetActive(true);
                    }
                }
            }
        }
        // A window opened over this one, hiding it, closes with it.
        foreach (KeyValuePair<WindowBase, List<WindowBase>> over in new List<KeyValuePair<WindowBase, List<WindowBase>>>(mHiddenBy))
        {
            if (over.Value.Contains(win) && over.Key.IsOpened)
            {
                over.Key.CloseWindow(CloseActionType.None);
            }
        }
        List<KeyValuePair<Transform, Transform>> roots;
        if (mTopRoots.TryGetValue(win.MyWinName, out roots))
        {
            mTopRoots.Remove(win.MyWinName);
            foreach (KeyValuePair<Transform, Transform> p in roots)
            {
                if (p.Key != null)
                {
                    p.Key.SetParent(p.Value, false);
                }
            }
        }
        if (mCurWindow == win)
        {
            mCurWindow = null;
            for (int i = mOpenList.Count - 1; i >= 0 && mCurWindow == null; i--)
            {
                WindowView view = mOpenList[i].mViewBase as WindowView;
                if (view == null || view.SetToCurrentWin)
                {
                    mCurWindow = mOpenList[i];
                }
            }
        }
    }

    /// <summary>Lifts root above every window (last when isLast) until the named window closes.</summary>
    public void SetRootInTopLobby(WinName winName, Transform root, bool isLast = true)
    {
        List<KeyValuePair<Transform, Transform>> roots;
        if (!mTopRoots.TryGetValue(winName, out roots))
        {
            roots = new List<KeyValuePair<Transform, Transform>>();
            mTopRoots[winName] = roots;
        }
        if (root.parent != mTopRoot)
        {
            roots.Add(new KeyValuePair<Transform, Transform>(root, root.parent));
            root.SetParent(mTopRoot, false);
        }
        if (isLast)
        {
            root.SetAsLastSibling();
        }
        else
        {
            root.SetAsFirstSibling();
        }
    }

    public T GetOpenWindow<T>(WinName winName) where T : WindowBase
    {
        return GetOpenListWindow(winName) as T;
    }

    public WindowBase GetOpenListWindow(WinName winName)
    {
        foreach (WindowBase win in mOpenList)
        {
            if (win.MyWinName == winName)
            {
                return win;
            }
        }
        return null;
    }

    public T GetOpenListWindow<T>(WinName winName) where T : WindowBase
    {
        return GetOpenListWindow(winName) as T;
    }

    public void CloseWindow_InOpenList(WinName winName)
    {
        WindowBase win = GetOpenListWindow(winName);
        if (win != null)
        {
            win.CloseWindow(CloseActionType.None);
        }
    }

    public bool IsAnyWindowInOpen(params WinName[] winNames)
    {
        foreach (WinName name in winNames)
        {
            if (GetOpenListWindow(name) != null)
            {
                return true;
            }
        }
        return false;
    }

    public void FreshBadgeInOpenWindow()
    {
        foreach (WindowBase win in mOpenList.ToArray())
        {
            win.FreshBadge();
        }
    }
}
