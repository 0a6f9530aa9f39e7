/*
 * The config tables. Init loads every table from Resources/Config/<RecordClassName> and hands this
 * object to each record's static fetcher; the record classes then look rows up through the
 * I*Fetcher interfaces it implements. ByCopy lookups return a new copy made by the record's copy
 * constructor (or Clone, for the records that have no copy constructor), so a caller may change it;
 * NoCopy lookups and the lists named so return the stored rows. A lookup with no row gives null.
 *
 * A table is a text file, one row a line. A line starting with '#' is a comment and an empty line
 * is skipped. A row is tab-separated typed values in the order the record's Serialize reads them:
 * i:5 int32, h:2 int16, b:1 byte, l:9 int64, f:1.5 float, s:text string, z:1 bool (1/0 or
 * true/false). A list is written as its count, in the type the record reads it with, and then its
 * items. In a string, \n, \t, \f and \\ stand for a line break, a tab, a page break and a
 * backslash. Each row is written with a BinaryWriter into a stream that the record's Serialize
 * then reads; a row that does not parse, or that Serialize does not read to the end, is logged and
 * left out. A missing table is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Each I*Fetcher method below answers from one Table field. Until Init has run, every table field
/// is null, so any lookup made before Init throws a NullReferenceException instead of returning
/// null.
/// </summary>
public class ConfigMgr :
    IAchieveRewardFetcher, IAchievementFetcher, IAuxSkillFetcher, IAvatarResultFetcher, IBookSpellFetcher,
    ICampFetcher, ICampLevelFetcher, ICaveFetcher, IChildEventFetcher, IChildFetcher, IChildLevelUpFetcher,
    IChildNatureFetcher, IChildResultFetcher, IChildTowerFetcher, ICommodityFetcher, IDialogFetcher,
    IEquipFetcher, IErrorStatusFetcher, IFestivityFetcher, IFormationFetcher, IFormationSoulFetcher,
    IGameConstFetcher, IGodFetcher, IGuideStepFetcher, IHeadIconFetcher, IHeroFetcher, IItemFetcher,
    ILevelLimitFetcher, ILevelUpFetcher, ILobbyDialogueFetcher, ILootFetcher, IMapDataFetcher,
    IMapEventFetcher, IMindTreeMapFetcher, INimbusFetcher, INimbusLevelUpFetcher, INimbusWormFetcher,
    IPVEDialogueFetcher, IPartnerEventFetcher, IPartnerFetcher, IPartnerGroupFetcher, IPetFetcher,
    IPetLevelUpFetcher, IPrestigeLevelFetcher, IPrestigeTaskFetcher, IPropLevelUpFetcher, IRechargeFetcher,
    IRecipeFetcher, IResourceMapEventFetcher, IRuleFetcher, IRulePageFetcher, IRulePosFetcher, IRuneFetcher,
    ISectFetcher, IShopFetcher, ISoulBodyFetcher, ISoulFetcher, ISpellFetcher, ISpellLevelUpFetcher,
    ISpellObtainFetcher, IStockFetcher, ISubFestivityFetcher, ITitleFetcher, ITowerFetcher,
    ITravelEventFetcher, ITravelFetcher, ITravelSmallEventFetcher
{
    /// <summary>
    /// The resource folder of the tables.
    /// </summary>
    public const string ConfigFolder = "Config/";

    /// <summary>
    /// Created the first time Instance is read and kept for the rest of the run.
    /// </summary>
    private static ConfigMgr sInstance;

    /// <summary>
    /// The one table set; the start calls ConfigMgr.Instance.Init().
    /// </summary>
    public static ConfigMgr Instance
    {
        get
        {
            if (sInstance == null)
            {
                // Only creates the object. The tables stay unloaded until someone calls Init on
                // it.
                sInstance = new ConfigMgr();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// One loaded table: its rows in file order, found by Idx (or by Name for the tables keyed by a
    /// text), and how a row is copied.
    /// </summary>
    private class Table<T> where T : DescObject
    {
        /// <summary>
        /// Keeps every row that parsed, including rows whose Idx or Name a later row took over in
        /// the lookups. Find, FindAll and CopyAll can therefore reach a row that Get no longer
        /// returns.
        /// </summary>
        public readonly List<T> Rows = new List<T>();
        /// <summary>
        /// Keyed by DescObject.Idx; it holds the last row read for each Idx.
        /// </summary>
        private readonly Dictionary<int, T> mByIdx = new Dictionary<int, T>();
        /// <summary>
        /// Keyed by DescObject.Name. Rows whose Name is null are not put in here.
        /// </summary>
        private readonly Dictionary<string, T> mByName = new Dictionary<string, T>();
        /// <summary>
        /// The copy function Load was given: the record's copy constructor, or Clone for Rule,
        /// RulePage, RulePos and SubFestivity.
        /// </summary>
        private readonly Func<T, T> mCopy;

        public Table(Func<T, T> copy)
        {
            mCopy = copy;
        }

        /// <summary>
        /// A later row with the same Idx or Name replaces the earlier one in the lookups.
        /// </summary>
        public void Add(T row)
        {
            Rows.Add(row);
            // Example: two rows with Idx 5. Rows holds both, Get(5) returns the second, and Find
            // with an Idx match returns the first.
            mByIdx[row.Idx] = row;
            if (row.Name != null)
            {
                // Without this check, a null Name would make the dictionary throw and lose the
                // row.
                mByName[row.Name] = row;
            }
        }

        public T Get(int idx)
        {
            T row;
            // A missing Idx gives null. ByCopy lookups pass that null through Copy.
            return mByIdx.TryGetValue(idx, out row) ? row : null;
        }

        public T GetByName(string name)
        {
            T row;
            // Checks for null first, so GetByName(null) gives null instead of the dictionary's
            // ArgumentNullException.
            return name != null && mByName.TryGetValue(name, out row) ? row : null;
        }

        public T Copy(T row)
        {
            // Passes null through without calling mCopy, so a lookup that finds no row gives null.
            return row == null ? null : mCopy(row);
        }

        public T GetCopy(int idx)
        {
            return Copy(Get(idx));
        }

        public T Find(Predicate<T> match)
        {
            // Returns the first match in file order, or null when nothing matches.
            return Rows.Find(match);
        }

        public T FindCopy(Predicate<T> match)
        {
            // Copies only the one row found, or gives null.
            return Copy(Rows.Find(match));
        }

        /// <summary>
        /// The stored rows that match, in a new list.
        /// </summary>
        public List<T> FindAll(Predicate<T> match)
        {
            // The list is new, but its items are the stored rows: a caller that changes them
            // changes the table for every later lookup.
            return Rows.FindAll(match);
        }

        /// <summary>
        /// Copies of the rows that match (every row for a null match).
        /// </summary>
        public List<T> CopyAll(Predicate<T> match)
        {
            // Every item in the result is a fresh copy, so callers may sort the list and edit the
            // rows freely.
            List<T> result = new List<T>();
            for (int i = 0; i < Rows.Count; i++)
            {
                if (match == null || match(Rows[i]))
                {
                    // mCopy is called directly here because rows taken from Rows are never null
                    // (Add puts in only parsed rows).
                    result.Add(mCopy(Rows[i]));
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Every table field is null until Init assigns it.
    /// </summary>
    private Table<AchieveReward> mAchieveReward;
    private Table<Achievement> mAchievement;
    private Table<AuxSkillLevel> mAuxSkillLevel;
    private Table<AvatarResult> mAvatarResult;
    private Table<BookSpell> mBookSpell;
    private Table<Camp> mCamp;
    private Table<CampLevel> mCampLevel;
    private Table<Cave> mCave;
    private Table<ChildEvent> mChildEvent;
    private Table<Child> mChild;
    private Table<ChildLevelUp> mChildLevelUp;
    private Table<ChildNature> mChildNature;
    private Table<ChildResult> mChildResult;
    private Table<ChildTower> mChildTower;
    private Table<Commodity> mCommodity;
    private Table<Dialog> mDialog;
    private Table<Equip> mEquip;
    private Table<ErrorStatus> mErrorStatus;
    private Table<Festivity> mFestivity;
    private Table<Formation> mFormation;
    private Table<FormationSoul> mFormationSoul;
    private Table<GameConst> mGameConst;
    private Table<God> mGod;
    private Table<GuideStep> mGuideStep;
    private Table<HeadIcon> mHeadIcon;
    private Table<Hero> mHero;
    private Table<Item> mItem;
    private Table<LevelLimit> mLevelLimit;
    private Table<HeroLevelUp> mHeroLevelUp;
    private Table<LobbyDialogue> mLobbyDialogue;
    private Table<Loot> mLoot;
    private Table<MapData> mMapData;
    private Table<MapEvent> mMapEvent;
    private Table<MindTreeMap> mMindTreeMap;
    private Table<Nimbus> mNimbus;
    private Table<NimbusLevelUp> mNimbusLevelUp;
    private Table<NimbusWorm> mNimbusWorm;
    private Table<PVEDialogue> mPVEDialogue;
    private Table<PartnerEvent> mPartnerEvent;
    private Table<Partner> mPartner;
    private Table<PartnerGroup> mPartnerGroup;
    private Table<Pet> mPet;
    private Table<PetLevelUp> mPetLevelUp;
    private Table<PrestigeLevel> mPrestigeLevel;
    private Table<PrestigeTask> mPrestigeTask;
    private Table<PropLevelUp> mPropLevelUp;
    private Table<Recharge> mRecharge;
    private Table<Recipe> mRecipe;
    private Table<ResourceMapEvent> mResourceMapEvent;
    private Table<Rule> mRule;
    private Table<RulePage> mRulePage;
    private Table<RulePos> mRulePos;
    private Table<Rune> mRune;
    private Table<Sect> mSect;
    private Table<Shop> mShop;
    private Table<SoulBody> mSoulBody;
    private Table<Soul> mSoul;
    private Table<Spell> mSpell;
    private Table<SpellLevelUp> mSpellLevelUp;
    private Table<SpellObtain> mSpellObtain;
    private Table<Stock> mStock;
    private Table<SubFestivity> mSubFestivity;
    private Table<Title> mTitle;
    private Table<Tower> mTower;
    private Table<TravelEvent> mTravelEvent;
    private Table<Travel> mTravel;
    private Table<TravelSmallEvent> mTravelSmallEvent;

    /// <summary>
    /// Loads every table, sets every record's static fetcher to this object (a fetcher already set
    /// is kept, as the records' setters do) and fills GameConstUtils.
    /// </summary>
    public void Init()
    {
        // All tables are read before any fetcher is assigned. On a first Init, the record classes'
        // fetchers are therefore still unset while rows are being parsed.
        mAchieveReward = Load(() => new AchieveReward(), r => new AchieveReward(r));
        mAchievement = Load(() => new Achievement(), r => new Achievement(r));
        mAuxSkillLevel = Load(() => new AuxSkillLevel(), r => new AuxSkillLevel(r));
        mAvatarResult = Load(() => new AvatarResult(), r => new AvatarResult(r));
        mBookSpell = Load(() => new BookSpell(), r => new BookSpell(r));
        mCamp = Load(() => new Camp(), r => new Camp(r));
        mCampLevel = Load(() => new CampLevel(), r => new CampLevel(r));
        mCave = Load(() => new Cave(), r => new Cave(r));
        mChildEvent = Load(() => new ChildEvent(), r => new ChildEvent(r));
        mChild = Load(() => new Child(), r => new Child(r));
        mChildLevelUp = Load(() => new ChildLevelUp(), r => new ChildLevelUp(r));
        mChildNature = Load(() => new ChildNature(), r => new ChildNature(r));
        mChildResult = Load(() => new ChildResult(), r => new ChildResult(r));
        mChildTower = Load(() => new ChildTower(), r => new ChildTower(r));
        mCommodity = Load(() => new Commodity(), r => new Commodity(r));
        mDialog = Load(() => new Dialog(), r => new Dialog(r));
        mEquip = Load(() => new Equip(), r => new Equip(r));
        mErrorStatus = Load(() => new ErrorStatus(), r => new ErrorStatus(r));
        mFestivity = Load(() => new Festivity(), r => new Festivity(r));
        mFormation = Load(() => new Formation(), r => new Formation(r));
        mFormationSoul = Load(() => new FormationSoul(), r => new FormationSoul(r));
        mGameConst = Load(() => new GameConst(), r => new GameConst(r));
        mGod = Load(() => new God(), r => new God(r));
        mGuideStep = Load(() => new GuideStep(), r => new GuideStep(r));
        mHeadIcon = Load(() => new HeadIcon(), r => new HeadIcon(r));
        mHero = Load(() => new Hero(), r => new Hero(r));
        mItem = Load(() => new Item(), r => new Item(r));
        mLevelLimit = Load(() => new LevelLimit(), r => new LevelLimit(r));
        mHeroLevelUp = Load(() => new HeroLevelUp(), r => new HeroLevelUp(r));
        mLobbyDialogue = Load(() => new LobbyDialogue(), r => new LobbyDialogue(r));
        mLoot = Load(() => new Loot(), r => new Loot(r));
        mMapData = Load(() => new MapData(), r => new MapData(r));
        mMapEvent = Load(() => new MapEvent(), r => new MapEvent(r));
        mMindTreeMap = Load(() => new MindTreeMap(), r => new MindTreeMap(r));
        mNimbus = Load(() => new Nimbus(), r => new Nimbus(r));
        mNimbusLevelUp = Load(() => new NimbusLevelUp(), r => new NimbusLevelUp(r));
        mNimbusWorm = Load(() => new NimbusWorm(), r => new NimbusWorm(r));
        mPVEDialogue = Load(() => new PVEDialogue(), r => new PVEDialogue(r));
        mPartnerEvent = Load(() => new PartnerEvent(), r => new PartnerEvent(r));
        mPartner = Load(() => new Partner(), r => new Partner(r));
        mPartnerGroup = Load(() => new PartnerGroup(), r => new PartnerGroup(r));
        mPet = Load(() => new Pet(), r => new Pet(r));
        mPetLevelUp = Load(() => new PetLevelUp(), r => new PetLevelUp(r));
        mPrestigeLevel = Load(() => new PrestigeLevel(), r => new PrestigeLevel(r));
        mPrestigeTask = Load(() => new PrestigeTask(), r => new PrestigeTask(r));
        mPropLevelUp = Load(() => new PropLevelUp(), r => new PropLevelUp(r));
        mRecharge = Load(() => new Recharge(), r => new Recharge(r));
        mRecipe = Load(() => new Recipe(), r => new Recipe(r));
        mResourceMapEvent = Load(() => new ResourceMapEvent(), r => new ResourceMapEvent(r));
        // Rule, RulePage, RulePos and SubFestivity have no copy constructor; their Clone copies.
        mRule = Load(() => new Rule(), r => r.Clone());
        mRulePage = Load(() => new RulePage(), r => r.Clone());
        mRulePos = Load(() => new RulePos(), r => r.Clone());
        mRune = Load(() => new Rune(), r => new Rune(r));
        mSect = Load(() => new Sect(), r => new Sect(r));
        mShop = Load(() => new Shop(), r => new Shop(r));
        mSoulBody = Load(() => new SoulBody(), r => new SoulBody(r));
        mSoul = Load(() => new Soul(), r => new Soul(r));
        mSpell = Load(() => new Spell(), r => new Spell(r));
        mSpellLevelUp = Load(() => new SpellLevelUp(), r => new SpellLevelUp(r));
        mSpellObtain = Load(() => new SpellObtain(), r => new SpellObtain(r));
        // Stock has only its copy constructor; from null it makes an empty row.
        mStock = Load(() => new Stock(null), r => new Stock(r));
        mSubFestivity = Load(() => new SubFestivity(), r => r.Clone());
        mTitle = Load(() => new Title(), r => new Title(r));
        mTower = Load(() => new Tower(), r => new Tower(r));
        mTravelEvent = Load(() => new TravelEvent(), r => new TravelEvent(r));
        mTravel = Load(() => new Travel(), r => new Travel(r));
        mTravelSmallEvent = Load(() => new TravelSmallEvent(), r => new TravelSmallEvent(r));

        // The record setters keep the first fetcher they got. Running Init again on this object
        // replaces the tables, and the fetchers, which are already this object, see the new ones.
        // If a different ConfigMgr had been assigned first, the record classes would keep looking
        // rows up there.
        AchieveReward.AchieveRewardFetcher = this;
        Achievement.AchievementFetcher = this;
        AuxSkillLevel.AuxSkillFetcher = this;
        AvatarResult.AvatarResultFetcher = this;
        BookSpell.BookSpellFetcher = this;
        Camp.CampFetcher = this;
        CampLevel.CampLevelFetcher = this;
        Cave.CaveFetcher = this;
        ChildEvent.ChildEventFetcher = this;
        Child.ChildFetcher = this;
        ChildLevelUp.ChildLevelUpFetcher = this;
        ChildNature.ChildNatureFetcher = this;
        ChildResult.ChildResultFetcher = this;
        ChildTower.ChildTowerFetcher = this;
        Commodity.CommodityFetcher = this;
        Dialog.DialogFetcher = this;
        Equip.EquipFetcher = this;
        ErrorStatus.ErrorStatusFetcher = this;
        Festivity.FestivityFetcher = this;
        Formation.FormationFetcher = this;
        FormationSoul.FormationSoulFetcher = this;
        GameConst.GameConstFetcher = this;
        God.GodFetcher = this;
        GuideStep.GuideStepFetcher = this;
        HeadIcon.HeadIconFetcher = this;
        Hero.HeroFetcher = this;
        Item.ItemFetcher = this;
        LevelLimit.LevelLimitFetcher = this;
        HeroLevelUp.LevelUpFetcher = this;
        LobbyDialogue.LobbyDialogueFetcher = this;
        Loot.LootFetcher = this;
        MapData.MapDataFetcher = this;
        MapEvent.MapEventFetcher = this;
        MindTreeMap.MindTreeMapFetcher = this;
        Nimbus.NimbusFetcher = this;
        NimbusLevelUp.NimbusLevelUpFetcher = this;
        NimbusWorm.NimbusWormFetcher = this;
        PVEDialogue.PVEDialogueFetcher = this;
        PartnerEvent.PartnerEventFetcher = this;
        Partner.PartnerFetcher = this;
        PartnerGroup.PartnerGroupFetcher = this;
        Pet.PetFetcher = this;
        PetLevelUp.petLevelUpFetcher = this;
        PrestigeLevel.PrestigeLevelFetcher = this;
        PrestigeTask.PrestigeTaskFetcher = this;
        PropLevelUp.propLevelUpFetcher = this;
        Recharge.RechargeFetcher = this;
        Recipe.RecipeFetcher = this;
        ResourceMapEvent.ResourceMapEventFetcher = this;
        Rule.RuleFetcher = this;
        RulePage.RulePageFetcher = this;
        RulePos.RulePosFetcher = this;
        Rune.RuneFetcher = this;
        Sect.SectFetcher = this;
        Shop.ShopFetcher = this;
        SoulBody.SoulBodyFetcher = this;
        Soul.SoulFetcher = this;
        Spell.SpellFetcher = this;
        SpellLevelUp.SpellLevelUpFetcher = this;
        SpellObtain.SpellObtainFetcher = this;
        Stock.StockFetcher = this;
        SubFestivity.SubFestivityFetcher = this;
        Title.TitleFetcher = this;
        Tower.TowerFetcher = this;
        TravelEvent.TravelEventFetcher = this;
        Travel.TravelFetcher = this;
        TravelSmallEvent.TravelSmallEventFetcher = this;

        // Runs last, after every fetcher is assigned, so any lookup it makes through the record
        // classes reaches the tables just loaded.
        GameConstUtils.Init();
    }

    #region 读表

    /// <summary>
    /// Reads the table named after T (Config/ and T's class name) into a new table; a missing file
    /// gives an empty table.
    /// </summary>
    private static Table<T> Load<T>(Func<T> create, Func<T, T> copy) where T : DescObject
    {
        // Only the bare class name is used. HeroLevelUp, for example, reads Config/HeroLevelUp
        // even though its fetcher interface is ILevelUpFetcher.
        string name = typeof(T).Name;
        Table<T> table = new Table<T>(copy);
        // Resources.Load gives null when no TextAsset exists at that path. That case ends here
        // with an empty table, so every lookup on it gives null.
        TextAsset asset = Resources.Load<TextAsset>(ConfigFolder + name);
        if (asset == null)
        {
            return table;
        }
        // Splitting on '\n' and trimming '\r' from each piece accepts files saved with either LF
        // or CRLF line ends.
        string[] lines = asset.text.Split('\n');
        for (int n = 0; n < lines.Length; n++)
        {
            // Only '\r' is trimmed, because tabs separate cells. A trailing tab leaves an empty
            // last cell, which WriteCell rejects for missing its type.
            string line = lines[n].TrimEnd('\r');
            // A line holding only spaces is skipped as empty. A '#' after leading spaces still
            // marks a comment.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
            {
                continue;
            }
            // One bad row is logged and dropped while the rest of the table still loads. The
            // exception is caught for every type, including exceptions thrown by the record's own
            // Serialize.
            try
            {
                T row = ReadRow(line, create);
                table.Add(row);
            }
            catch (Exception e)
            {
                // n + 1 counts comment and blank lines too, so the number shown is the file's own
                // 1-based line number.
                TDebug.LogErrorFormat("配置表{0}第{1}行错误: {2}", name, n + 1, e.Message);
            }
        }
        return table;
    }

    private static T ReadRow<T>(string line, Func<T> create) where T : DescObject
    {
        // Each row gets its own stream. Bytes left over from one row can never be read into the
        // next.
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Cells split on tab only. Spaces inside a cell are handled by WriteCell: numbers are
            // trimmed, strings are kept as written.
            string[] cells = line.Split('\t');
            for (int i = 0; i < cells.Length; i++)
            {
                // The column number is 1-based and is used only in error texts.
                WriteCell(writer, cells[i], i + 1);
            }
            // Flushes the writer before the stream is rewound and read, so every written cell is
            // in the stream when Serialize starts.
            writer.Flush();
            stream.Position = 0;
            BinaryReader reader = new BinaryReader(stream);
            // A new, empty record from the create function Load was given.
            T row = create();
            try
            {
                row.Serialize(reader);
            }
            catch (EndOfStreamException)
            {
                // Serialize asked for more bytes than the cells gave: the row has too few columns,
                // or a column's type is narrower than what Serialize reads.
                throw new InvalidDataException("列数不足");
            }
            // Every written byte must be consumed. Example: if a row's last cell is i:7 but
            // Serialize reads that field with ReadByte, three bytes remain and the row is rejected
            // with "多出3字节未读".
            if (stream.Position != stream.Length)
            {
                throw new InvalidDataException(string.Format("多出{0}字节未读", stream.Length - stream.Position));
            }
            return row;
        }
    }

    /// <summary>
    /// Writes one "type:value" cell; column is only for the error text.
    /// </summary>
    private static void WriteCell(BinaryWriter writer, string cell, int column)
    {
        // The colon must sit at index 1, meaning exactly one type letter before it. "i5" and an
        // empty cell give -1, and "ii:5" gives 2; all three are rejected. "s:a:b" is accepted with
        // the text "a:b".
        int colon = cell.IndexOf(':');
        if (colon != 1)
        {
            throw new InvalidDataException(string.Format("第{0}列缺少类型: {1}", column, cell));
        }
        // The value may be empty. "s:" writes an empty string, while "i:" fails to parse and is
        // reported as a value error.
        string value = cell.Substring(2);
        // Invariant culture makes "f:1.5" parse the same on every device locale, with '.' as the
        // decimal mark.
        CultureInfo inv = CultureInfo.InvariantCulture;
        try
        {
            // The type letter is case-sensitive, so "I:5" falls to default and is reported as an
            // unknown type.
            switch (cell[0])
            {
                case 'i':
                    // Each numeric cell writes exactly the width its letter names: i four bytes, h
                    // two, b one, l eight, f four.
                    writer.Write(int.Parse(value.Trim(), inv));
                    break;
                case 'h':
                    writer.Write(short.Parse(value.Trim(), inv));
                    break;
                case 'b':
                    // byte.Parse accepts only 0 to 255. "b:256" and "b:-1" raise
                    // OverflowException, which becomes the out-of-range error below.
                    writer.Write(byte.Parse(value.Trim(), inv));
                    break;
                case 'l':
                    writer.Write(long.Parse(value.Trim(), inv));
                    break;
                case 'f':
                    writer.Write(float.Parse(value.Trim(), inv));
                    break;
                case 's':
                    // The text is not trimmed, so leading and trailing spaces stay part of the
                    // string. Records read strings with NetUtils.ReadUTF, as ChildEvent.Serialize
                    // does, so the cell is written with its matching WriteUTF.
                    NetUtils.WriteUTF(writer, Unescape(value));
                    break;
                case 'z':
                    // BinaryWriter writes a bool as one byte, matching a record's ReadBoolean.
                    writer.Write(ParseBool(value.Trim()));
                    break;
                default:
                    // InvalidDataException is not caught by the two handlers below, so this
                    // message reaches Load unchanged.
                    throw new InvalidDataException(string.Format("第{0}列类型未知: {1}", column, cell));
            }
        }
        catch (FormatException)
        {
            // This also receives the FormatException from ParseBool, so "z:yes" is reported as a
            // value error.
            throw new InvalidDataException(string.Format("第{0}列数值错误: {1}", column, cell));
        }
        catch (OverflowException)
        {
            throw new InvalidDataException(string.Format("第{0}列数值越界: {1}", column, cell));
        }
    }

    private static bool ParseBool(string value)
    {
        // Lower-casing first means "TRUE", "True" and "true" all give true.
        switch (value.ToLowerInvariant())
        {
            case "1":
            case "true":
                return true;
            case "0":
            case "false":
                return false;
            default:
                // Throws FormatException so that WriteCell reports a bad flag the same way as a
                // bad number.
                throw new FormatException();
        }
    }

    private static string Unescape(string value)
    {
        // Text without a backslash is returned as it is, with no builder made.
        if (value.IndexOf('\\') < 0)
        {
            return value;
        }
        StringBuilder builder = new StringBuilder(value.Length);
        for (int i = 0; i < value.Length; i++)
        {
            char ch = value[i];
            // A backslash that ends the text has no next character and is kept as a plain
            // backslash.
            if (ch == '\\' && i + 1 < value.Length)
            {
                // Example: the cell text a\nb becomes 'a', a line break, 'b'. The text \\n becomes
                // a backslash followed by the letter n, because the first pair is taken as an
                // escaped backslash.
                char next = value[i + 1];
                switch (next)
                {
                    case 'n':
                        builder.Append('\n');
                        // Skips the escape letter so it is not appended a second time.
                        i++;
                        continue;
                    case 't':
                        builder.Append('\t');
                        i++;
                        continue;
                    case 'f':
                        builder.Append('\f');
                        i++;
                        continue;
                    case '\\':
                        builder.Append('\\');
                        i++;
                        continue;
                }
            }
            // Reached for plain characters and for a backslash before any other letter. "\x" keeps
            // both characters, the backslash here and the x on the next pass.
            builder.Append(ch);
        }
        return builder.ToString();
    }

    #endregion

    #region 查询

    public AchieveReward GetAchieveRewardByCopy(int id)
    {
        return mAchieveReward.GetCopy(id);
    }

    public List<AchieveReward> GetAchieveRewardAllByNoCopy()
    {
        // The list is new but holds the stored rows, so changing an item changes the table.
        return new List<AchieveReward>(mAchieveReward.Rows);
    }

    public Achievement GetAchievementByCopy(int idx)
    {
        return mAchievement.GetCopy(idx);
    }

    public List<Achievement> GetAchievementsByCopy(Achievement.AchieveType achieveType)
    {
        // The copies come in file order.
        return mAchievement.CopyAll(r => r.Type == achieveType);
    }

    public List<Achievement> GetAchievementsByCopy(Achievement.AchieveSubType achieveSubType)
    {
        return mAchievement.CopyAll(r => r.SubType == achieveSubType);
    }

    public AuxSkillLevel GetAuxSkilleByCopy(int level, AuxSkillLevel.SkillType type)
    {
        // The first row in file order with that level and type.
        return mAuxSkillLevel.FindCopy(r => r.Level == level && r.Type == type);
    }

    public AvatarResult GetAvatarResultByCopy(int order)
    {
        return mAvatarResult.FindCopy(r => r.Order == order);
    }

    public BookSpell GetBookSpellByCopy(int idx)
    {
        return mBookSpell.GetCopy(idx);
    }

    public BookSpell GetBookSpellByNoCopy(int idx)
    {
        return mBookSpell.Get(idx);
    }

    public Camp GetCampByCopy(Camp.CampType campType)
    {
        return mCamp.FindCopy(r => r.Type == campType);
    }

    public CampLevel GetCampLevelByCopy(int idx)
    {
        return mCampLevel.GetCopy(idx);
    }

    /// <summary>
    /// A cave row's Idx is its level.
    /// </summary>
    public Cave GetCaveByCopy(int level)
    {
        return mCave.GetCopy(level);
    }

    public List<Cave> GetCaveListNoCopy()
    {
        return new List<Cave>(mCave.Rows);
    }

    public ChildEvent GetChildEventByCopy(int idx)
    {
        return mChildEvent.GetCopy(idx);
    }

    public Child GetChildByCopy(int level)
    {
        // Looks the row up by Idx with the value passed. ChildData.Name passes the ally's Idx
        // here.
        return mChild.GetCopy(level);
    }

    public List<Child> GetChildAllByCopy()
    {
        // A null match copies every row.
        return mChild.CopyAll(null);
    }

    public ChildLevelUp GetChildLevelUpByCopy(int level)
    {
        // Matches on the row's Level field, not its Idx, and takes the first such row in file
        // order. ChildData.ChildLevelUp relies on the null this gives for a level with no row.
        return mChildLevelUp.FindCopy(r => r.Level == level);
    }

    public ChildNature GetChildNatureByCopy(int idx)
    {
        return mChildNature.GetCopy(idx);
    }

    public ChildResult GetChildResultByCopy(int idx)
    {
        return mChildResult.GetCopy(idx);
    }

    public ChildTower GetChildTowerByCopy(int index)
    {
        // The index is compared with the row's Idx, which for this table is the wave index.
        return mChildTower.GetCopy(index);
    }

    public Commodity GetCommodityByCopy(int idx)
    {
        return mCommodity.GetCopy(idx);
    }

    public Dialog GetDialogByCopy(int idx)
    {
        return mDialog.GetCopy(idx);
    }

    public Equip GetEquipByCopy(int idx)
    {
        return mEquip.GetCopy(idx);
    }

    public ErrorStatus GetErrorStatusByCopy(int idx)
    {
        return mErrorStatus.GetCopy(idx);
    }

    public Festivity GetFestivityByCopy(int idx)
    {
        return mFestivity.GetCopy(idx);
    }

    public List<Festivity> GetFestivityByCopyAll()
    {
        return mFestivity.CopyAll(null);
    }

    public Formation GetFormationByCopy(int id)
    {
        return mFormation.GetCopy(id);
    }

    public FormationSoul GetFormationSoulByCopy(int id)
    {
        return mFormationSoul.GetCopy(id);
    }

    /// <summary>
    /// Copies, since callers set IsActive on what they get.
    /// </summary>
    public List<FormationSoul> GetFormationSoulAll()
    {
        return mFormationSoul.CopyAll(null);
    }

    /// <summary>
    /// Copies of the souls that souldDic activates, marked active.
    /// </summary>
    public List<FormationSoul> GetFormationSoulActive(Dictionary<Soul.SoulType, int> souldDic)
    {
        // IsActive is set only on these copies. The stored rows, and copies made later, keep
        // whatever IsActive they were loaded with.
        List<FormationSoul> result = mFormationSoul.CopyAll(r => FormationSoul.CanActive(r, souldDic));
        for (int i = 0; i < result.Count; i++)
        {
            result[i].IsActive = true;
        }
        return result;
    }

    public GameConst GetGameConstNoCopy(string key)
    {
        // Keyed by the row's Name. A null key gives null.
        return mGameConst.GetByName(key);
    }

    public God GetGodByCopy(int idx)
    {
        return mGod.GetCopy(idx);
    }

    public List<God> GetLevelGodByCopy(int level)
    {
        return mGod.CopyAll(r => r.Level == level);
    }

    /// <summary>
    /// The gods of that level and type other than curGod.
    /// </summary>
    public List<God> GetLevelGodByCopy(int curGod, int level, God.GodType type)
    {
        // Excluding curGod keeps the current god out of the list of candidates.
        return mGod.CopyAll(r => r.Idx != curGod && r.Level == level && r.Type == type);
    }

    /// <summary>
    /// The gods other than curGod that are of level0 and type0, then those of level1 and type1.
    /// </summary>
    public List<God> GetLevelGodByCopy(int curGod, int level0, God.GodType type0, int level1, God.GodType type1)
    {
        List<God> result = GetLevelGodByCopy(curGod, level0, type0);
        // The last condition stops a second run over the same level and type. Example: level0 =
        // level1 = 3 with equal types gives only the first group. Otherwise the first group comes
        // before the second, each in file order.
        result.AddRange(mGod.CopyAll(r => r.Idx != curGod && r.Level == level1 && r.Type == type1 && !(level1 == level0 && type1 == type0)));
        return result;
    }

    public GuideStep GetGuideStepByCopy(int idx)
    {
        return mGuideStep.GetCopy(idx);
    }

    public GuideStep GetGuideStepNoCopy(int idx)
    {
        return mGuideStep.Get(idx);
    }

    public HeadIcon GetHeadIconByCopy(int idx)
    {
        return mHeadIcon.GetCopy(idx);
    }

    public Hero GetHeroByCopy(int idx)
    {
        return mHero.GetCopy(idx);
    }

    public Item GetItemByCopy(int idx)
    {
        return mItem.GetCopy(idx);
    }

    public List<Item> GetItemsAll()
    {
        return new List<Item>(mItem.Rows);
    }

    public LevelLimit GetLevelLimitByCopy(int idx)
    {
        return mLevelLimit.GetCopy(idx);
    }

    public HeroLevelUp GetLevelUpByCopy(int level)
    {
        return mHeroLevelUp.FindCopy(r => r.Level == level);
    }

    public HeroLevelUp GetLevelUpByNoCopy(int level)
    {
        // The stored row, and the first one in file order with that level.
        return mHeroLevelUp.Find(r => r.Level == level);
    }

    /// <summary>
    /// A copy of the lowest level at or above level whose breakthrough needs spirit roots; null
    /// when none does.
    /// </summary>
    public HeroLevelUp GetNextSoulNeedLv(int level)
    {
        // Scans every row and keeps the lowest Level at or above level whose SoulNeed is not
        // empty. Example: rows at 10 and 20 need roots; level 11 gives 20, and level 10 gives 10.
        HeroLevelUp next = null;
        for (int i = 0; i < mHeroLevelUp.Rows.Count; i++)
        {
            HeroLevelUp row = mHeroLevelUp.Rows[i];
            // The strict less-than keeps the earlier row when two rows share the lowest level.
            if (row.Level >= level && row.SoulNeed.Length > 0 && (next == null || row.Level < next.Level))
            {
                next = row;
            }
        }
        // Copy turns the no-match case into null without calling the copy function.
        return mHeroLevelUp.Copy(next);
    }

    public LobbyDialogue GetLobbyDialogueByCopy(string key)
    {
        // Keyed by Name; a missing or null key gives null.
        return mLobbyDialogue.Copy(mLobbyDialogue.GetByName(key));
    }

    public string GetLobbyDialogStrNoCopy(string key)
    {
        LobbyDialogue row = mLobbyDialogue.GetByName(key);
        // Gives null, not an empty string, when the key has no row.
        return row == null ? null : row.Desc;
    }

    public Loot GetLootByCopy(int idx)
    {
        return mLoot.GetCopy(idx);
    }

    public MapData GetMapDataByCopy(int idx)
    {
        return mMapData.GetCopy(idx);
    }

    public List<MapData> GetMapDataListNoCopy(MapData.MapType mapType)
    {
        // The list is new; its items are the stored rows.
        return mMapData.FindAll(r => r.Type == mapType);
    }

    public MapEvent GetMapEventByCopy(int idx)
    {
        return mMapEvent.GetCopy(idx);
    }

    public MapEvent GetMapEventByNoCopy(int idx)
    {
        return mMapEvent.Get(idx);
    }

    public List<MapEvent> GetMapEventList()
    {
        return mMapEvent.CopyAll(null);
    }

    public MindTreeMap GetMindTreeMapByCopy(int idx)
    {
        return mMindTreeMap.GetCopy(idx);
    }

    public Nimbus GetNimbusByCopy(NimbusType ty)
    {
        return mNimbus.FindCopy(r => r.Type == ty);
    }

    public NimbusLevelUp GetNimbusLevelUpFetcherByCopy(int level)
    {
        return mNimbusLevelUp.FindCopy(r => r.Level == level);
    }

    public NimbusWorm GetNimbusWormByCopy(int id)
    {
        return mNimbusWorm.GetCopy(id);
    }

    public PVEDialogue GetPVEDialogueByCopy(int idx)
    {
        return mPVEDialogue.GetCopy(idx);
    }

    public List<PVEDialogue> GetPVEDialogueByTypeByCopy(PVELoggerType ty, int descType)
    {
        return mPVEDialogue.CopyAll(r => r.Type == ty && r.DescType == descType);
    }

    /// <summary>
    /// One of the lines of that kind and sub-kind, picked at random; a copy when isCopy is set.
    /// </summary>
    public PVEDialogue GetPVEDialogueByTypeByCopyRandom(PVELoggerType ty, int descType, bool isCopy)
    {
        // Searches the stored rows, so at most the one row chosen below is copied.
        List<PVEDialogue> list = mPVEDialogue.FindAll(r => r.Type == ty && r.DescType == descType);
        if (list.Count == 0)
        {
            return null;
        }
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count - 1.
        PVEDialogue row = list[UnityEngine.Random.Range(0, list.Count)];
        return isCopy ? mPVEDialogue.Copy(row) : row;
    }

    public PartnerEvent GetPartnerEventByCopy(int idx)
    {
        return mPartnerEvent.GetCopy(idx);
    }

    public Partner GetPartnerByCopy(int idx)
    {
        return mPartner.GetCopy(idx);
    }

    /// <summary>
    /// A partner group row's Idx is its group level.
    /// </summary>
    public PartnerGroup GetPartnerGroupByCopy(int level)
    {
        return mPartnerGroup.GetCopy(level);
    }

    public Pet GetPetByCopy(int idx)
    {
        return mPet.GetCopy(idx);
    }

    public PetLevelUp GetPetLevelUpByCopy(int idx)
    {
        return mPetLevelUp.GetCopy(idx);
    }

    public PrestigeLevel GetPrestigeLevelByCopy(int level, PrestigeLevel.PrestigeType ty)
    {
        return mPrestigeLevel.FindCopy(r => r.Level == level && r.Type == ty);
    }

    public PrestigeTask GetPrestigeTaskByCopy(int idx)
    {
        return mPrestigeTask.GetCopy(idx);
    }

    public PropLevelUp GetPropLevelUpByCopy(int level, PropLevelUp.PropLevelType type)
    {
        return mPropLevelUp.FindCopy(r => r.Level == level && r.Type == type);
    }

    public Recharge GetRechargeByCopy(int id)
    {
        return mRecharge.GetCopy(id);
    }

    /// <summary>
    /// The monthly card entry.
    /// </summary>
    public Recharge GetMonthRechargeByCopy()
    {
        // The first monthly entry in file order; null if there is none.
        return mRecharge.FindCopy(r => r.Type == Recharge.RechargeType.Month);
    }

    /// <summary>
    /// The normal entries, by Order.
    /// </summary>
    public List<Recharge> GetRechargesByCopy()
    {
        List<Recharge> list = mRecharge.CopyAll(r => r.Type == Recharge.RechargeType.Normal);
        // Example: normal entries A, B, C with Order 2, 1, 1 come out as B, C, A. B stays ahead of
        // C because they tie.
        StableSort(list, (x, y) => x.Order.CompareTo(y.Order));
        return list;
    }

    public Recipe GetRecipeByCopy(int idx)
    {
        return mRecipe.GetCopy(idx);
    }

    /// <summary>
    /// The recipes of that crafting skill up to that skill level, taught by every sect or by sect.
    /// </summary>
    public List<Recipe> GetRecipeAll(AuxSkillLevel.SkillType type, int level, Sect.SectType sect)
    {
        // Includes every recipe whose level is at or below the given skill level. The items are
        // stored rows, not copies.
        return mRecipe.FindAll(r => r.SkillType == type && r.Level <= level && (r.MySect == Sect.SectType.None || r.MySect == sect));
    }

    public ResourceMapEvent GetResourceMapEventByCopy(int idx)
    {
        return mResourceMapEvent.GetCopy(idx);
    }

    public Rule GetRuleByCopy(int idx)
    {
        return mRule.GetCopy(idx);
    }

    /// <summary>
    /// The rule whose positions (its Group, one per group in order) pack to rulePosKey by
    /// Rule.GetRulePosKey.
    /// </summary>
    public Rule GetRuleCopyByPosKey(int rulePosKey)
    {
        // Rows with a null Group are skipped so GetRulePosKey is never given null. The first match
        // in file order is copied.
        return mRule.FindCopy(r => r.Group != null && Rule.GetRulePosKey(r.Group) == rulePosKey);
    }

    public RulePage GetRulePageByCopy(int page)
    {
        return mRulePage.FindCopy(r => r.Page == page);
    }

    public List<RulePage> GetAllRulePageByCopy()
    {
        return mRulePage.CopyAll(null);
    }

    public RulePos GetRulePosByCopy(int idx)
    {
        return mRulePos.GetCopy(idx);
    }

    public RulePos GetRulePosCopyByPosKey(int page, int position)
    {
        // The first row in file order at that page and position.
        return mRulePos.FindCopy(r => r.Page == page && r.Position == position);
    }

    public Rune GetRuneByCopy(int idx)
    {
        return mRune.GetCopy(idx);
    }

    public Rune GetRuneByNoCopy(int idx)
    {
        return mRune.Get(idx);
    }

    public Sect GetSectByCopy(Sect.SectType sectType)
    {
        return mSect.FindCopy(r => r.Type == sectType);
    }

    public List<Sect> GetAllSect()
    {
        return mSect.CopyAll(null);
    }

    public Shop GetShopByCopy(int idx)
    {
        return mShop.GetCopy(idx);
    }

    public SoulBody GetSoulBodyByCopy(int idx)
    {
        return mSoulBody.GetCopy(idx);
    }

    public List<SoulBody> GetSoulBodyListByCopy(SoulBody.ClassType type)
    {
        // Matches on MClassType and copies the rows in file order.
        return mSoulBody.CopyAll(r => r.MClassType == type);
    }

    public Soul GetSoulByCopy(Soul.SoulType soulType)
    {
        return mSoul.FindCopy(r => r.Type == soulType);
    }

    public Soul GetSoulByNoCopy(Soul.SoulType soulType)
    {
        // The stored row. ChildResult.GetSoulValueDic uses this lookup only to test that a root
        // type has a row.
        return mSoul.Find(r => r.Type == soulType);
    }

    public Spell GetSpellByCopy(int idx)
    {
        return mSpell.GetCopy(idx);
    }

    public Spell GetSpellByNoCopy(int idx)
    {
        return mSpell.Get(idx);
    }

    /// <summary>
    /// A spell level row's Idx is its level.
    /// </summary>
    public SpellLevelUp GetSpellLevelUpByCopy(int level)
    {
        return mSpellLevelUp.GetCopy(level);
    }

    public SpellObtain GetSpellObtainByCopy(int idx)
    {
        return mSpellObtain.GetCopy(idx);
    }

    public Stock GetStockByCopy(int idx)
    {
        return mStock.GetCopy(idx);
    }

    public SubFestivity GetSubFestivityByCopy(int idx)
    {
        return mSubFestivity.GetCopy(idx);
    }

    /// <summary>
    /// The first sub-event of that type among festival festivityIdx's sub-events.
    /// </summary>
    public SubFestivity GetSubFestivityCopyByType(SubFestivity.SubFestivityType subFestivityType, int festivityIdx)
    {
        // The festival's stored row is read without copying, since only its sub-event list is
        // used.
        Festivity festivity = mFestivity.Get(festivityIdx);
        if (festivity == null)
        {
            return null;
        }
        // No table copy is made here; the result is the item that GetSubFestivityList gave. A
        // missing festival or a missing type gives null.
        return festivity.GetSubFestivityList().Find(r => r.Type == subFestivityType);
    }

    public Title GetTitleByCopy(int id)
    {
        return mTitle.GetCopy(id);
    }

    public Tower GetTowerByCopy(int idx)
    {
        return mTower.GetCopy(idx);
    }

    /// <summary>
    /// The floors that have a special reward.
    /// </summary>
    public List<Tower> GetSpeRewardTowersNoCopy()
    {
        // Only floors whose SpeReward is above zero. The items are the stored rows.
        return mTower.FindAll(r => r.SpeReward > 0);
    }

    public TravelEvent GetTravelEventByCopy(int idx)
    {
        return mTravelEvent.GetCopy(idx);
    }

    public Travel GetTravelByCopy(int idx)
    {
        return mTravel.GetCopy(idx);
    }

    /// <summary>
    /// Copies, since callers sort the list and edit each site's event list.
    /// </summary>
    public List<Travel> GetTravelList()
    {
        return mTravel.CopyAll(null);
    }

    public TravelSmallEvent GetTravelSmallEventByCopy(int idx)
    {
        return mTravelSmallEvent.GetCopy(idx);
    }

    #endregion

    /// <summary>
    /// An insertion sort, which keeps rows of equal key in table order (List.Sort does not).
    /// </summary>
    private static void StableSort<T>(List<T> list, Comparison<T> comparison)
    {
        // Everything before index i is already in order; each pass moves list[i] back to its
        // place.
        for (int i = 1; i < list.Count; i++)
        {
            T item = list[i];
            int j = i - 1;
            // The strict greater-than stops at an equal key, so a later row never moves ahead of
            // an earlier row with the same key. That is what keeps table order for ties.
            while (j >= 0 && comparison(list[j], item) > 0)
            {
                list[j + 1] = list[j];
                j--;
            }
            // j + 1 is the slot just after the last item that is not greater. It is 0 when the
            // item is the smallest so far.
            list[j + 1] = item;
        }
    }
}
