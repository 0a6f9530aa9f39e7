/*
 * placeholder until the loadout window merges: WindowBig_RoleInfo (the role's loadout window, its
 * tabs as ChildTab) is written by the loadout part. Only the shape its callers use is here;
 * OpenWindow just opens and logs. This file goes when the real window comes into the build.
 */
public class WindowBig_RoleInfo : WindowBase
{
    public enum ChildTab
    {
        Assem,
    }

    public void OpenWindow(ChildTab tab, bool restoreLobbyDown = false)
    {
        OpenWin();
        TDebug.Log(string.Format("WindowBig_RoleInfo is not in this build: tab {0}", tab));
    }
}
