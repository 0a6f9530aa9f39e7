/// <summary>
/// Avatar race info kinds, where only None, value 0, is defined.
/// </summary>
public enum AvatarRaceInfoType
{
    None = 0,
}
