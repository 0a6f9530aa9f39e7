/*
 * The companion window's tabs, one a kind of companion; their names are EnumExtensionUtils'.
 */
public class Window_AssemPet : WindowBase
{
    public enum ChildTab
    {
        Animal = 0,
        Puppet,
        Ghost,
    }
}
