/*
 * What the allies' pages name from the loadout part, not yet in this build: an ally's companion
 * picker (Window_AssemPetMini.cs). Only the members its callers use are here; it goes when its
 * first-commit window comes into the build. Until then it closes as it opens.
 */
using UnityEngine;

/// <summary>The companion picker of an ally (not in this build: it closes as it opens).</summary>
public class Window_AssemPetMini : WindowBase
{
    public void OpenWindowChildEquip(Pet.PetTypeEnum type, int childIdx)
    {
        Debug.Log("Window_AssemPetMini is not in this build");
        CloseWindow();
    }
}
