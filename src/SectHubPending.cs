/*
 * What the sect hub (WindowBig_Sect) names from parts of the game not yet in this build: the
 * ally tab's child and child-travel pages (Window_Child.cs stays out of the build until the
 * children part comes), the formation's rune and ally pages
 * (Window_AssemRune.cs, Window_AssemChild.cs: the loadout part), the children's data (ChildData,
 * ChildAccessor, ChildDevelopAccessor), and the rune bag's state. Only
 * the members the sect windows read are here; each piece goes when the part that owns it comes
 * into the build. Until then each page closes as it opens and the children show no badge.
 */
using UnityEngine;

public partial class PlayerPrefsBridge
{
    public ChildAccessor ChildAccessor = new ChildAccessor();
    public ChildDevelopAccessor ChildDevelopAccessor = new ChildDevelopAccessor();
    public bool IsRuneInventoryInit = true;
}

/// <summary>One ally of the player.</summary>
public class ChildData
{
}

/// <summary>The player's allies: whether their travel data was pulled and what waits for the player.</summary>
public class ChildAccessor
{
    public bool IsTravelInfoInit;
    public bool IsChildNewMsg;
    public bool IsChildLevelUpFinish;
    public bool IsChildTravelFinish;
    public System.Collections.Generic.Dictionary<int, ChildData> ChildDic = new System.Collections.Generic.Dictionary<int, ChildData>();
}

/// <summary>The ally development data: whether it was pulled.</summary>
public class ChildDevelopAccessor
{
    public bool IsInit;
}

/// <summary>The allies page of the ally tab (not in this build: it closes as it opens).</summary>
public class Window_Child : WindowBase
{
    public void OpenWindow()
    {
        Debug.Log("Window_Child is not in this build");
        CloseWindow();
    }
}

/// <summary>An ally's information page (not in this build: it closes as it opens).</summary>
public class Window_ChildInfo : WindowBase
{
    public void OpenWindow(int childIdx)
    {
        Debug.Log("Window_ChildInfo is not in this build");
        CloseWindow();
    }
}

/// <summary>The ally travel page of the ally tab (not in this build: it closes as it opens).</summary>
public class Window_ChildTravel : WindowBase
{
    public void OpenWindow()
    {
        Debug.Log("Window_ChildTravel is not in this build");
        CloseWindow();
    }
}

/// <summary>The rune page of the formation (not in this build: it closes as it opens).</summary>
public class Window_AssemRune : WindowBase
{
    public void OpenWindow(Rune.RuneSubType type)
    {
        Debug.Log("Window_AssemRune is not in this build");
        CloseWindow();
    }
}

/// <summary>The ally page of the formation (not in this build: it closes as it opens).</summary>
public class Window_AssemChild : WindowBase
{
    public void OpenWindow()
    {
        Debug.Log("Window_AssemChild is not in this build");
        CloseWindow();
    }
}
