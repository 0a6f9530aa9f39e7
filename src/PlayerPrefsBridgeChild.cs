/*
 * The player's data of the allies: the allies raised (with the role's data) and the development
 * under way (pulled when the allies' page first opens).
 */
public partial class PlayerPrefsBridge
{
    public ChildDevelopAccessor ChildDevelopAccessor = new ChildDevelopAccessor();

    public ChildAccessor ChildAccessor
    {
        get { return PlayerData.Child; }
    }
}
