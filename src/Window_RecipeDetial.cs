/*
 * One crafting skill's recipes, opened from the crafting tab of the cave (Window_Recipe), which
 * closes the cave for it. It shows the skill's level and tool, and the recipes the skill's level
 * and the role's sect allow, each with its produce button; a skill makes one thing at a time, so
 * the buttons rest while it is making one. The tool button opens the tool's upgrade
 * (Window_PropLevelUp), after which the tool is shown again; the back button returns to the
 * cave's crafting tab.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every redraw goes through Fresh, which rebuilds the whole panel from PlayerPrefsBridge; the
/// produce reply and the tool window's callback both call it, so no state besides mType is kept
/// between them.
/// </summary>
public class Window_RecipeDetial : WindowBase
{
    private ViewObj mViewObj;
    private List<RecipeItemObj> mRecipeItems = new List<RecipeItemObj>();
    /// <summary>
    /// The skill shown. Its numeric value indexes AuxSkillList and PropLevelList and is also read
    /// as a PropLevelUp.PropLevelType, so these three must line up.
    /// </summary>
    private AuxSkillLevel.SkillType mType;

    public void OpenWindow(AuxSkillLevel.SkillType type)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mType = type;
        mViewObj.BtnBack.SetOnAduioClick(BtnEvt_Back);
        mViewObj.BtnProp.SetOnAduioClick(BtnEvt_OpenProp);
        // The StartProduce reply handler is registered on each open, before Fresh, so a produce
        // request sent from this panel is answered here.
        RegisterNetCodeHandler(NetCode_S.StartProduce, S2C_StartProduce);
        Fresh();
    }

    private void Fresh()
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        AuxSkillLevel skill = player.AuxSkillList[(int)mType];
        mViewObj.TextTitle.text = TUtility.TryGetAuxSkillTypeStr(mType);
        mViewObj.TextLevel.text = skill.Name;
        mViewObj.TextProp.text = string.Format("{0}{1}", player.PropLevelList[(int)mType].Name, EnumExtensionUtils.GetDesc((PropLevelUp.PropLevelType)mType));

        ProduceItem produce = PlayerPrefsBridge.Instance.GetProduceItem(mType);
        // No produce item, or one whose recipe the table lacks, counts as idle.
        Recipe making = produce == null ? null : Recipe.RecipeFetcher.GetRecipeByCopy(produce.RecipeID);
        mViewObj.TextProduce.text = making == null ? "空闲中" : string.Format("正在制作：{0}", making.Name);

        // Lists only the recipes that GetRecipeAll returns for this skill type, the skill's level
        // and the role's sect.
        List<Recipe> recipes = Recipe.RecipeFetcher.GetRecipeAll(mType, skill.Level, player.MySect);
        mRecipeItems = TAppUtility.Instance.AddViewInstantiate(mRecipeItems, mViewObj.Part_ItemRecipe, mViewObj.RootRecipe, recipes.Count);
        for (int i = 0; i < recipes.Count; i++)
        {
            Recipe recipe = recipes[i];
            RecipeItemObj item = mRecipeItems[i];
            item.TextName.text = recipe.Name;
            // While something is being made, every produce button is disabled and its caption
            // greyed; when the skill is idle, all buttons are live and their captions white.
            item.BtnProduce.enabled = making == null;
            item.TextBtnProduce.color = making == null ? Color.white : TUtility.Color_Btn_Disable;
            // recipe is declared inside the loop body, so each button's closure keeps its own
            // recipe; capturing i instead would give every button the value i has after the loop
            // ends.
            item.BtnProduce.SetOnAduioClick(() => BtnEvt_Produce(recipe.Idx));
        }
        // TextNull is a Text, so its GameObject is the thing toggled.
        mViewObj.TextNull.gameObject.SetActive(recipes.Count == 0);
    }

    private void BtnEvt_Produce(int recipeId)
    {
        // Loading stays on until S2C_StartProduce switches it off.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_StartProduce(recipeId));
    }

    private void S2C_StartProduce(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The message names the recipe from the reply's RecipeId, not the one that was clicked.
        Recipe recipe = Recipe.RecipeFetcher.GetRecipeByCopy(MessageBridge.Instance.S2C_StartProduce(ios).RecipeId);
        MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("开始制作{0}", recipe.Name), LobbyUIMsgType.System, false);
        // Fresh reads the produce item again, so the buttons follow whatever is being made now.
        Fresh();
    }

    private void BtnEvt_OpenProp()
    {
        // Passes Fresh, not just an update of the tool line, so the whole panel is redrawn when
        // the upgrade window calls back.
        UIRootMgr.Instance.OpenWindow<Window_PropLevelUp>(WinName.Window_PropLevelUp, CloseUIEvent.None).OpenWindow(mType, Fresh);
    }

    private void BtnEvt_Back()
    {
        // This window closes first, and then the cave opens on its LifeSkill tab with CloseAll.
        CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_CaveChoose>(WinName.WindowBig_CaveChoose, CloseUIEvent.CloseAll).OpenWindow(WindowBig_CaveChoose.ChildTab.LifeSkill);
    }

    public class ViewObj
    {
        public Text TextTitle;
        public Text TextLevel;
        public Text TextProp;
        public Button BtnProp;
        public Text TextProduce;
        public Transform RootRecipe;
        public GameObject Part_ItemRecipe;
        public Text TextNull;
        public Button BtnBack;

        public ViewObj(UIViewBase view)
        {
            TextTitle = view.GetCommon<Text>("TextTitle");
            TextLevel = view.GetCommon<Text>("TextLevel");
            TextProp = view.GetCommon<Text>("TextProp");
            BtnProp = view.GetCommon<Button>("BtnProp");
            TextProduce = view.GetCommon<Text>("TextProduce");
            RootRecipe = view.GetCommon<Transform>("RootRecipe");
            Part_ItemRecipe = view.GetCommon<GameObject>("Part_ItemRecipe");
            TextNull = view.GetCommon<Text>("TextNull");
            BtnBack = view.GetCommon<Button>("BtnBack");
        }
    }

    public class RecipeItemObj : SmallViewObj
    {
        public Text TextName;
        public Button BtnProduce;
        public Text TextBtnProduce;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            BtnProduce = view.GetCommon<Button>("BtnProduce");
            TextBtnProduce = view.GetCommon<Text>("TextBtnProduce");
        }
    }
}
