/*
 * Shows the panel that lists the player's auxiliary skills as rows, with each row's unlock state,
 * proficiency bar, level-up button and current production. OpenWindow builds the rows from
 * PlayerData.AuxSkillList, binds the buttons and sets badges. The button handlers check bag space,
 * set the loading flag, remember the skill in mTempType and send a request. The registered server
 * replies clear the loading flag and refresh that skill's row through FreshProficiency. Each row's
 * production finish time is kept in mFinishTime, and Update counts it down every 30 frames,
 * switching the row from the speed-up button to the claim button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections.Generic;
using Common;

/// <summary>
/// 副技系统配方面板
/// </summary>
public class Window_Recipe : WindowBase
{
    #region 视图
    /// <summary>
    /// Built on the first OpenWindow call and reused on later openings.
    /// </summary>
    ViewObj mViewObj;
    /// <summary>
    /// Holds the row template and the container the skill rows are created under, looked up by name
    /// from the window's view.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemRecipeType;

        public Transform RootItemRecipe;

        public ViewObj(UIViewBase view)
        {
            Part_ItemRecipeType = view.GetCommon<GameObject>("Part_ItemRecipeType");
            RootItemRecipe = view.GetCommon<Transform>("RootItemRecipe");
        }
    }

    /// <summary>
    /// 副技物体
    /// </summary>
    public class AuxSkillItemObj : SmallViewObj
    {
        public Text TextLevel;
        public ProgressScrollFilled ProScrollRoot;
        /// <summary>
        /// 前往按钮
        /// </summary>
        public Button BtnEnter;
        public Text TextBtnEnter;

        /// <summary>
        /// 升级按钮
        /// </summary>
        public Button BtnLvUp;

        /// <summary>
        /// 空闲时
        /// </summary>
        public GameObject MarkIdle;

        /// <summary>
        /// 合成时
        /// </summary>
        public GameObject Porduce;
        public Text TextLastTime;
        public Button BtnGetAward;
        public Button BtnUpSpeed;

        /// <summary>
        /// 开放条件
        /// </summary>
        public Text TextOpenDemand;
        public GameObject OpenModu;

        /// <summary>
        /// 物体
        /// </summary>
        public GameObject gameobject;

        /// <summary>
        /// Binds one skill row's widgets by name.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            // Returns at once when View is already non-null, so calling Init again on a reused row
            // does not repeat the lookups.
            if (View != null) return;
            base.Init(view);

            TextLevel = view.GetCommon<Text>("TextLevel");
            ProScrollRoot = view.GetCommon<ProgressScrollFilled>("ProScrollRoot");
            BtnEnter = view.GetCommon<Button>("BtnEnter");
            TextBtnEnter = view.GetCommon<Text>("TextBtnEnter");
            BtnLvUp = view.GetCommon<Button>("BtnLvUp");
            MarkIdle = view.GetCommon<GameObject>("MarkIdle");
            Porduce = view.GetCommon<GameObject>("Porduce");
            TextLastTime = view.GetCommon<Text>("TextLastTime");
            BtnGetAward = view.GetCommon<Button>("BtnGetAward");
            BtnUpSpeed = view.GetCommon<Button>("BtnUpSpeed");
            TextOpenDemand = view.GetCommon<Text>("TextOpenDemand");
            OpenModu = view.GetCommon<GameObject>("OpenModu");
            gameobject = view.gameObject;
        }
    }

    public class LvUpViewObj
    {
        /// <summary>
        /// 等级
        /// </summary>
        public Text TextLevel;

        /// <summary>
        /// 强化效果
        /// </summary>
        public Text TextEffect;
        public Button BtnLvUp;
        public Button BtnUpCancel;

        /// <summary>
        /// 升阶消耗
        /// </summary>
        public Text TextNumDiamond;

        /// <summary>
        /// 技能名称
        /// </summary>
        public Text TextTitle;
        public Text TextBtnLvUp;
        /// <summary>
        /// Looks up each widget by name from the given view and assigns it only while that field is
        /// still null.
        /// </summary>
        public LvUpViewObj(UIViewBase view)
        {
            if (TextLevel == null)
            {
                TextLevel = view.GetCommon<Text>("TextLevel");
            }

            if (TextEffect == null)
            {
                TextEffect = view.GetCommon<Text>("TextEffect");
            }
            if (BtnLvUp == null)
            {
                BtnLvUp = view.GetCommon<Button>("BtnLvUp");
            }
            if (BtnUpCancel == null)
            {
                BtnUpCancel = view.GetCommon<Button>("BtnUpCancel");
            }
            if (TextNumDiamond == null)
            {
                TextNumDiamond = view.GetCommon<Text>("TextNumDiamond");
            }

            if (TextTitle == null)
            {
                TextTitle = view.GetCommon<Text>("TextTitle");
            }

            if (TextBtnLvUp == null)
            {
                TextBtnLvUp = view.GetCommon<Text>("TextBtnLvUp");
            }
        }
    }
    #endregion

    /// <summary>
    /// 副技物体列表
    /// </summary>
    List<AuxSkillItemObj> mListSkillItem = new List<AuxSkillItemObj>();

    /// <summary>
    /// 完成时间
    /// </summary>
    long[] mFinishTime = new long[5];

    /// <summary>
    /// 技能种类
    /// </summary>
    AuxSkillLevel.SkillType mTempType;

    /// <summary>
    /// Scratch value for FreshTime: the finish time minus the current timestamp, clamped to 0 once
    /// the timer has run out.
    /// </summary>
    long mOffsetTime;

    /// <summary>
    /// 打开窗口
    /// </summary>
    public void OpenWindow()
    {
        // The view lookup runs once per window instance; OpenWin and the handler registration run
        // on every call.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        // The three replies registered here each end in FreshProficiency(mTempType), so every
        // request path must set mTempType before it sends.
        RegisterNetCodeHandler(NetCode_S.AuxSkillLevelUp, S2C_AuxSkillLevelUp);
        RegisterNetCodeHandler(NetCode_S.ProduceAccelerate, S2C_ProduceAccelerate);
        RegisterNetCodeHandler(NetCode_S.FinishProduce, S2C_FinishProduce);

        // FreshRecipeItem must run before FreshBadge, because FreshBadge indexes mListSkillItem by
        // row position.
        FreshRecipeItem();
        FreshBadge();
    }

    public override void FreshBadge()
    {
        base.FreshBadge();
        int buildingLevel = 0;
        AuxSkillLevel[] auxSkillLevels = PlayerPrefsBridge.Instance.PlayerData.AuxSkillList;
        for (int i = 0; i < mListSkillItem.Count; i++)
        {
            // Row position is mapped to a skill type, and the type's integer value indexes
            // AuxSkillList; for example, row 2 maps to Forge and reads AuxSkillList[(int)Forge].
            int skillIndex = (int)GetSkillType(i);
            bool bIsShowGreenHint = false;
            BadgeTips.SetBadgeViewFalse(mListSkillItem[i].BtnEnter.transform);
            AuxSkillLevel auxSkillLevel = auxSkillLevels[skillIndex];
            buildingLevel = 0;
            if (auxSkillLevel != null)
            {
                if (auxSkillLevel.Type == AuxSkillLevel.SkillType.Forge)
                {
                    buildingLevel = GameConstUtils.module_make_equip;
                }
                else if (auxSkillLevel.Type == AuxSkillLevel.SkillType.MakeDrug)
                {
                    buildingLevel = GameConstUtils.module_make_drug;
                }
                else if (auxSkillLevel.Type == AuxSkillLevel.SkillType.Mine)
                {
                    buildingLevel = GameConstUtils.module_make_mine;
                }
                else if (auxSkillLevel.Type == AuxSkillLevel.SkillType.GatherHerb)
                {
                    buildingLevel = GameConstUtils.module_make_herb;
                }
                // Rune, and any type not listed above, keeps buildingLevel at 0, so the level
                // check passes for any player level of 0 or more.
                bIsShowGreenHint = (int)PlayerPrefsBridge.Instance.PlayerData.Level >= buildingLevel;
            }

            // A badge appears only when the guide status for this skill's key is ShowBadge and the
            // skill is unlocked; BtnEvt_RecipeItemClick resets the same key to Normal.
            if (GuideMgr.Instance.GetUIStatus(GuidePointUI.Cave_AuxSkillTab_SkillType.ToString() + skillIndex) == BadgeStatus.ShowBadge
                && bIsShowGreenHint)
            {
                BadgeTips.SetBadgeView(mListSkillItem[i].BtnEnter.transform, -15, -25);
            }
        }

        //监听已完成
        AppEvtMgr.Instance.Register(new EvtItemData(EvtType.ProductFinish, string.Empty), EvtListenerType.ProductFinish, delegate (object o)
        {
            // On each ProductFinish event, the finished recipes are mapped to their skill types,
            // and a badge is put on each matching row's enter button.
            List<int> recipeList = PlayerPrefsBridge.Instance.GetProduceAccessor().GetFinishRecipeList();
            List<AuxSkillLevel.SkillType> temp = Recipe.GetSkillListByRecipe(recipeList);
            for (int j = 0; j < temp.Count; j++)
            {
                BadgeTips.SetBadgeView(mListSkillItem[GetSkillTypeIndex(temp[j])].BtnEnter.transform, -15, -25);
            }
        }
        , true);
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    /// <summary>
    /// 副技物体熟练度,更新时间
    /// </summary>
    /// <param name="skillType"></param>
    private void FreshProficiency(AuxSkillLevel.SkillType skillType)
    {
        // Reads the skill by its enum value, but finds the row by GetSkillTypeIndex, so the array
        // order and the row order are kept apart.
        AuxSkillLevel skill = PlayerPrefsBridge.Instance.PlayerData.AuxSkillList[(int)skillType];
        AuxSkillItemObj item = mListSkillItem[GetSkillTypeIndex(skill.Type)];

        item.TextLevel.text = skill.Name;
        //满级且到上限
        if (skill.Level >= GameConstUtils.max_auxskill_level && skill.CurProficiency >= skill.Proficiency)
        {
            item.BtnLvUp.enabled = false;
            item.ProScrollRoot.Fresh(1, "满  级");
        }
        //到上限
        else if (skill.CurProficiency >= skill.Proficiency)
        {
            //需提升人物等级
            if ((int)PlayerPrefsBridge.Instance.PlayerData.Level < skill.State)
            {
                // The proficiency is full, but the player's level is below skill.State, so the bar
                // shows the name of the realm for skill.State that unlocks the level-up.
                item.BtnLvUp.enabled = false;
                HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(skill.State);
                item.ProScrollRoot.Fresh(1, string.Format("{0}可升级", levelUp.Name));
            }
            else
            {
                // Full proficiency and enough player level: this is the only branch that enables
                // the level-up button and binds its click.
                item.BtnLvUp.enabled = true;
                item.ProScrollRoot.Fresh(1, "点击升级");
                item.BtnLvUp.SetOnAduioClick(delegate ()
                {
                    BtnEvt_UpLevelAuxSkill(skill.Type);
                });
            }
        }
        else
        {
            // Partial proficiency: for example, 30 of 120 fills the bar to 0.25 and labels it
            // "30/120".
            item.BtnLvUp.enabled = false;
            item.ProScrollRoot.Fresh(skill.CurProficiency / (float)skill.Proficiency, string.Format("{0}/{1}", skill.CurProficiency, skill.Proficiency));
        }

        //制作中
        ProduceItem produce = PlayerPrefsBridge.Instance.GetProduceItem(skill.Type);
        // An active production shows the producing panel and stores its finish time; otherwise the
        // row shows as idle and its slot is set to 0, which FreshTime skips.
        if (produce != null)
        {
            item.Porduce.SetActive(true);
            item.MarkIdle.SetActive(false);

            mFinishTime[GetSkillTypeIndex(skill.Type)] = produce.FinishTime;

            // The recipe ID and type are copied into locals, so the closures keep this
            // production's values even if the row is rebound later.
            int recipeID = produce.RecipeID;
            AuxSkillLevel.SkillType type = skill.Type;
            item.BtnUpSpeed.SetOnAduioClick(delegate ()
            {
                BtnEvt_Accelerate(recipeID, type);
            });
            item.BtnGetAward.SetOnAduioClick(delegate ()
            {
                BtnEvt_FinishProduce(recipeID, type);
            });
        }
        else
        {
            item.Porduce.SetActive(false);
            item.MarkIdle.SetActive(true);
            mFinishTime[GetSkillTypeIndex(skill.Type)] = 0;
        }

        // Updates the countdown text and buttons at once instead of waiting for the next 30-frame
        // tick in Update.
        FreshTime();
    }

    /// <summary>
    /// 副技类型转换索引
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    int GetSkillTypeIndex(AuxSkillLevel.SkillType type)
    {
        // Gives the row and mFinishTime slot for a skill type; it is the inverse of GetSkillType
        // for the five listed types.
        switch (type)
        {
            case AuxSkillLevel.SkillType.MakeDrug:
                return 0;
            case AuxSkillLevel.SkillType.GatherHerb:
                return 1;
            case AuxSkillLevel.SkillType.Forge:
                return 2;
            case AuxSkillLevel.SkillType.Mine:
                return 3;
            case AuxSkillLevel.SkillType.Rune:
                return 4;
            // Any unlisted type, including Max, falls back to slot 0 (MakeDrug's row).
            default:
                return 0;
        }
    }

    AuxSkillLevel.SkillType GetSkillType(int pos)
    {
        switch (pos)
        {
            case 0:
                return AuxSkillLevel.SkillType.MakeDrug;
            case 1:
                return AuxSkillLevel.SkillType.GatherHerb;
            case 2:
                return AuxSkillLevel.SkillType.Forge;
            case 3:
                return AuxSkillLevel.SkillType.Mine;
            case 4:
                return AuxSkillLevel.SkillType.Rune;
            // Positions beyond 4 return Max, unlike GetSkillTypeIndex, which falls back to 0.
            default:
                return AuxSkillLevel.SkillType.Max;
        }
    }

    /// <summary>
    /// 刷新配方
    /// </summary>
    void FreshRecipeItem()
    {
        AuxSkillLevel[] auxSkillLevels = PlayerPrefsBridge.Instance.PlayerData.AuxSkillList;
        PropLevelUp[] itemSkillLevels = PlayerPrefsBridge.Instance.PlayerData.PropLevelList;
        // The returned list replaces mListSkillItem, sized from the template under RootItemRecipe
        // for auxSkillLevels.Length entries.
        mListSkillItem = TAppUtility.Instance.AddViewInstantiate(mListSkillItem, mViewObj.Part_ItemRecipeType, mViewObj.RootItemRecipe, auxSkillLevels.Length);

        int buildingLevel = 0;
        for (int i = 0; i < mListSkillItem.Count; i++)
        {
            int skillIndex = (int)GetSkillType(i);
            AuxSkillLevel auxSkillLevel = auxSkillLevels[skillIndex];
            buildingLevel = 0;
            // A null skill entry hides the row entirely, while a locked skill stays in the list
            // with its lock text shown.
            if (auxSkillLevel != null)
            {
                AuxSkillItemObj smallViewObj = mListSkillItem[i];
                smallViewObj.TextBtnEnter.text = TUtility.TryGetAuxSkillTypeStr((AuxSkillLevel.SkillType)skillIndex);

                if (auxSkillLevel.Type == AuxSkillLevel.SkillType.Forge)
                {
                    buildingLevel = GameConstUtils.module_make_equip;
                }
                else if (auxSkillLevel.Type == AuxSkillLevel.SkillType.MakeDrug)
                {
                    buildingLevel = GameConstUtils.module_make_drug;
                }
                else if (auxSkillLevel.Type == AuxSkillLevel.SkillType.Mine)
                {
                    buildingLevel = GameConstUtils.module_make_mine;
                }
                else if (auxSkillLevel.Type == AuxSkillLevel.SkillType.GatherHerb)
                {
                    buildingLevel = GameConstUtils.module_make_herb;
                }

                // The same unlock-level rule as in FreshBadge; unlocked rows get their name,
                // proficiency and production state, and have their enter button bound.
                if ((int)PlayerPrefsBridge.Instance.PlayerData.Level >= buildingLevel)
                {
                    smallViewObj.OpenModu.SetActive(true);
                    smallViewObj.TextOpenDemand.gameObject.SetActive(false);
                    smallViewObj.BtnEnter.enabled = true;
                    smallViewObj.TextBtnEnter.color = new Color(1, 0.7764706f, 0.27058825f, 1);
                    smallViewObj.TextLevel.text = auxSkillLevel.Name;
                    FreshProficiency(auxSkillLevel.Type);

                    // The type is copied so the click handler opens the detail window for this
                    // row's skill.
                    AuxSkillLevel.SkillType tempIndex = auxSkillLevel.Type;
                    mListSkillItem[i].BtnEnter.SetOnAduioClick(delegate ()
                    {
                        BtnEvt_RecipeItemClick(tempIndex);
                    });

                    mListSkillItem[i].gameobject.SetActive(true);
                }
                else
                {
                    // Locked rows show the name of the realm for buildingLevel, disable the enter
                    // button and gray its text, and are not bound to any click.
                    HeroLevelUp levelup = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(buildingLevel);
                    smallViewObj.OpenModu.SetActive(false);
                    smallViewObj.TextOpenDemand.gameObject.SetActive(true);
                    smallViewObj.TextOpenDemand.text = string.Format("开放境界：{0}", levelup.Name);
                    smallViewObj.BtnEnter.enabled = false;
                    smallViewObj.TextBtnEnter.color = TUtility.Color_Btn_Disable;
                }
            }
            else
            {
                mListSkillItem[i].gameobject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 副技配方按钮
    /// </summary>
    public void BtnEvt_RecipeItemClick(AuxSkillLevel.SkillType partIndex)
    {
        // Closes the cave choose window and clears this skill's badge flag before the detail
        // window opens for the chosen skill type.
        UIRootMgr.Instance.CloseWindow_InOpenList(WinName.WindowBig_CaveChoose);
        GuideMgr.Instance.SetUIStatus(GuidePointUI.Cave_AuxSkillTab_SkillType.ToString() + (int)partIndex, BadgeStatus.Normal);
        UIRootMgr.Instance.OpenWindow<Window_RecipeDetial>(WinName.Window_RecipeDetial, CloseUIEvent.CloseCurrent).OpenWindow(partIndex);
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="type"></param>
    public void BtnEvt_UpLevelAuxSkill(AuxSkillLevel.SkillType type)
    {
        // The loading flag set here is cleared by the S2C_AuxSkillLevelUp reply.
        UIRootMgr.Instance.IsLoading = true;
        // mTempType holds only the most recent request's skill, and the reply refreshes that row.
        mTempType = type;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AuxSkillLevelUp((byte)type));
    }

    #region 加速生产

    /// <summary>
    /// 加速
    /// </summary>
    public void BtnEvt_Accelerate(int recipeID, AuxSkillLevel.SkillType type)
    {
        //检查道具空间
        if (type == AuxSkillLevel.SkillType.Forge)
        {
            // Forge output needs room among equipment; every other skill needs room in both the
            // Sundry and Stuff inventories, checked in that order, with the first full one
            // stopping the action.
            bool bCanObtanin = PlayerPrefsBridge.Instance.GetEquipCanObtain();
            if (!bCanObtanin)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("纳戒法宝已满，请清理后操作", UnityEngine.Color.black);
                return;
            }

        }
        else
        {
            bool bCanObtanin = PlayerPrefsBridge.Instance.GetItemCanObtain(ItemInventoryType.Sundry);
            if (!bCanObtanin)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("纳戒杂物已满，请清理后操作", UnityEngine.Color.black);
                return;
            }

            bCanObtanin = PlayerPrefsBridge.Instance.GetItemCanObtain(ItemInventoryType.Stuff);
            if (!bCanObtanin)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("纳戒材料已满，请清理后操作", UnityEngine.Color.black);
                return;
            }
        }
        // The remaining time is the stored finish time minus the AppTimer timestamp; this raw
        // difference is turned into a diamond cost for the confirmation prompt.
        long leftSecond = mFinishTime[GetSkillTypeIndex(type)] - AppTimer.CurTimeStampMsSecond;
        int costDiamond = GameUtils.GetAccelerateCost(leftSecond);
        // Nothing is sent until the player confirms; the cost shown is the one passed on to
        // CallBack_Accelerate.
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("是否消耗{0}仙玉立即完成？", costDiamond)
            , delegate ()
            {
                CallBack_Accelerate(recipeID, costDiamond, type);
            });
    }

    /// <summary>
    /// 加速生产回调
    /// </summary>
    public void CallBack_Accelerate(int recipeID, int costDiamond, AuxSkillLevel.SkillType type)
    {
        // When diamonds are short, the method returns only if ShowStatus returns true; otherwise
        // it goes on to the production check.
        if ((int)PlayerPrefsBridge.Instance.PlayerData.Diamond < costDiamond)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
            {
                return;
            }
        }
        //检查时间是否完成;
        ProduceItem produce = PlayerPrefsBridge.Instance.GetProduceItem(recipeID);
        // Looks up the production again by recipe ID and sends only if it still exists and has
        // time left, so one that finished while the prompt was open sends nothing.
        if (produce != null)
        {
            long leftSecond = produce.FinishTime - AppTimer.CurTimeStampMsSecond;
            if (leftSecond > 0)
            {
                UIRootMgr.Instance.IsLoading = true;
                mTempType = type;
                // Acceleration reuses the finish request with its first argument set to true;
                // BtnEvt_FinishProduce sends false.
                GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FinishProduce(true, recipeID));
            }
        }
    }
    #endregion

    #region 完成生产
    /// <summary>
    /// 完成生产
    /// </summary>
    /// <param name="recipeID"></param>
    ///  <param name="type"></param>
    public void BtnEvt_FinishProduce(int recipeID, AuxSkillLevel.SkillType type)
    {
        if (type == AuxSkillLevel.SkillType.Forge)
        {
            bool bCanObtanin = PlayerPrefsBridge.Instance.GetEquipCanObtain();
            if (!bCanObtanin)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("纳戒法宝已满，请清理后操作", UnityEngine.Color.black);
                return;
            }
        }
        else
        {
            bool bCanObtanin = PlayerPrefsBridge.Instance.GetItemCanObtain(ItemInventoryType.Sundry);
            if (!bCanObtanin)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("纳戒杂物已满，请清理后操作", UnityEngine.Color.black);
                return;
            }

            bCanObtanin = PlayerPrefsBridge.Instance.GetItemCanObtain(ItemInventoryType.Stuff);
            if (!bCanObtanin)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("纳戒材料已满，请清理后操作", UnityEngine.Color.black);
                return;
            }
        }
        // Claiming runs the same bag-space checks as acceleration before it sets loading and sends
        // the finish request.
        UIRootMgr.Instance.IsLoading = true;
        mTempType = type;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FinishProduce(false, recipeID));
    }
    #endregion

    #region 网络回调
    /// <summary>
    /// 加速生产返回
    /// </summary>
    public void S2C_ProduceAccelerate(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The parsed packet is not read further; the row refresh comes from the player data behind
        // FreshProficiency.
        NetPacket.S2C_ProduceAccelerate pkt = MessageBridge.Instance.S2C_ProduceAccelerate(ios);
        FreshProficiency(mTempType);
    }

    /// <summary>
    /// 完成生产返回
    /// </summary>
    public void S2C_FinishProduce(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_FinishProduce pkt = MessageBridge.Instance.S2C_FinishProduce(ios);

        // Shows the dropped items first, then one message for each auto-sold rune, then the total
        // stones from those sales, then the proficiency gained.
        MainUIMgrContainer.LobbyUI.ShowDropInfo(pkt.TranslateList);
        int sellMoney = 0;
        //秘笈出售
        if (pkt.AutoSellRune.Count > 0)
        {
            // Each entry is a rune ID with a count; for example, a sell price of 50 and a count of
            // 3 adds 150 to sellMoney, and entries whose rune is not found add nothing.
            foreach (var item in pkt.AutoSellRune)
            {
                Rune temp = Rune.RuneFetcher.GetRuneByCopy(item.Key);
                if (temp != null)
                {
                    MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("拥有{0}已达上限,自动出售{1}×{2}", temp.Name, temp.Name, item.Value), LobbyUIMsgType.Loot);
                    sellMoney += temp.SellPrice * item.Value;
                }
            }
        }
        // The stones message appears only when at least one rune was sold.
        if (sellMoney > 0)
        {
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("获得 灵石×{0}", sellMoney), LobbyUIMsgType.Loot);
        }
        MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("获得 {0}点熟练度", pkt.Prociency), LobbyUIMsgType.Loot);
        FreshProficiency(mTempType);
    }

    /// <summary>
    /// 副技升级返回
    /// </summary>
    public void S2C_AuxSkillLevelUp(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_AuxSkillLevelUp pkt = MessageBridge.Instance.S2C_AuxSkillLevelUp(ios);
        // Refreshes the row of the skill stored in mTempType by BtnEvt_UpLevelAuxSkill, which
        // updates its level, bar and button state.
        FreshProficiency(mTempType);
    }
    #endregion
    void Update()
    {
        // Refreshes the countdown on every 30th frame instead of every frame; at 60 frames per
        // second that is twice a second.
        if (Time.frameCount % 30 == 0)
        {
            FreshTime();
        }
    }

    void FreshTime()
    {
        // Slot i matches row i, because rows are laid out by GetSkillType(i) and slots are written
        // by GetSkillTypeIndex; a slot of 0 means there is no countdown.
        for (int i = 0; i < mFinishTime.Length; i++)
        {
            if (mFinishTime[i] > 0)
            {
                //更新时间
                mOffsetTime = mFinishTime[i] - AppTimer.CurTimeStampMsSecond;
                // Once the timer runs out, the slot is reset to 0, so later ticks skip it until
                // FreshProficiency stores a new finish time, and the row switches to the claim
                // button.
                if (mOffsetTime <= 0)
                {
                    mFinishTime[i] = 0;
                    mOffsetTime = 0;
                    mListSkillItem[i].BtnUpSpeed.gameObject.SetActive(false);
                    mListSkillItem[i].BtnGetAward.gameObject.SetActive(true);
                }
                else
                {
                    mListSkillItem[i].BtnUpSpeed.gameObject.SetActive(true);
                    mListSkillItem[i].BtnGetAward.gameObject.SetActive(false);
                }
                // The remaining time goes through ToInt_1000 before it is formatted, and once the
                // timer has run out it shows the zeroed value.
                mListSkillItem[i].TextLastTime.text = TUtility.TimeSecondsToDayStr_LCD(mOffsetTime.ToInt_1000());
            }
        }
    }
}
