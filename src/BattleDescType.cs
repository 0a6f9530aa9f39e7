/// <summary>
/// Keys for the parts of a battle description, from self to prom, with max (10) giving their count.
/// </summary>
public enum BattleDescType
{
    self = 0,
    aim = 1,
    loser = 2,
    winner = 3,
    dmg = 4,
    backDmg = 5,
    spell = 6,
    duration = 7,
    num = 8,
    prom = 9,
    max = 10,
}
