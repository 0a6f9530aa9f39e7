/*
 * What the sect hub (WindowBig_Sect) and the loadout page name from the formation part, not yet in
 * this build: the formation's rune and ally pages (Window_AssemRune.cs, Window_AssemChild.cs) and
 * the rune bag's state. Only the members their callers use are here; each piece goes when its
 * first-commit window comes into the build. Until then each page closes as it opens.
 */
using UnityEngine;

public partial class PlayerPrefsBridge
{
    public bool IsRuneInventoryInit = true;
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
