/*
 * What the sect hub (WindowBig_Sect) and the allies' pages name from the loadout part, not yet in
 * this build: the formation's rune and ally pages (Window_AssemRune.cs, Window_AssemChild.cs), an
 * ally's companion picker (Window_AssemPetMini.cs) and the rune bag's state. Only the members
 * their callers use are here; each piece goes when its first-commit window comes into the build.
 * Until then each page closes as it opens.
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
