/// <summary>
/// The player's place in the avatar race's knockout: waiting to be paired for the next grade, in a
/// pairing (MATCH), or knocked out (LOST).
/// </summary>
public enum RaceMatchGroupState
{
    WAITING = 0,
    MATCH = 1,
    LOST = 2,
}
