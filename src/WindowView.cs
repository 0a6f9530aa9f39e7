/*
 * Inspector-set window settings with no logic of their own: the open and close animation step
 * lists, how a click on blank space closes the window, its depth layer, whether what lies behind
 * is hidden, and whether it becomes the current window.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ViewValueItem
{
    public string Name;
    public string Val;
}

public class WindowView : UIViewBase
{
    //用来做动画的步骤组
    public List<UIAnimationBaseCtrl> OpenAniList;
    public List<UIAnimationBaseCtrl> CloseAniList;
    public CloseWinType CloseEvent;//点击空白的关闭方式  

    public DepthType Depth = DepthType.NormalWindow;
    public WinDisplayType DisplayType;//背后的东西是否隐藏掉
    public bool SetToCurrentWin = true;//是否设置为当前的窗口
}
