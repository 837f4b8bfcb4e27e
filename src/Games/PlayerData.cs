using System.Collections.Generic;
using Games.Player;

public enum MONEYTYPE
{
    MONEY_COIN = 0,
    MONEY_YUANBAO = 1,
    MONEY_BANDGOLD = 2,
    /// <summary>The recharge windows' money bar: yuanbao, bound coin, bound yuanbao.</summary>
    CurMoney = MONEY_YUANBAO,
    CoinBind = 3,
    CurMoneyBind = MONEY_BANDGOLD,
}

/// <summary>Graphics quality levels of the settings.</summary>
public enum EGameQualitySetting
{
    VeryHigh = 0,
    High = 1,
    Medium = 2,
    Low = 3,
}

/// <summary>Bits of the idle ("GuaJi") settings kept in mission data MDID_GUAJISETBIT.</summary>
public enum EGuaJiGameSetType
{
    AutoFight = 0,
}

namespace Games.Player
{
    /// <summary>The looks the player wears or previews.</summary>
    public class AvatarData
    {
        public int EquipHairId = -1;
        public int EquipClothId = -1;
    }

    /// <summary>The player's money by type.</summary>
    public partial class PlayerMoney
    {
        private readonly Dictionary<MONEYTYPE, long> m_Money = new Dictionary<MONEYTYPE, long>();

        public long GetMoney(MONEYTYPE type)
        {
            long money;
            return m_Money.TryGetValue(type, out money) ? money : 0;
        }

        public void SetMoney(MONEYTYPE type, long value) { m_Money[type] = value; }

        public long GetMoneyByType(int type) { return GetMoney((MONEYTYPE)type); }

        public bool CanDelMoney(MONEYTYPE type, long cost) { return cost >= 0 && GetMoney(type) >= cost; }
    }
}

/// <summary>The logged-in player's data.</summary>
public partial class PlayerData
{
    public bool IsChatRoomShot;
    public AvatarData AvatarData = new AvatarData();
    public PlayerMoney Money = new PlayerMoney();
    public KneadFaceData KneadFaceData = new KneadFaceData();
    /// <summary>The class (FB_CreatePlayer id) the create-role screen starts on; 0: a random one.</summary>
    public int CreatePlayerRandomId;

    /// <summary>Per-scene state dropped when the player changes state.</summary>
    public void CleanUp()
    {
        IsChatRoomShot = false;
    }

    public void UpdateMiniMapAutoPathing() { }
}

/// <summary>Ids of the mission data slots (ints kept by the server per player).</summary>
public enum EMissionDataId
{
    // The slots the main screen's menus read
    EMDI_CrossServerLastTime = 1900, EMDI_LevelCompensateId = 1901, EMDI_SYH_Jianbaoge_Id = 1902, EMDI_SYH_Niudanji_Id = 1903,
    EMDId_Range_Need_Start = 1965, EMDId_Range_Need_End = 1982, EMDId_Hidden_Range_Start = 2000, EId_LvlGift_Gift = 1910,
    EId_GongYongHuoDong_ShouChongHuoDong_FuJian = 1911,
    MDID_GUAJISETBIT = 60,
    /// <summary>Guild upgrades done (missions 102 and 155 open their screens while 0).</summary>
    EMDI_ID_Upgrage_Guild_Count = 3001,
    /// <summary>Today's "KDKD" activity flag (ArtifactData condition IsDut).</summary>
    OPERATION_KDKD_QI = 2810,
    /// <summary>The VIP recruit date, yymmdd (ArtifactData condition IsVip).</summary>
    ZhaoMuVip = 2811,
    // Recharge and flash sale: the recharge total, the first-recharge tiers claimed (bit tier+1),
    // the ChongJi gifts claimed (bit MDIndex), the ChongJi begin time (seconds since 1970).
    EMD_MONTH_CARD_COST_FOR_RMB = 470,
    EMD_NEW_FIRST_RECHARGE = 2802,
    MDI_ChongJiGetGiftMask = 2803,
    MDI_StartChongJiTime = 2804,
}

/// <summary>The player's missions and mission data slots.</summary>
public partial class MissionContainer
{
    private readonly Dictionary<int, int> m_MissionData = new Dictionary<int, int>();

    public int GetMissionDataById(EMissionDataId id) { return GetMissionDataById((int)id); }

    public int GetMissionDataById(int id)
    {
        int value;
        return m_MissionData.TryGetValue(id, out value) ? value : 0;
    }

    public void SetMissionDataById(int id, int value) { m_MissionData[id] = value; }
}
