/*
 * The kinds of battle the game starts and their outcome. In an auto battle the record plays by
 * itself: My_Auto_Battle is the player's own fight, My_Auto_Fight one fought for the player (an
 * ally, or two NPCs the player watches). A battle of any other kind is fought by hand.
 */
public enum BattleType : byte
{
    My_Auto_Battle = 1,
    My_Auto_Fight = 2,
}

public enum BattleResultType
{
    Win,
    Fail,
}

public static class BattleTypeExtension
{
    public static bool IsHand(this BattleType ty)
    {
        return ty != BattleType.My_Auto_Battle && ty != BattleType.My_Auto_Fight;
    }
}
