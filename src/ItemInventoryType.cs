/// <summary>
/// Inventory categories, where None is -1 so that 0 is a real category, materials.
/// </summary>
public enum ItemInventoryType
{
    None = -1,
    Stuff = 0,         //材料
    Sundry = 1,         //杂货
}
