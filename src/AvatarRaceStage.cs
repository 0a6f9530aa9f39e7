/// <summary>
/// Avatar race phases in order, with each stage followed by its End value one higher.
/// </summary>
public enum AvatarRaceStage
{
    None = 0,

    Develop = 1,
    DevelopEnd = 2,

    RacePoint = 3,
    RacePointEnd = 4,

    RaceMatch = 5,
    RaceMatchEnd = 6,
}
