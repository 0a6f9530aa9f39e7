/*
 * What a paid action costs now (a move on a sacred land): nothing, jade, or it can't be bought.
 */
public enum CostType
{
    Free,
    Diamond,
    Max,
}
