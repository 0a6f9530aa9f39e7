/*
 * The role's worn equipment as the race windows read it: each slot's place in the equipment bag,
 * -1 for an empty slot (the weapon is slot 0).
 */
public partial class GamePlayer
{
    public int[] EquipList = { -1, -1, -1, -1, -1, -1 };
}
