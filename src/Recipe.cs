/*
 * One crafting recipe (配方): what it makes, which also says which crafting skill makes it (the
 * kinds are in the order of AuxSkillLevel.SkillType), the skill level it needs and the sect that
 * teaches it (None for every sect).
 */
using System.Collections.Generic;
using System.IO;

public class Recipe : DescObject
{
    /// <summary>
    /// In the order of AuxSkillLevel.SkillType, so one casts to the other.
    /// </summary>
    public enum RecipeType
    {
        Forge,  // 法宝
        Drug,   // 丹药
        Mine,   // 矿石
        Herb,   // 草药
        Rune,   // 符咒
    }

    private static IRecipeFetcher mFetcher;
    private RecipeType mType;
    private int mLevel;
    private Sect.SectType mSect;

    public Recipe()
    {
    }

    public Recipe(Recipe origin)
        : base(origin)
    {
        mType = origin.mType;
        mLevel = origin.mLevel;
        mSect = origin.mSect;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IRecipeFetcher RecipeFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: kind byte, skill level 16-bit, sect byte.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mType = (RecipeType)ios.ReadByte();
        mLevel = ios.ReadInt16();
        mSect = (Sect.SectType)ios.ReadByte();
    }

    /// <summary>
    /// The crafting skills that make the recipes in recipeIds, each once, in first-seen order;
    /// ids with no row are skipped.
    /// </summary>
    public static List<AuxSkillLevel.SkillType> GetSkillListByRecipe(List<int> recipeIds)
    {
        List<AuxSkillLevel.SkillType> result = new List<AuxSkillLevel.SkillType>();
        for (int i = 0; recipeIds != null && mFetcher != null && i < recipeIds.Count; i++)
        {
            Recipe recipe = mFetcher.GetRecipeByCopy(recipeIds[i]);
            if (recipe == null)
            {
                continue;
            }
            AuxSkillLevel.SkillType skill = recipe.SkillType;
            if (!result.Contains(skill))
            {
                result.Add(skill);
            }
        }
        return result;
    }

    public RecipeType Type { get { return mType; } }
    public AuxSkillLevel.SkillType SkillType { get { return (AuxSkillLevel.SkillType)mType; } }
    public int Level { get { return mLevel; } }
    public Sect.SectType MySect { get { return mSect; } }
}
