using Games.Item;

// Enums and small types of the player's data files (war pets, mounts, artifacts, wings, talents,
// VIP investment), with the values the code and its tables use.

/// <summary>ShenQiRenZhu conditions; the table columns OpenConditionType / condition type hold these.</summary>
public enum EArtifactConditionType
{
    ConditionType_Level = 1,
    ConditionType_ArtifactLevel = 2,
    DeityCornerstone_Combat = 11,
    DeityCornerstone_Lv3 = 12,
    DeityCornerstone_UsedTotalEquipStar = 13,
    DeityCornerstone_UsedEquipStarHoie = 14,
    DeityCornerstone_RoleLevel = 15,
    DeityCornerstone_IsDut = 16,
    DeityCornerstone_IsChallenge = 17,
    DeityCornerstone_IsVip = 18,
    DeityCornerstone_VipLv = 19,
    DeityCornerstone_IsBuyOrUpLvInvest = 20,
}

/// <summary>Artifact classes; ShenBing and ZhuShen match the hundreds digit of god-weapon ids.</summary>
public enum EArtifactClass
{
    Class_JingLing = 1,
    Class_WaZi = 2,
    Class_ShenBing = 3,
    Class_ZhuShen = 5,
}

/// <summary>VIP investment plans: 0 runs 28 days, 1 runs 7 days (VIPInvestData.IsHaveVIPInvest).</summary>
public enum VIPInvestType
{
    VipType_NotBuy = -1,
    VipType_Month = 0,
    VipType_Week = 1,
}

public enum ETianFuUnlockType
{
    TianFuPointLimit = 1,
    ParentTianFuUnlock = 2,
}

/// <summary>Wing big level (stage).</summary>
public enum eWingBigLevel { Level0, Level1, Level2, Level3, Level4, Level5 }

/// <summary>Wing small level within a stage; 5 is the break point.</summary>
public enum eWingSmallLevel { Level0, Level1, Level2, Level3, Level4, Level5 }

/// <summary>Fitting (preview) slots.</summary>
public enum EFittingType { Wing, EFT_Hourseman }

public enum GetNewModelType { NewModel_Wing }

/// <summary>The new-model popup (UI 335); only its callback type is named here.</summary>
public class GetNewModelUILogic
{
    public delegate void VoidDel();
}

/// <summary>Soul stones used in batches (PetData.SendBatchUseItemMsg): ShenWen sends the jie ask, PetSoul the pet one.</summary>
public enum QuickUseSoulStoneType { ShenWen, PetSoul }

/// <summary>Money types read through Money.GetMoneyByType(int).</summary>
public enum EMoneyType { EMoneyType_WarPetCoin = 20 }

public class SystemFunctionManager
{
    /// <summary>Bits of PlayerData.FunctionOpen (ArtifactData also reads bits 67 ShenBing and 579 ZhuShen).</summary>
    public enum FunctionOpen
    {
        ShengLing = 80,
        ShengLingCopyScene = 81,
    }
}

/// <summary>The player's attributes the data files read.</summary>
public class PlayerAttrData
{
    public int Level;
    /// <summary>Level under its other name.</summary>
    public int m_nLevel { get { return Level; } }
    public long CombatValue;
    public int MenPai;
}

/// <summary>A skill the player owns.</summary>
public class OwnSkillData
{
    public int SkillId;
    public int SkillLevel;
}

/// <summary>A set stone on an equip slot.</summary>
public class EquipSetStone
{
    public int Id;
    public int Level;
}

/// <summary>An item cell of a screen; the data files read the item it shows.</summary>
public partial class UIItemCtrl : ComponentBase
{
    public CItem Item;
}

// Namespaces WarPetData.cs imports.
namespace Coding { }
namespace Coding.UI { }
