/*
 * Holds the row types of the mission tables and of the scene, mini-map and get-path tables read
 * alongside them. Each Load wraps the line in an FBRow and takes the columns one after another, so
 * a column added to a file needs a read at the same place in Load. Rows are fetched by id through
 * each Provider's GetDataById; every row type here is a class, so an absent id gives null. Getters
 * with a range check return -1 past the end, while the others need an index below the list's
 * length.
 */
using System.Collections.Generic;

namespace Shark
{
    // The mission tables: rows of src/Resources/Tables/FB_Mission*.txt with the columns the game reads,
    // in file order. Array columns are '|'-separated.

    /// <summary>A mission: kind, logic, NPCs and their places, stories, flags and the skip cost.</summary>
    public class FB_MissionBase : IDataUnit
    {
        public int Id, MissionType, SubId, LogicType, LogicID, LimitID, BonusID, NextMissionID;
        public int MidMissionStoryID, PreMissionStoryID, BeforeMissionStoryID, StoryMovId, ChapterStringID, ChapterNameStringID;
        public int AcceptDataID, CompleteDataID, TargetDataID;
        public bool IsAutoAptMission, IsMissionComplete, IsNeedTransmit, IsAutoComplete, IsUseMount, IsUseFlyPath;
        public int DelayAffterCommit, OpenUIID, UIParam, DimChangeOnAccept;
        public int AccepteNpcSceneID, TargetNpcSceneID, CompleteNpcSceneID;
        public float AccepteNpcPosX, AccepteNpcPosY, AccepteNpcPosZ, TargetNpcPosX, TargetNpcPosY, TargetNpcPosZ, CompleteNpcPosX, CompleteNpcPosY, CompleteNpcPosZ;
        private List<int> m_PassMissionCostList;
        /// <summary>
        /// Returns -1 past the end. For example, with the column 2|50, index 1 gives 50 and index 2
        /// gives -1; if the parsed list is empty, even index 0 gives -1.
        /// </summary>
        public int GetPassMissionCostList(int i) { return i < m_PassMissionCostList.Count ? m_PassMissionCostList[i] : -1; }

        /// <summary>
        /// Reads 40 columns. The 17 integer ids come first, then six flags as columns 18 to 23 and
        /// four ints. Next come three NPC blocks, each a scene id followed by X, Y, Z, so
        /// AccepteNpcPosX is column 29. The cost list is column 40.
        /// </summary>
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            Id = r.Int(); MissionType = r.Int(); SubId = r.Int(); LogicType = r.Int(); LogicID = r.Int(); LimitID = r.Int(); BonusID = r.Int(); NextMissionID = r.Int();
            MidMissionStoryID = r.Int(); PreMissionStoryID = r.Int(); BeforeMissionStoryID = r.Int(); StoryMovId = r.Int(); ChapterStringID = r.Int(); ChapterNameStringID = r.Int();
            AcceptDataID = r.Int(); CompleteDataID = r.Int(); TargetDataID = r.Int();
            IsAutoAptMission = r.Bool(); IsMissionComplete = r.Bool(); IsNeedTransmit = r.Bool(); IsAutoComplete = r.Bool(); IsUseMount = r.Bool(); IsUseFlyPath = r.Bool();
            DelayAffterCommit = r.Int(); OpenUIID = r.Int(); UIParam = r.Int(); DimChangeOnAccept = r.Int();
            AccepteNpcSceneID = r.Int(); AccepteNpcPosX = r.Float(); AccepteNpcPosY = r.Float(); AccepteNpcPosZ = r.Float();
            TargetNpcSceneID = r.Int(); TargetNpcPosX = r.Float(); TargetNpcPosY = r.Float(); TargetNpcPosZ = r.Float();
            CompleteNpcSceneID = r.Int(); CompleteNpcPosX = r.Float(); CompleteNpcPosY = r.Float(); CompleteNpcPosZ = r.Float();
            m_PassMissionCostList = r.Ints();
        }
        /// <summary>
        /// The key here is the field Id, spelled unlike the ID of the other tables; DataInstance
        /// stores each row under this value, and a later row with the same Id replaces the earlier
        /// one in the dictionary.
        /// </summary>
        public int GetId() { return Id; }
    }
    /// <summary>
    /// Instance on this provider loads Tables/FB_MissionBase on first access, because the file name
    /// comes from the row type, not from the provider.
    /// </summary>
    public class FB_MissionBaseProvider : DataInstance<FB_MissionBase> { }

    /// <summary>Accept conditions: minimum level, repeatable, pre-mission, an item in the bag (-1: none).</summary>
    public class FB_MissionLimit : IDataUnit
    {
        public int Id, PreMission, LowLevel, ItemNeed, ItemCount;
        public bool IsLoop;
        /// <summary>
        /// IsLoop is read fourth, between LowLevel and ItemNeed, unlike the order of the field
        /// declaration.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); PreMission = r.Int(); LowLevel = r.Int(); IsLoop = r.Bool(); ItemNeed = r.Int(); ItemCount = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionLimitProvider : DataInstance<FB_MissionLimit> { }

    /// <summary>A mission's texts and client behaviour: name, tracker text, bottom hint, scene effects, auto-walk flags.</summary>
    public class FB_MissionDictionary : IDataUnit
    {
        public int Id, BottomDict, SceneEffectIdApt, EftTypeApt, SceneEffectIdCpt, EftTypeCpt;
        public bool IsAutoFindPath, IsCAutoFindPath, IsCanFindPath;
        public string MissionName, FollowText;
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            // MissionName and FollowText are columns 2 and 3 and are kept as text; the rest are
            // integer columns followed by three flags.
            Id = r.Int(); MissionName = r.Str(); FollowText = r.Str(); BottomDict = r.Int();
            SceneEffectIdApt = r.Int(); EftTypeApt = r.Int(); SceneEffectIdCpt = r.Int(); EftTypeCpt = r.Int();
            IsAutoFindPath = r.Bool(); IsCAutoFindPath = r.Bool(); IsCanFindPath = r.Bool();
        }
        public int GetId() { return Id; }
    }
    public class FB_MissionDictionaryProvider : DataInstance<FB_MissionDictionary> { }

    public class FB_MissionRoundConfig : IDataUnit
    {
        public int Id;
        public void Load(string row) { Id = new FBRow(row).Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionRoundConfigProvider : DataInstance<FB_MissionRoundConfig> { }

    /// <summary>A plain mission's reward: exp, bind money, yuanshen exp, a sect item per sect and fixed items.</summary>
    public class FB_MissionBonus : IDataUnit
    {
        public int Id, SectionProcess;
        public long Exp, BindMoney, YuanShenExp;
        /// <summary>
        /// Only the ID lists expose a Length. A loop over MenPaiItemIDListLength reads
        /// GetMenPaiNumList with the same index, so the count list must be at least as long. The
        /// same holds for ItemIDList and ItemNumList.
        /// </summary>
        private List<int> m_MenPaiItemIDList, m_MenPaiNumList, m_ItemIDList, m_ItemNumList;
        public int MenPaiItemIDListLength { get { return m_MenPaiItemIDList.Count; } }
        public int GetMenPaiItemIDList(int i) { return m_MenPaiItemIDList[i]; }
        public int GetMenPaiNumList(int i) { return m_MenPaiNumList[i]; }
        public int ItemIDListLength { get { return m_ItemIDList.Count; } }
        public int GetItemIDList(int i) { return m_ItemIDList[i]; }
        public int GetItemNumList(int i) { return m_ItemNumList[i]; }
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            // Exp, BindMoney and YuanShenExp are long fields filled by the same Int() reads as the
            // ids.
            Id = r.Int(); SectionProcess = r.Int(); Exp = r.Int(); BindMoney = r.Int(); YuanShenExp = r.Int();
            m_MenPaiItemIDList = r.Ints(); m_MenPaiNumList = r.Ints(); m_ItemIDList = r.Ints(); m_ItemNumList = r.Ints();
        }
        public int GetId() { return Id; }
    }
    public class FB_MissionBonusProvider : DataInstance<FB_MissionBonus> { }

    /// <summary>Round rewards by player level (and by yuanshen show id for the yuanshen exp).</summary>
    public class FB_MissionRoundLevel : IDataUnit
    {
        public int Id, ShiliShopCount, BossItemCount, ItemCount, ItemId;
        public long BindMoney, Exp, YuanShenExp;
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            // Columns in order: Id, ShiliShopCount, BindMoney, Exp, BossItemCount, ItemCount,
            // ItemId, YuanShenExp. This differs from the grouping of the declarations, so reorder
            // these reads only together with the file.
            Id = r.Int(); ShiliShopCount = r.Int(); BindMoney = r.Int(); Exp = r.Int(); BossItemCount = r.Int(); ItemCount = r.Int(); ItemId = r.Int(); YuanShenExp = r.Int();
        }
        public int GetId() { return Id; }
    }
    public class FB_MissionRoundLevelProvider : DataInstance<FB_MissionRoundLevel> { }

    /// <summary>Rates (parts per million) by round; the lists have one entry per round kind (0 daily, 1 guild).</summary>
    public class FB_MissionRoundBonus : IDataUnit
    {
        public int Id;
        public long YuanShenExpRate;
        /// <summary>
        /// Indexed by round kind with no bounds check, so the index has to be 0 or 1 when each list
        /// has two entries. Example: a bind-money rate of 1200000 parts per million scales the base
        /// amount by 1.2.
        /// </summary>
        private List<int> m_BindMoneyRateList, m_ExpRateList, m_BossItemCountList, m_ItemCountList;
        public int GetBindMoneyRateList(int i) { return m_BindMoneyRateList[i]; }
        public int GetExpRateList(int i) { return m_ExpRateList[i]; }
        public int GetBossItemCountList(int i) { return m_BossItemCountList[i]; }
        public int GetItemCountList(int i) { return m_ItemCountList[i]; }
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            // YuanShenExpRate is the last column, after the four lists.
            Id = r.Int(); m_BindMoneyRateList = r.Ints(); m_ExpRateList = r.Ints(); m_BossItemCountList = r.Ints(); m_ItemCountList = r.Ints(); YuanShenExpRate = r.Int();
        }
        public int GetId() { return Id; }
    }
    public class FB_MissionRoundBonusProvider : DataInstance<FB_MissionRoundBonus> { }

    /// <summary>Collect logic: random position (-1 fixed), monster of a perfect collect, the group points and how many.</summary>
    public class FB_MissionCollectItem : IDataUnit
    {
        public int Id, RandomPosID, MonsterID, GroupPointID, GroupPointCount;
        /// <summary>
        /// Columns in order: Id, RandomPosID, MonsterID, GroupPointID, GroupPointCount.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); RandomPosID = r.Int(); MonsterID = r.Int(); GroupPointID = r.Int(); GroupPointCount = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionCollectItemProvider : DataInstance<FB_MissionCollectItem> { }

    public class FB_MissionKillMonster : IDataUnit
    {
        public int Id;
        private List<int> m_MonsterDataIDList;
        /// <summary>
        /// Bounds GetMonsterDataIDList; an index at or past this count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int MonsterDataIDListLength { get { return m_MonsterDataIDList.Count; } }
        public int GetMonsterDataIDList(int i) { return m_MonsterDataIDList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); m_MonsterDataIDList = r.Ints(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionKillMonsterProvider : DataInstance<FB_MissionKillMonster> { }

    public class FB_MissionEnterArea : IDataUnit
    {
        public int Id, TargetAreaId, TargetSceneID;
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); TargetAreaId = r.Int(); TargetSceneID = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionEnterAreaProvider : DataInstance<FB_MissionEnterArea> { }

    public class FB_MissionCopyScene : IDataUnit
    {
        public int Id, CopySceneID;
        public bool IsEnterCSOnAccept;
        /// <summary>
        /// IsEnterCSOnAccept is column 2 and CopySceneID column 3, the reverse of their
        /// declaration.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); IsEnterCSOnAccept = r.Bool(); CopySceneID = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionCopySceneProvider : DataInstance<FB_MissionCopyScene> { }

    /// <summary>Loot logic: TYPE is an EMission_LootItem_Type (from an NPC, a shop or the auction).</summary>
    public class FB_MissionLootItem : IDataUnit
    {
        public int Id, TYPE, NpcDateID, ItemDataID, ItemCount;
        /// <summary>
        /// TYPE is kept as a plain int, so it is compared with the enum values by cast.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); TYPE = r.Int(); NpcDateID = r.Int(); ItemDataID = r.Int(); ItemCount = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionLootItemProvider : DataInstance<FB_MissionLootItem> { }

    public class FB_MissionUseItem : IDataUnit
    {
        public int Id, ItemID;
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); ItemID = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionUseItemProvider : DataInstance<FB_MissionUseItem> { }

    public class FB_MissionGuide : IDataUnit
    {
        public int Id, GuideTypeID;
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); GuideTypeID = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MissionGuideProvider : DataInstance<FB_MissionGuide> { }

    /// <summary>An NPC placed in a scene: its role (FB_RoleBaseAttr) and position.</summary>
    public class FB_SceneNpc : IDataUnit
    {
        public int Id, DataID, SceneID;
        public float PosX, PosY, PosZ;
        /// <summary>
        /// Position is read as X, Y, Z after the role id and the scene id.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); DataID = r.Int(); SceneID = r.Int(); PosX = r.Float(); PosY = r.Float(); PosZ = r.Float(); }
        public int GetId() { return Id; }
    }
    public class FB_SceneNpcProvider : DataInstance<FB_SceneNpc> { }

    /// <summary>A collect point of a scene, in group GroupPointID.</summary>
    public class FB_SceneGroupPoint : IDataUnit
    {
        public int Id, SceneID, GroupPointID;
        public float PosX, PosZ;
        /// <summary>
        /// GroupPointID is read last, after PosX and PosZ, though it is declared with the ints; no
        /// Y coordinate is stored.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); SceneID = r.Int(); PosX = r.Float(); PosZ = r.Float(); GroupPointID = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_SceneGroupPointProvider : DataInstance<FB_SceneGroupPoint> { }

    /// <summary>A marked spot of the mini map; the "perfect idle" spot is the first row.</summary>
    public class FB_MiniMap : IDataUnit
    {
        public int Id, Scene, NpcID;
        public float PosX, PosZ;
        /// <summary>
        /// The first row is ListData[0], the first non-blank line after the header, since
        /// DataInstance keeps file order there. The dictionary from GetData has no order to rely
        /// on.
        /// </summary>
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); Scene = r.Int(); PosX = r.Float(); PosZ = r.Float(); NpcID = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_MiniMapProvider : DataInstance<FB_MiniMap> { }

    /// <summary>Where an item is got: a list of FB_GetPathBase rows.</summary>
    public class FB_GetPathInfo : IDataUnit
    {
        public int Id;
        private List<int> m_GetPathInfoIDList;
        /// <summary>
        /// No length is exposed for this list, so callers need their own bound; an index past the
        /// end throws.
        /// </summary>
        public int GetGetPathInfoIDList(int i) { return m_GetPathInfoIDList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); m_GetPathInfoIDList = r.Ints(); }
        public int GetId() { return Id; }
    }
    public class FB_GetPathInfoProvider : DataInstance<FB_GetPathInfo> { }

    /// <summary>A way to get an item; Param 3 is an EGetItemType.</summary>
    public class FB_GetPathBase : IDataUnit
    {
        public int Id;
        private List<int> m_ParamList;
        /// <summary>
        /// Returns -1 past the end, like MenuRow. For example, with ParamList 1|2|7,
        /// GetParamList(2) is 7 and GetParamList(3) is -1.
        /// </summary>
        public int GetParamList(int i) { return i < m_ParamList.Count ? m_ParamList[i] : -1; }
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); m_ParamList = r.Ints(); }
        public int GetId() { return Id; }
    }
    public class FB_GetPathBaseProvider : DataInstance<FB_GetPathBase> { }
}
