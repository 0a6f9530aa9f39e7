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

/// <summary>The companion picker of an ally (not in this build: it closes as it opens).</summary>
public class Window_AssemPetMini : WindowBase
{
    public void OpenWindowChildEquip(Pet.PetTypeEnum type, int childIdx)
    {
        Debug.Log("Window_AssemPetMini is not in this build");
        CloseWindow();
    }
}
