using System.Collections.Generic;

namespace Shark
{
    /// <summary>Reads a tab-separated row column by column; array columns are '|'-separated.</summary>
    public class FBRow
    {
        private readonly string[] m_Parts;
        private int m_Index;
        public FBRow(string row) { m_Parts = row.Split('\t'); }
        private string Next() { return m_Index < m_Parts.Length ? m_Parts[m_Index++] : ""; }
        public string Str() { return Next(); }
        public int Int() { string s = Next(); return s.Length == 0 ? 0 : int.Parse(s); }
        public float Float() { string s = Next(); return s.Length == 0 ? 0f : float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
        public bool Bool() { string s = Next(); return s == "1" || s.ToUpper() == "TRUE"; }
        public List<int> Ints()
        {
            List<int> list = new List<int>();
            string s = Next();
            if (s.Length > 0) foreach (string p in s.Split('|')) list.Add(int.Parse(p));
            return list;
        }
    }

    // ---- war pets
    public class FB_WarPetBase : IDataUnit
    {
        public int ID, MaxLevel, ItemId, ItemNum, Quality;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); MaxLevel = r.Int(); ItemId = r.Int(); ItemNum = r.Int(); Quality = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetBaseProvider : DataInstance<FB_WarPetBase> { }

    /// <summary>Row id tabId*1000+level; PetExp is the integral the level costs.</summary>
    public class FB_WarPetLevelUp : IDataUnit
    {
        public int ID, PetExp;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); PetExp = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetLevelUpProvider : DataInstance<FB_WarPetLevelUp> { }

    /// <summary>StarLevelList: the level cap of each star count.</summary>
    public class FB_WarPetRandomStar : IDataUnit
    {
        public int ID;
        private List<int> m_StarLevelList;
        public int GetStarLevelList(int i) { return m_StarLevelList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); m_StarLevelList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetRandomStarProvider : DataInstance<FB_WarPetRandomStar> { }

    /// <summary>Type 1 is an active skill, others passive.</summary>
    public class FB_WarPetSkill : IDataUnit
    {
        public int ID, MaxLevel, Type;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); MaxLevel = r.Int(); Type = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetSkillProvider : DataInstance<FB_WarPetSkill> { }

    /// <summary>Row id skillId*1000+level: the item the level costs (level 1 names the book).</summary>
    public class FB_WarPetSkillLevelUp : IDataUnit
    {
        public int ID, CostItemId, CostItemNum;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); CostItemId = r.Int(); CostItemNum = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetSkillLevelUpProvider : DataInstance<FB_WarPetSkillLevelUp> { }

    /// <summary>The pet level each of the six skill slots needs, in slot order.</summary>
    public class FB_WarPetSkillLimit : IDataUnit
    {
        public int ID, LimitLevel;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); LimitLevel = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetSkillLimitProvider : DataInstance<FB_WarPetSkillLimit> { }

    /// <summary>Items a war pet can decompose, by item id; Type 4 is an exp item.</summary>
    public class FB_WarPetItemDecompose : IDataUnit
    {
        public int ID, Type;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Type = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetItemDecomposeProvider : DataInstance<FB_WarPetItemDecompose> { }

    /// <summary>Formation level rows (id = level); UnLockItem -1: no advancement at this level.</summary>
    public class FB_WarPetArrayTechniqueLevelUp : IDataUnit
    {
        public int ID, PetExp, UnLockItem, UnLockItemNum;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); PetExp = r.Int(); UnLockItem = r.Int(); UnLockItemNum = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetArrayTechniqueLevelUpProvider : DataInstance<FB_WarPetArrayTechniqueLevelUp> { }

    public class FB_WarPetEquip : IDataUnit
    {
        public int ID, Component, MaxStar;
        private List<int> m_AttrIdList, m_AttrValueList;
        public int AttrIdListLength { get { return m_AttrIdList.Count; } }
        public int GetAttrIdList(int i) { return m_AttrIdList[i]; }
        public int GetAttrValueList(int i) { return m_AttrValueList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Component = r.Int(); MaxStar = r.Int(); m_AttrIdList = r.Ints(); m_AttrValueList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetEquipProvider : DataInstance<FB_WarPetEquip> { }

    /// <summary>Row id component*1000+strengthen level.</summary>
    public class FB_WarPetEquipLevelUp : IDataUnit
    {
        public int ID, CostExp;
        private List<int> m_AttrIdList, m_AttrValList;
        public int AttrIdListLength { get { return m_AttrIdList.Count; } }
        public int GetAttrIdList(int i) { return m_AttrIdList[i]; }
        public int GetAttrValList(int i) { return m_AttrValList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); CostExp = r.Int(); m_AttrIdList = r.Ints(); m_AttrValList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetEquipLevelUpProvider : DataInstance<FB_WarPetEquipLevelUp> { }

    /// <summary>Row id component*1000+star; a second cost id below 0 means one cost.</summary>
    public class FB_WarPetEquipStarLevelUp : IDataUnit
    {
        public int ID;
        private List<int> m_CostItemIdList, m_CostItemNumList, m_AttrIdList, m_AttrValList;
        public int GetCostItemIdList(int i) { return m_CostItemIdList[i]; }
        public int GetCostItemNumList(int i) { return m_CostItemNumList[i]; }
        public int AttrIdListLength { get { return m_AttrIdList.Count; } }
        public int GetAttrIdList(int i) { return m_AttrIdList[i]; }
        public int GetAttrValList(int i) { return m_AttrValList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); m_CostItemIdList = r.Ints(); m_CostItemNumList = r.Ints(); m_AttrIdList = r.Ints(); m_AttrValList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_WarPetEquipStarLevelUpProvider : DataInstance<FB_WarPetEquipStarLevelUp> { }

    /// <summary>Combat power of one point of an attribute.</summary>
    public class FB_AttrPowerBase : IDataUnit
    {
        public int ID;
        public float Ratio;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Ratio = r.Float(); }
        public int GetId() { return ID; }
    }
    public class FB_AttrPowerBaseProvider : DataInstance<FB_AttrPowerBase> { }

    /// <summary>Items: name, quality, and UseParam (the exp a mount feed item gives).</summary>
    public class FB_CommonItem : IDataUnit
    {
        public int ID;
        public string Name;
        public int Quality, UseParam, GetPathID;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Name = r.Str(); Quality = r.Int(); UseParam = r.Int(); GetPathID = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_CommonItemProvider : DataInstance<FB_CommonItem> { }

    public class FB_StrDictionary : IDataUnit
    {
        public int ID;
        public string StrDictionary;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); StrDictionary = r.Str(); }
        public int GetId() { return ID; }
    }
    public class FB_StrDictionaryProvider : DataInstance<FB_StrDictionary> { }

    // ---- mounts and ShengLing
    /// <summary>UnLockType 2: unlocked with UnLockParamSec of item UnLockParam.</summary>
    public class FB_PetMount : IDataUnit
    {
        public int Id;
        private List<int> m_BattleSkillList;
        public bool IsShowOnUI;
        public int UnLockType, UnLockParam, UnLockParamSec;
        public int BattleSkillListLength { get { return m_BattleSkillList.Count; } }
        public int GetBattleSkillList(int i) { return m_BattleSkillList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); m_BattleSkillList = r.Ints(); IsShowOnUI = r.Bool(); UnLockType = r.Int(); UnLockParam = r.Int(); UnLockParamSec = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_PetMountProvider : DataInstance<FB_PetMount> { }

    /// <summary>Mount level rows (id = level): stats, step, the feed item and the exp to the next level.</summary>
    public class FB_PetBase : IDataUnit
    {
        public int ID, HpMax, PMAttack, PMDefence;
        public float Speed;
        public int Step, ItemID, Exp;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); HpMax = r.Int(); PMAttack = r.Int(); PMDefence = r.Int(); Speed = r.Float(); Step = r.Int(); ItemID = r.Int(); Exp = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_PetBaseProvider : DataInstance<FB_PetBase> { }

    /// <summary>Row id = base skill id + level: the item the next level costs.</summary>
    public class FB_PetBattleSkill : IDataUnit
    {
        public int Id, ItemId, ItemCount;
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); ItemId = r.Int(); ItemCount = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_PetBattleSkillProvider : DataInstance<FB_PetBattleSkill> { }

    /// <summary>A ShengLing part's activation: player level, and an item (-1: none).</summary>
    public class FB_ShengLingBase : IDataUnit
    {
        public int Id, UnlockLevel, ItemId, ItemCount;
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); UnlockLevel = r.Int(); ItemId = r.Int(); ItemCount = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_ShengLingBaseProvider : DataInstance<FB_ShengLingBase> { }

    /// <summary>Rows 100000+part*1000+level (enhance) and 200000+part*1000+step (step up).</summary>
    public class FB_ShengLingLevelUp : IDataUnit
    {
        public int Id;
        private List<int> m_IsActiveList;
        public int ItemId, ItemCount;
        public int IsActiveListLength { get { return m_IsActiveList.Count; } }
        public int GetIsActiveList(int i) { return m_IsActiveList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); Id = r.Int(); m_IsActiveList = r.Ints(); ItemId = r.Int(); ItemCount = r.Int(); }
        public int GetId() { return Id; }
    }
    public class FB_ShengLingLevelUpProvider : DataInstance<FB_ShengLingLevelUp> { }

    /// <summary>Unlock types: 0 function bit, 1 level, 2 job stage; -1 unused.</summary>
    public class FB_ShengLingCopySceneLimit : IDataUnit
    {
        public int ID;
        public bool IsActive;
        private List<int> m_UnLockTypeList, m_UnLockParamList;
        public int BossCount;
        public int UnLockTypeListLength { get { return m_UnLockTypeList.Count; } }
        public int GetUnLockTypeList(int i) { return m_UnLockTypeList[i]; }
        public int GetUnLockParamList(int i) { return m_UnLockParamList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); IsActive = r.Bool(); m_UnLockTypeList = r.Ints(); m_UnLockParamList = r.Ints(); BossCount = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_ShengLingCopySceneLimitProvider : DataInstance<FB_ShengLingCopySceneLimit> { }

    /// <summary>Unlock types: 1 level, 2 total part level, 3 centre part level; -1 unused.</summary>
    public class FB_ShengLingCopySceneType : IDataUnit
    {
        public int ID;
        public bool IsActive;
        private List<int> m_UnLockTypeList, m_UnLockParamList;
        public int UnLockTypeListLength { get { return m_UnLockTypeList.Count; } }
        public int GetUnLockTypeList(int i) { return m_UnLockTypeList[i]; }
        public int GetUnLockParamList(int i) { return m_UnLockParamList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); IsActive = r.Bool(); m_UnLockTypeList = r.Ints(); m_UnLockParamList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_ShengLingCopySceneTypeProvider : DataInstance<FB_ShengLingCopySceneType> { }

    public class FB_JieSoulStone : IDataUnit
    {
        public int ID, ItemID;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); ItemID = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_JieSoulStoneProvider : DataInstance<FB_JieSoulStone> { }

    public class FB_PetSoulStone : IDataUnit
    {
        public int ID, ItemID;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); ItemID = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_PetSoulStoneProvider : DataInstance<FB_PetSoulStone> { }

    // ---- artifacts
    /// <summary>A ShenQiRenZhu tab's open condition (EArtifactConditionType; 0 open).</summary>
    public class FB_ShenQiRenZhuClass : IDataUnit
    {
        public int ID, OpenConditionType, OpenConditionParam;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); OpenConditionType = r.Int(); OpenConditionParam = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_ShenQiRenZhuClassProvider : DataInstance<FB_ShenQiRenZhuClass> { }

    public class FB_ArtifactBase : IDataUnit
    {
        public int ID, Class;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Class = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_ArtifactBaseProvider : DataInstance<FB_ArtifactBase> { }

    /// <summary>Row id artifactId*1000+level: the cost of the next level and the attributes.</summary>
    public class FB_ArtifactBaseLevelUp : IDataUnit
    {
        public int ID, CostItemId, CostItemCount;
        private List<int> m_AttrIdList, m_AttrValueList;
        public int AttrIdListLength { get { return m_AttrIdList.Count; } }
        public int GetAttrIdList(int i) { return m_AttrIdList[i]; }
        public int GetAttrValueList(int i) { return m_AttrValueList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); CostItemId = r.Int(); CostItemCount = r.Int(); m_AttrIdList = r.Ints(); m_AttrValueList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_ArtifactBaseLevelUpProvider : DataInstance<FB_ArtifactBaseLevelUp> { }

    /// <summary>A god weapon: ID's hundreds digit is its class (3 ShenBing, 5 ZhuShen); Order indexes the player's god-enginery lists.</summary>
    public class FB_GodWeaponBase : IDataUnit
    {
        public int ID, Order;
        private List<int> m_ItemIDList;
        public int ItemIDListLength { get { return m_ItemIDList.Count; } }
        public int GetItemIDList(int i) { return m_ItemIDList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Order = r.Int(); m_ItemIDList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_GodWeaponBaseProvider : DataInstance<FB_GodWeaponBase> { }

    /// <summary>Row id weaponId*10000+level; Exp -1: maxed.</summary>
    public class FB_GodWeaponLevel : IDataUnit
    {
        public int ID, Exp;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Exp = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_GodWeaponLevelProvider : DataInstance<FB_GodWeaponLevel> { }

    public class FB_Ladder : IDataUnit
    {
        public int ID, DIdShenQi, SIdShenQi;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); DIdShenQi = r.Int(); SIdShenQi = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_LadderProvider : DataInstance<FB_Ladder> { }

    public class FB_EquipAttr : IDataUnit
    {
        public int ID, JieLvl;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); JieLvl = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_EquipAttrProvider : DataInstance<FB_EquipAttr> { }

    // ---- wings, talents, VIP investment, star racing
    /// <summary>A wing level (StateLevel big, FloorLevel small): stats, the practise item and the break item and level.</summary>
    public class FB_WingBase : IDataUnit
    {
        public int ID, StateLevel, FloorLevel, WingPowerMax, WingPowerRecover;
        public float FlySpeed, QuickenFlySpeed;
        public int BreakItemID, BreakItem, LevelLimit, PayItemID, PayItem;
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            ID = r.Int(); StateLevel = r.Int(); FloorLevel = r.Int(); WingPowerMax = r.Int(); WingPowerRecover = r.Int(); FlySpeed = r.Float(); QuickenFlySpeed = r.Float();
            BreakItemID = r.Int(); BreakItem = r.Int(); LevelLimit = r.Int(); PayItemID = r.Int(); PayItem = r.Int();
        }
        public int GetId() { return ID; }
    }
    public class FB_WingBaseProvider : DataInstance<FB_WingBase> { }

    /// <summary>A wing look; UnlockType 1: unlocked with an item.</summary>
    public class FB_WingTransmog : IDataUnit
    {
        public int ID;
        public string Name;
        public int UnlockType, UnLockItemId, UnLockItemNum;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Name = r.Str(); UnlockType = r.Int(); UnLockItemId = r.Int(); UnLockItemNum = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_WingTransmogProvider : DataInstance<FB_WingTransmog> { }

    /// <summary>A talent: tree type, class (0 any), max level, and parallel unlock lists (ETianFuUnlockType, id, value).</summary>
    public class FB_TianFuBase : IDataUnit
    {
        public int ID, Type, MenPai, MaxLevel;
        private List<int> m_UnLockTypeList, m_UnLockIdList, m_UnLockValueList;
        public int UnLockTypeListLength { get { return m_UnLockTypeList.Count; } }
        public int UnLockIdListLength { get { return m_UnLockIdList.Count; } }
        public int UnLockValueListLength { get { return m_UnLockValueList.Count; } }
        public int GetUnLockTypeList(int i) { return m_UnLockTypeList[i]; }
        public int GetUnLockIdList(int i) { return m_UnLockIdList[i]; }
        public int GetUnLockValueList(int i) { return m_UnLockValueList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Type = r.Int(); MenPai = r.Int(); MaxLevel = r.Int(); m_UnLockTypeList = r.Ints(); m_UnLockIdList = r.Ints(); m_UnLockValueList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_TianFuBaseProvider : DataInstance<FB_TianFuBase> { }

    /// <summary>A VIP investment gift: level range (max -1: none), day and refresh type.</summary>
    public class FB_VIPInvestReward : IDataUnit
    {
        public int ID, MinLvlLimit, MaxLvlLimit, DayNum, RefreshType;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); MinLvlLimit = r.Int(); MaxLvlLimit = r.Int(); DayNum = r.Int(); RefreshType = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_VIPInvestRewardProvider : DataInstance<FB_VIPInvestReward> { }

    /// <summary>A star of the map: Type (XingYuRacingManager.StarType), camp group, score.</summary>
    public class FB_StarCraftMap : IDataUnit
    {
        public int ID, Type, Group, Score;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Type = r.Int(); Group = r.Int(); Score = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_StarCraftMapProvider : DataInstance<FB_StarCraftMap> { }

    /// <summary>A ticket mission: tab type and the progress each reward stage needs.</summary>
    public class FB_XingYuTicketMission : IDataUnit
    {
        public int ID, Type;
        private List<int> m_StageList;
        public int StageListLength { get { return m_StageList.Count; } }
        public int GetStageList(int i) { return m_StageList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Type = r.Int(); m_StageList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_XingYuTicketMissionProvider : DataInstance<FB_XingYuTicketMission> { }
}
