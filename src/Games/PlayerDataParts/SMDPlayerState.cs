using System.Collections.Generic;
using ProtoBuf;

// The player's state as the server sends it: all at enter game (GC_SyncPlayerState), and later
// only the parts that changed (a null part is left as it is).

[ProtoContract] public class SMDPlayerAttr
{
    [ProtoMember(1)] public int Level;
    [ProtoMember(2)] public long CombatValue;
    [ProtoMember(3)] public int MenPai;
    [ProtoMember(4)] public int ChangeJobId;
    [ProtoMember(5)] public int VipLvl;
    [ProtoMember(6)] public byte[] FunctionOpen;
    [ProtoMember(7)] public List<SMDMoney> Money = new List<SMDMoney>();
    [ProtoMember(8)] public List<int> GodEngineryLvl = new List<int>();
    [ProtoMember(9)] public List<int> GodEngineryExp = new List<int>();
    [ProtoMember(10)] public List<SMDOwnSkill> Skills = new List<SMDOwnSkill>();
    [ProtoMember(11)] public List<SMDEquipSuitStone> SuitStones = new List<SMDEquipSuitStone>();
    [ProtoMember(12)] public long ShowWarPetId;
    [ProtoMember(13)] public int ChangeJobLevel;
}

[ProtoContract] public class SMDMoney
{
    [ProtoMember(1)] public int Type;
    [ProtoMember(2)] public long Value;
}

[ProtoContract] public class SMDOwnSkill
{
    [ProtoMember(1)] public int SkillId;
    [ProtoMember(2)] public int SkillLevel;
}

/// <summary>A set stone on an equip slot (0..9), worn or not.</summary>
[ProtoContract] public class SMDEquipSuitStone
{
    [ProtoMember(1)] public int Slot;
    [ProtoMember(2)] public int Id;
    [ProtoMember(3)] public int Level;
}

/// <summary>A mission data slot (EMissionDataId) and its value.</summary>
[ProtoContract] public class SMDMissionDataSlot
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public int Value;
}

[ProtoContract] public class SMDItem
{
    [ProtoMember(1)] public int ItemId;
    [ProtoMember(2)] public int Count;
    [ProtoMember(3)] public int StarCount;
    [ProtoMember(4)] public int Component = -1;
    [ProtoMember(5)] public long ActiveTime;
}

[ProtoContract] public class SMDItemPack
{
    [ProtoMember(1)] public List<SMDItem> Items = new List<SMDItem>();
}

[ProtoContract] public class SMDShengLingData
{
    [ProtoMember(1)] public List<SMDShengLingUnit> Units = new List<SMDShengLingUnit>();
}

[ProtoContract] public class SMDWingData
{
    [ProtoMember(1)] public int BigLevel;
    [ProtoMember(2)] public int SmallLevel;
    [ProtoMember(3)] public int Exp;
    [ProtoMember(4)] public int WingId;
    [ProtoMember(5)] public List<SMDWingUnit> Units = new List<SMDWingUnit>();
}

[ProtoContract] public class SMDTianFuData
{
    [ProtoMember(1)] public int UnusePoint;
    [ProtoMember(2)] public List<SMDTianFuUnit> Units = new List<SMDTianFuUnit>();
}

/// <summary>StartTime is yyyyMMdd (0: none); Type 0 is the 28-day plan, others 7 days.</summary>
[ProtoContract] public class SMDVIPInvestData
{
    [ProtoMember(1)] public int StartTime;
    [ProtoMember(2)] public int Type;
    [ProtoMember(3)] public int InvestTags;
    [ProtoMember(4)] public int RefreshType;
    [ProtoMember(5)] public int ResidueInvestDays;
}
