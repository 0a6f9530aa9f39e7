/*
 * The stage of the eight-player race: the eight, the four, the final, and after the final.
 */
public enum EightRaceState
{
    None = 0,
    Eight,      //八强
    Four,       //四强
    Final,      //决赛
    FinalEnd,   //决赛结束
}
