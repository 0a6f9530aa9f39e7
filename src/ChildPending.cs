/*
 * What the allies' pages name from parts of the game not in this build, each to go when the part
 * that owns it comes in: the sect hub (WindowBig_Sect.cs, the sect part), whose ally tab holds the
 * allies' pages; the companion picker (Window_AssemPetMini.cs, the loadout part); and the partners'
 * data (the world part), which the allies unlock from. Only the members the allies' pages use.
 * The hub is never open here, so the pages take their lobby entry's way; the picker closes as it
 * opens.
 */
using UnityEngine;

public partial class PlayerPrefsBridge
{
    public PartnerAccessor PartnerAccessor = new PartnerAccessor();
}

/// <summary>The sect hub (not in this build).</summary>
public class WindowBig_Sect : WindowBase
{
    public void OpenChildWindow()
    {
    }

    public void OpenChildInfoWindow(int childIdx)
    {
    }
}

/// <summary>The companion picker (not in this build: it closes as it opens).</summary>
public class Window_AssemPetMini : WindowBase
{
    public void OpenWindowChildEquip(Pet.PetTypeEnum type, int childIdx)
    {
        Debug.Log("Window_AssemPetMini is not in this build");
        CloseWindow();
    }
}
