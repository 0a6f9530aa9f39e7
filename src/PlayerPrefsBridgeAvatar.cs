/*
 * The player's data of the avatar race and of the avatar training: the race's stage, points,
 * knockout and champions with the finished avatar (AvatarAccessor), and the training run
 * (AvatarDevelopAccessor), pulled from the server when the avatar's entry first needs them.
 */
public partial class PlayerPrefsBridge
{
    public AvatarAccessor AvatarAccessor = new AvatarAccessor();
    public AvatarDevelopAccessor AvatarDevelopAccessor = new AvatarDevelopAccessor();

    private void ClearAvatar()
    {
        AvatarAccessor = new AvatarAccessor();
        AvatarDevelopAccessor = new AvatarDevelopAccessor();
    }
}
