/*
 * Which parts of a figure carry their dress effect; Head shows the head only, with no weapon
 * colour.
 */
public static class DressEffType
{
    public const int Head = 0;
}
