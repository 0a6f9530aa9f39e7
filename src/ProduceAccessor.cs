/*
 * Holds production items. GetFinishRecipeList returns the recipe ids whose finish time has passed,
 * and ProduceItem.ReadFrom reads one item and looks up its recipe type.
 */
using System.IO;
using System.Collections.Generic;
using NetPacket;

public class ProduceAccessor : DescObject
{
    public List<ProduceItem> ProduceList = new List<ProduceItem>();

    public ProduceAccessor()
    {
    }
    public ProduceAccessor(ProduceAccessor origin)
    {
        // Shares the list object with its source, so changes through either side show in both.
        ProduceList = origin.ProduceList;
    }
    public ProduceAccessor(S2C_SnapShotProduceBotting msg)
    {
        ProduceList = msg.ProduceItemList;
    }
    /// <summary>
    /// 获取要制作完成的配方id
    /// </summary>
    public List<int> GetFinishRecipeList()
    {
        List<int> recipeIds = new List<int>();
        for (int i = 0; i < ProduceList.Count; i++)
        {
            // Uses <=, so an item finishing at exactly the current millisecond counts as done. Two
            // finished items with the same recipe add that id twice.
            if (ProduceList[i].FinishTime <= AppTimer.CurTimeStampMsSecond)
            {
                recipeIds.Add(ProduceList[i].RecipeID);
            }
        }
        return recipeIds;
    }
}

public class ProduceItem
{
    public int RecipeID;
    public int Num;
    public long FinishTime;
    public Recipe.RecipeType MyRecipeType;

    public ProduceItem()
    {
    }

    public void ReadFrom(BinaryReader ios)
    {
        RecipeID = ios.ReadInt32();
        // Num is read as a single byte, so it ranges from 0 to 255.
        Num = ios.ReadByte();
        FinishTime = ios.ReadInt64();
        var recipe = Recipe.RecipeFetcher.GetRecipeByCopy(RecipeID);
        MyRecipeType = recipe.Type;
    }
}
