using System.Collections.Generic;
using System.Linq;
using Games.Item;

/// <summary>
/// The player's data as the game's code reads it: attributes, bag and equipment, function bits,
/// god weapons, and the data objects (war pets, mounts, artifacts, wings, talents, treasure hunt,
/// VIP investment), filled from the server's GC_SyncPlayerState. A value read under two names
/// (m_oBackPack / BackPack, ...) is one storage.
/// </summary>
public partial class PlayerData
{
    public PlayerAttrData m_AttrData = new PlayerAttrData();
    public PlayerAttrData AttrData { get { return m_AttrData; } }
    public ItemPack m_oBackPack = new ItemPack();
    public ItemPack BackPack { get { return m_oBackPack; } }
    public ItemPack m_oEquipPack = new ItemPack();
    public ItemPack EquipPack { get { return m_oEquipPack; } }
    public byte[] m_FunctionOpen = new byte[128];
    public byte[] FunctionOpen { get { return m_FunctionOpen; } }
    public List<int> m_GodEngineryLvl = new List<int>();
    public List<int> GodEngineryLvl { get { return m_GodEngineryLvl; } }
    public List<int> m_GodEngineryExp = new List<int>();
    public List<int> GodEngineryExp { get { return m_GodEngineryExp; } }
    public OwnSkillData[] OwnSkillInfo = new OwnSkillData[0];
    public int VipLvl;
    public int ChangeJobId;
    /// <summary>The war pet on show (Obj_MainPlayer.ShowWarPetId reads it); 0: none.</summary>
    public long ShowWarPetId;
    private readonly Dictionary<int, List<EquipSetStone>> m_SuitStones = new Dictionary<int, List<EquipSetStone>>();

    public WarPetData WarPetData = new WarPetData();
    public Games.Pet.PetData PetData = new Games.Pet.PetData();
    public ArtifactData ArtifactData = new ArtifactData();
    public WingData WingData = new WingData();
    public TianFuData TianFuData = new TianFuData();
    public TreasureActivityData TreasureActivityData = new TreasureActivityData();
    public VIPInvestData VIPInvestData = new VIPInvestData();

    /// <summary>The set stones of equip slot 0..9, worn or not (empty when none).</summary>
    public List<EquipSetStone> GetEquipSuitStone(int slot)
    {
        List<EquipSetStone> list;
        if (!m_SuitStones.TryGetValue(slot, out list)) m_SuitStones[slot] = list = new List<EquipSetStone>();
        return list;
    }

    /// <summary>Applies the parts of the server's state that the packet carries.</summary>
    public void ApplyState(GC_SyncPlayerState s)
    {
        if (s.Attr != null)
        {
            bool levelChanged = m_AttrData.Level != s.Attr.Level;
            m_AttrData.Level = s.Attr.Level;
            m_AttrData.CombatValue = s.Attr.CombatValue;
            m_AttrData.MenPai = s.Attr.MenPai;
            ChangeJobId = s.Attr.ChangeJobId;
            ChangeJobLevel = s.Attr.ChangeJobLevel;
            VipLvl = s.Attr.VipLvl;
            if (s.Attr.FunctionOpen != null) System.Array.Copy(s.Attr.FunctionOpen, m_FunctionOpen, System.Math.Min(s.Attr.FunctionOpen.Length, m_FunctionOpen.Length));
            foreach (SMDMoney m in s.Attr.Money) Money.SetMoney((MONEYTYPE)m.Type, m.Value);
            m_GodEngineryLvl.Clear();
            m_GodEngineryLvl.AddRange(s.Attr.GodEngineryLvl);
            m_GodEngineryExp.Clear();
            m_GodEngineryExp.AddRange(s.Attr.GodEngineryExp);
            OwnSkillInfo = s.Attr.Skills.ConvertAll(k => new OwnSkillData { SkillId = k.SkillId, SkillLevel = k.SkillLevel }).ToArray();
            m_SuitStones.Clear();
            foreach (SMDEquipSuitStone st in s.Attr.SuitStones) GetEquipSuitStone(st.Slot).Add(new EquipSetStone { Id = st.Id, Level = st.Level });
            ShowWarPetId = s.Attr.ShowWarPetId;
            if (levelChanged) GameManager.gameManager.MissionManager.OnLevelUp();
        }
        if (s.BackPack != null) ApplyBackPack(s.BackPack.Items);
        if (s.EquipPack != null) m_oEquipPack.SetItems(s.EquipPack.Items);
        if (s.WarPet != null) WarPetData.InitWarPetData(s.WarPet);
        if (s.Pet != null) PetData.Init(s.Pet);
        if (s.ShengLing != null) PetData.FillShengLingData(s.ShengLing.Units);
        if (s.Artifact != null) ArtifactData.Init(s.Artifact);
        if (s.Wing != null)
        {
            WingData.InitData((eWingBigLevel)s.Wing.BigLevel, (eWingSmallLevel)s.Wing.SmallLevel, s.Wing.Exp, s.Wing.WingId);
            WingData.InitWingUnits(s.Wing.Units);
        }
        if (s.TianFu != null) TianFuData.Init(s.TianFu.UnusePoint, s.TianFu.Units);
        if (s.TreasureHunt != null) TreasureActivityData.AddData(s.TreasureHunt);
        if (s.VIPInvest != null)
        {
            VIPInvestData.VIPInvestStartTime = s.VIPInvest.StartTime;
            VIPInvestData.VIPInvestType = s.VIPInvest.Type;
            VIPInvestData.InvestTags = s.VIPInvest.InvestTags;
            VIPInvestData.RefreshType = s.VIPInvest.RefreshType;
            VIPInvestData.ResidueInvestDays = s.VIPInvest.ResidueInvestDays;
        }
        if (s.Activities != null) ApplyActivities(s.Activities);
        // The bag and the wing feed the wing dots (WingData.OnItemChange is the bag-change hook).
        if (s.BackPack != null || s.Wing != null) WingData.OnItemChange();
    }

    /// <summary>
    /// The bag the server sends: an item whose count grew calls the add hook, one whose count fell
    /// the delete hook (the delayed red-point checks), and either lets the missions check their items.
    /// </summary>
    private void ApplyBackPack(List<SMDItem> items)
    {
        Dictionary<int, int> change = new Dictionary<int, int>();
        foreach (CItem item in m_oBackPack.GetList())
            change[item.ItemId] = change.GetValueOrDefault(item.ItemId) - item.ItemCount;
        foreach (SMDItem item in items)
            change[item.ItemId] = change.GetValueOrDefault(item.ItemId) + item.Count;
        m_oBackPack.SetItems(items);
        bool added = change.Values.Any(n => n > 0);
        bool deleted = change.Values.Any(n => n < 0);
        if (added)
            GameManager.gameManager.OnItemAdd();
        if (deleted)
            GameManager.gameManager.OnItemDelete();
        if (added || deleted)
            GameManager.gameManager.MissionManager.OnItemChange();
    }
}
