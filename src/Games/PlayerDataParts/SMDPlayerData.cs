/*
 * Each class is a protobuf-net message, and the classes nest into per-system trees: war pets hold
 * their skills, talents, equipment and formation, while mounts, artifacts, treasure hunt and star
 * racing each have their own root. PlayerData.ApplyState hands the ShengLing, wing and talent unit
 * lists to PetData.FillShengLingData, WingData.InitWingUnits and TianFuData.Init. It passes the
 * artifact and treasure-hunt roots whole to ArtifactData.Init and TreasureActivityData.AddData.
 * Array and object fields that have no initializer stay null when the server leaves them out.
 */
using System.Collections.Generic;
using ProtoBuf;

// Server data structures of the player's state (war pets, mounts, ShengLing, artifacts, wings,
// talents, treasure hunt, star racing), with only the fields the client reads. Lists start empty,
// so an empty list sent by the server arrives empty, not null.

[ProtoContract] public class SMDWarPetBaseData
{
    [ProtoMember(1)] public List<SMDWarPetData> WarPetData = new List<SMDWarPetData>();
    /// <summary>
    /// Shares SMDWarPetEquipData with each pet's EquipedList, so one equipment record type serves
    /// both lists.
    /// </summary>
    [ProtoMember(2)] public List<SMDWarPetEquipData> BagList = new List<SMDWarPetEquipData>();
    [ProtoMember(3)] public int warPetEquipExp;
    [ProtoMember(4)] public long CurrIntegral;
    [ProtoMember(5)] public long SkillCdEndTime;
    /// <summary>
    /// Created up front, so a message without field 6 still leaves a non-null formation object. Its
    /// list is then empty and its numbers are 0.
    /// </summary>
    [ProtoMember(6)] public SMDWarPetArrayData WarPetArrayData = new SMDWarPetArrayData();
}

[ProtoContract] public class SMDWarPetData
{
    [ProtoMember(1)] public long Guid;
    [ProtoMember(2)] public int TabId;
    [ProtoMember(3)] public int Level;
    [ProtoMember(4)] public int warPetStarLevel;
    /// <summary>
    /// This is a float, unlike the pet's other progress values, so readers must not treat it as a
    /// whole count.
    /// </summary>
    [ProtoMember(5)] public float warPetStarExp;
    [ProtoMember(6)] public List<SMDWarPetSkillData> WarPetSkillData = new List<SMDWarPetSkillData>();
    [ProtoMember(7)] public List<SMDWarPetTalentData> WarPetTalentData = new List<SMDWarPetTalentData>();
    [ProtoMember(8)] public List<SMDWarPetEquipData> EquipedList = new List<SMDWarPetEquipData>();
}

/// <summary>Component 0 is the active skill, 1..5 the passive ones.</summary>
[ProtoContract] public class SMDWarPetSkillData
{
    [ProtoMember(1)] public int Component;
    [ProtoMember(2)] public int SkillTabId;
    [ProtoMember(3)] public int Level;
    [ProtoMember(4)] public int TalentAddLevel;
}

[ProtoContract] public class SMDWarPetTalentData { }

[ProtoContract] public class SMDWarPetEquipData
{
    [ProtoMember(1)] public long Guid;
    [ProtoMember(2)] public int TabId;
    [ProtoMember(3)] public int Component;
    [ProtoMember(4)] public int StrengthenLevel;
    [ProtoMember(5)] public int StarLevel;
}

/// <summary>Formation slots: a guid is a pet in the slot, 0 an empty slot, -1 a locked one.</summary>
[ProtoContract] public class SMDWarPetArrayData
{
    [ProtoMember(1)] public int warPetArrayExp;
    [ProtoMember(2)] public List<long> warPetArrayList = new List<long>();
    [ProtoMember(3)] public int warPetArrayLevel;
}

[ProtoContract] public class SMDPetData
{
    [ProtoMember(1)] public int Level;
    [ProtoMember(2)] public int Exp;
    /// <summary>
    /// This has no initializer, so it is null when the message omits it. Unlike the lists, readers
    /// must check it.
    /// </summary>
    [ProtoMember(3)] public byte[] PetMount;
    [ProtoMember(4)] public int SelMountId;
    [ProtoMember(5)] public List<SMDPetSkillData> MountSkill = new List<SMDPetSkillData>();
    [ProtoMember(6)] public List<SMDPetExpireData> ExpireData = new List<SMDPetExpireData>();
}

[ProtoContract] public class SMDPetSkillData
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public int Level;
}

/// <summary>ExpireTime in server milliseconds (ServerTimeHelper.CurServerTime's unit).</summary>
[ProtoContract] public class SMDPetExpireData
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public long ExpireTime;
}

/// <summary>A ShengLing part: 1..7 outer, 8..10 centre.</summary>
[ProtoContract] public class SMDShengLingUnit
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public int Level;
    [ProtoMember(3)] public int Step;
}

[ProtoContract] public class SMDArtifactData
{
    [ProtoMember(1)] public List<SMDArtifactUnit> ArtifactList = new List<SMDArtifactUnit>();
    [ProtoMember(2)] public List<int> SelectList = new List<int>();
}

/// <summary>Exp is optional: ExpSpecified tells whether the message carried it.</summary>
[ProtoContract] public class SMDArtifactUnit
{
    /// <summary>
    /// A nullable backing field keeps "not sent" apart from "sent as 0".
    /// </summary>
    private int? m_Exp;
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public int Level;
    /// <summary>
    /// The getter folds "absent" into 0. A message without field 3 and one carrying Exp = 0 both
    /// read 0 here, so use ExpSpecified to tell them apart.
    /// </summary>
    [ProtoMember(3)] public int Exp { get { return m_Exp ?? 0; } set { m_Exp = value; } }
    /// <summary>
    /// protobuf-net reads this Specified pair by name. Setting it to false drops the value, and Exp
    /// then reads 0 again. Setting it to true does nothing; only assigning Exp makes it true.
    /// </summary>
    public bool ExpSpecified { get { return m_Exp != null; } set { if (!value) m_Exp = null; } }
}

[ProtoContract] public class SMDWingUnit
{
    [ProtoMember(1)] public int Id;
}

[ProtoContract] public class SMDTianFuUnit
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public int Level;
}

[ProtoContract] public class SMDTreasureHuntData
{
    [ProtoMember(1)] public List<SMDBonusStatus> MissionBonus = new List<SMDBonusStatus>();
    [ProtoMember(2)] public List<SMDShopStatus> ShopBonus = new List<SMDShopStatus>();
    [ProtoMember(3)] public List<SMDBonusStatus> TreasureBonus = new List<SMDBonusStatus>();
    [ProtoMember(4)] public int TreasureTimes;
}

/// <summary>Status 1: the bonus can be claimed.</summary>
[ProtoContract] public class SMDBonusStatus
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public int Status;
}

[ProtoContract] public class SMDShopStatus
{
    [ProtoMember(1)] public int Id;
}

[ProtoContract] public class SMDStarCraftUserData
{
    [ProtoMember(1)] public long SeasonStartDate;
    [ProtoMember(2)] public int MenPiao;
    [ProtoMember(3)] public int MenPiaoRate;
    [ProtoMember(4)] public int UserScore;
    [ProtoMember(5)] public int LeftScore;
    [ProtoMember(6)] public List<SMDStarCraftMissionData> MissionList = new List<SMDStarCraftMissionData>();
    /// <summary>
    /// This has no initializer, so it stays null when the server sends no reward block. Code that
    /// reads StarStatus or DayGetMenPiao through it must check for null first.
    /// </summary>
    [ProtoMember(7)] public SMDStarCraftUserReward RewardInfo;
}

/// <summary>RewardStatus 0 not lit, 1 can be lit, 2 lit.</summary>
[ProtoContract] public class SMDStarCraftStarUnit
{
    [ProtoMember(1)] public int StarID;
    [ProtoMember(2)] public int RewardStatus;
}

[ProtoContract] public class SMDStarCraftJiJieInfo { }

[ProtoContract] public class SMDStarCraftServerRankUnit
{
    /// <summary>
    /// This starts empty, so a rank unit sent without ids has a list with a count of 0 rather than
    /// a null one.
    /// </summary>
    [ProtoMember(1)] public List<int> SuccessIDList = new List<int>();
}

[ProtoContract] public class SMDStarCraftUserRankUnit { }

[ProtoContract] public class SMDStarCraftUserReward
{
    [ProtoMember(1)] public List<SMDStarCraftStarStatus> StarStatus = new List<SMDStarCraftStarStatus>();
    [ProtoMember(2)] public int DayGetMenPiao;
    [ProtoMember(3)] public List<int> TicketBonusReward = new List<int>();
}

[ProtoContract] public class SMDStarCraftStarStatus
{
    [ProtoMember(1)] public int StarID;
}

[ProtoContract] public class SMDStarCraftMissionData
{
    [ProtoMember(1)] public int StarCraftMissionId;
    [ProtoMember(2)] public int CurProgress;
    [ProtoMember(3)] public List<int> RewardStageIDs = new List<int>();
}
