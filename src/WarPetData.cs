/*
 * Keeps the client-side state of the player's war pets and answers lookup and red-dot questions
 * about it. The state covers the owned pet list, the equipment pool, the tactical array, the skill
 * cooldown and a few counters. InitWarPetData fills most of it from a base snapshot and builds the
 * active and passive skill id lists; the tactical methods that dereference m_TacticalData need it
 * or InitPetTacticalData to have run first. Per-pet queries scan m_lstWarPet linearly by Guid or
 * TabId and return -1 or null when nothing matches. Red-dot checks combine this state with static
 * tables keyed by composite ids such as tabId * 1000 + level, with backpack item counts and with
 * the main player's ShowWarPetId. Several helpers return a shared or pooled list that the caller
 * hands back to a matching Recycle method.
 */
using System.Collections.Generic;
using System.Text;
using Coding;
using Coding.UI;
using Games.Item;

using Shark;
/// <summary>
/// 战宠数据
/// </summary>
public class WarPetData
{
    /// <summary>
    /// Owned pets. The Get methods return the first entry whose Guid or TabId matches, while the
    /// Set methods update every matching entry.
    /// </summary>
    private List<SMDWarPetData> m_lstWarPet;
    /// <summary>
    /// Null until InitWarPetData or InitPetTacticalData assigns it. InInTactical and the red-dot
    /// checks test for null, but GetNotTacticalList, CanShowTacticalItemTabRedPoint,
    /// GetTacticalLevel and the Update/InitPetTactical setters dereference it directly.
    /// </summary>
    private SMDWarPetArrayData m_TacticalData;
    /// <summary>
    /// Starts at -1 in the constructor. IsSelect and IsHaveActiveSkill resolve it as a pet Guid
    /// through the owned list.
    /// </summary>
    private long m_SelectId;
    /// <summary>
    /// Loaded from the snapshot's CurrIntegral. CanWarPetUnitLevelUp compares it with the next
    /// level's PetExp.
    /// </summary>
    private long m_LevelUpdatGold;
    /// <summary>
    /// The snapshot's skill cooldown end time, stored whether or not it has already passed.
    /// </summary>
    private long m_MainSkillCdTime;

    /// <summary>
    /// These three are written only when the snapshot's cooldown end lies after the current server
    /// time; otherwise they keep their earlier values.
    /// </summary>
    private bool m_WarpetSkillCding;
    private int m_CdTimeDiff;
    private long m_CdTime;

    private int m_SelectLeftId;

    /// <summary>
    /// Set to true by AddWarPetLianData. ClearRongLianData empties the id list but leaves this
    /// flag, so whoever reads the flag resets it through this public field.
    /// </summary>
    public bool UpdateRongLianData = false;

    /// <summary>
    /// Closes a color span. GetGoodItem appends it after each name and each count.
    /// </summary>
    private const string ColorEnd = "[-]";
    private const string Green = "[5FFFB9FF]";

    /// <summary>
    /// -1 means no item is current. The property exposes it without validation.
    /// </summary>
    private int m_CurrentItemId = -1;

    public int CurrentItemId { get { return m_CurrentItemId; } set { m_CurrentItemId = value; } }

    public int SelectLeftId { get { return m_SelectLeftId; } set { m_SelectLeftId = value; } }

    public long CDTime { get { return m_CdTime; } set { m_CdTime = value; } }

    public int CDTimeDiff { get { return m_CdTimeDiff; } set { m_CdTimeDiff = value; } }

    public bool WarpetSkillCding { get { return m_WarpetSkillCding; } set { m_WarpetSkillCding = value; } }

    public long LevelUpdatGold { get { return m_LevelUpdatGold; } set { m_LevelUpdatGold = value; } }

    public long MainSkillCdTime { get { return m_MainSkillCdTime; } set { m_MainSkillCdTime = value; } }

    public List<SMDWarPetData> WarPetList { get { return m_lstWarPet; } set { m_lstWarPet = value; } }

    public long SelectId { get { return m_SelectId; } set { m_SelectId = value; } }

    /// <summary>
    /// Created on first use by GetDecomposeItemList and reused by every later call. Each call
    /// clears and refills this same instance, so a list returned earlier changes under its holder.
    /// </summary>
    private List<Games.Item.CItem> m_ShowItemList = null;
    /// <summary>
    /// 装备池内的所有战宠装备
    /// </summary>
    private List<SMDWarPetEquipData> m_bagEquipList;
    /// <summary>
    /// 装备强化的积分
    /// </summary>
    private int m_equipStrengthenScore;

    /// <summary>
    /// The setter swaps the whole list reference. CanTargetWarPetEquip reads the pool through this
    /// property.
    /// </summary>
    public List<SMDWarPetEquipData> BagEquipList
    {
        get { return m_bagEquipList; }
        set { m_bagEquipList = value; }
    }

    /// <summary>
    /// Copied from the snapshot's warPetArrayExp in InitWarPetData.
    /// </summary>
    private int m_CurTacticalExp;

    public int CurTacticalExp
    {
        get { return m_CurTacticalExp; }
        set { m_CurTacticalExp = value; }
    }
    public int EquipStrengthenScore { get { return m_equipStrengthenScore; } set { m_equipStrengthenScore = value; } }

    /// <summary>
    /// Ids collected by AddWarPetLianData. The list keeps growing until ClearRongLianData empties
    /// it.
    /// </summary>
    private List<int> m_lstRongLianItemID;

    /// <summary>
    /// Filled by InitActiveSkillList: skill table rows with Type 1 go to the active list and every
    /// other row goes to the passive list. The two CanShowLearn...RedPoint checks iterate them.
    /// </summary>
    private List<int> activeSkillIds = new List<int>();
    private List<int> passiveSkillIds = new List<int>();



    /// <summary>
    /// Leaves m_TacticalData and m_ShowItemList null; m_TacticalData is assigned later by
    /// InitWarPetData or InitPetTacticalData.
    /// </summary>
    public WarPetData()
    {
        m_lstWarPet = new List<SMDWarPetData>();
        m_SelectId = -1;
        m_LevelUpdatGold = 0;
        m_bagEquipList = new List<SMDWarPetEquipData>();
        m_lstRongLianItemID = new List<int>();
        m_equipStrengthenScore= 0;
    }

    /// <summary>
    /// Clears the existing pet and equipment lists and refills them, so references already obtained
    /// through WarPetList or BagEquipList see the new contents. It reads
    /// WarPetArrayData.warPetArrayExp without a null check, so the snapshot must carry array data.
    /// </summary>
    public void InitWarPetData(SMDWarPetBaseData warPetBaseData)
    {
        m_lstWarPet.Clear();
        m_lstWarPet.AddRange(warPetBaseData.WarPetData);
        m_bagEquipList.Clear();
        m_bagEquipList.AddRange(warPetBaseData.BagList);
        m_equipStrengthenScore = warPetBaseData.warPetEquipExp;
        LevelUpdatGold = warPetBaseData.CurrIntegral;
        MainSkillCdTime = warPetBaseData.SkillCdEndTime;
        m_TacticalData = warPetBaseData.WarPetArrayData;
        CurTacticalExp = warPetBaseData.WarPetArrayData.warPetArrayExp;
        // Example: server time 1000 and end time 1060 set the cooldown flag, CDTime to 1060 and
        // CDTimeDiff to 60. An end time at or before now leaves all three untouched.
        if (ServerTimeHelper.CurServerTime < warPetBaseData.SkillCdEndTime)
        {
            WarpetSkillCding = true;
            CDTime = warPetBaseData.SkillCdEndTime;
            CDTimeDiff = (int)(warPetBaseData.SkillCdEndTime - ServerTimeHelper.CurServerTime);
        }
        // Runs after the lists are loaded and appends the skill ids to activeSkillIds and
        // passiveSkillIds.
        InitActiveSkillList();
    }

    /// <summary>
    /// Updates every entry with this Guid and does nothing when none matches.
    /// </summary>
    public void SetWarPetLevel(long Guid, int nLevel)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == Guid)
            {
                m_lstWarPet[i].Level = nLevel;
            }
        }
    }

    /// <summary>
    /// Appends without checking for an existing Guid. If a Guid appears twice, the Get methods
    /// return the first entry with it.
    /// </summary>
    public void AddWarPetData(SMDWarPetData data)
    {
        m_lstWarPet.Add(data);
    }

    /// <summary>
    /// Swaps the stored reference in place, so the pet keeps its position in the list and therefore
    /// in any unsorted display order.
    /// </summary>
    public void SetWarPetData(long guid, SMDWarPetData data)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                m_lstWarPet[i] = data;
            }
        }
    }

    /// <summary>
    /// 如果数据为0的话为新手引导的特殊逻辑.默认是玩家没拥有战宠
    /// </summary>
    public bool IsFirstGetWarPet()
    {
        // An empty owned list is the only condition checked.
        return m_lstWarPet.Count == 0;
    }

    /// <summary>
    /// Removes entries with this Guid through List.Remove, which deletes the first element equal to
    /// the one passed.
    /// </summary>
    public void RemoveWarPetData(long Guid)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == Guid)
            {
                m_lstWarPet.Remove(m_lstWarPet[i]);
            }
        }
    }

    /// <summary>
    /// 返回一个战宠数据的跟 TAB 不一样的
    /// </summary>
    /// <returns></returns>
    public int GetWarPetTabIdByGuid(long Guid)
    {
        // Callers treat -1 as "not owned", for example CanWarPetUnitLevelUp feeds it straight into
        // a table lookup.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == Guid)
            {
                return m_lstWarPet[i].TabId;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns -1 when the Guid is not owned, which CanWarPetUnitLevelUp rejects through its nLevel
    /// &lt;= 0 test.
    /// </summary>
    public int GetWarPetLevelByGuid(long Guid)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == Guid)
            {
                return m_lstWarPet[i].Level;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns -1 when the Guid is not owned. CanWarPetUnitLevelUp applies the star gate only when
    /// this is above 0.
    /// </summary>
    public int GetWarPetStarCountByGuid(long Guid)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == Guid)
            {
                return m_lstWarPet[i].warPetStarLevel;
            }
        }

        return -1;
    }

    /// <summary>
    /// Uses the same -1 sentinel, returned as a float.
    /// </summary>
    public float GetWarPetStarExpByGuid(long Guid)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == Guid)
            {
                return m_lstWarPet[i].warPetStarExp;
            }
        }

        return -1;
    }

    /// <summary>
    /// 战宠单体能不能升级
    /// </summary>
    /// <param name="Guid"></param>
    /// <returns></returns>
    public bool CanWarPetUnitLevelUp(long Guid)
    {
        // Passes only when the pet's base row exists, its level is between 1 and MaxLevel - 1, the
        // current and next level-up rows exist, the next row's PetExp is affordable, and no star
        // cap holds the pet at its current level.
        var nId = GetWarPetTabIdByGuid(Guid);
        var rWarPetBaseTab = FB_WarPetBaseProvider.Instance.GetDataById(nId);
        if (rWarPetBaseTab == null) return false;

        int nLevel = GetWarPetLevelByGuid(Guid);
        if (nLevel <= 0 || nLevel >= rWarPetBaseTab.MaxLevel) return false;

        // Level-up rows are keyed tabId * 1000 + level. Example: tab 12 at level 5 needs row 12005
        // to exist, and row 12006 supplies the PetExp cost of the next level.
        var rWarPetLeveUpNeedTab = FB_WarPetLevelUpProvider.Instance.GetDataById(nId * 1000 + nLevel);
        if (rWarPetLeveUpNeedTab == null) return false;
        var rWarPetLeveUpTab = FB_WarPetLevelUpProvider.Instance.GetDataById(nId * 1000 + nLevel + 1);
        if (rWarPetLeveUpTab == null)
        {
            return false;
        }
        else if (GameManager.gameManager.PlayerDataPool.WarPetData.LevelUpdatGold < rWarPetLeveUpTab.PetExp)
        {
            return false;
        }

        int nWarPetStarLevel = this.GetWarPetStarCountByGuid(Guid);
        if (nWarPetStarLevel > 0)
        {
            // Row 1 of the random-star table holds the level caps. Star level n reads entry n - 1;
            // for example, with 2 stars, if entry 1 is 30, a pet at exactly level 30 cannot level
            // up until it gains a star.
            var rWarPetStarUPTab = FB_WarPetRandomStarProvider.Instance.GetDataById(1);
            var needLevel = rWarPetStarUPTab.GetStarLevelList(nWarPetStarLevel-1);
            if (GetWarPetLevelByGuid(Guid) == needLevel)
            {
                return false;
            }
        }


        return true;
    }


    /// <summary>
    /// 战宠能不能解锁
    /// </summary>
    /// <returns></returns>
    public bool CanUnLockWarPet()
    {
        // Returns true as soon as any base row with an unlock item has enough of that item in the
        // backpack. It does not check whether the pet is already owned.
        var lstWarPetUnLockTab = FB_WarPetBaseProvider.Instance.ListData;

        for (int i = 0; i < lstWarPetUnLockTab.Count; i++)
        {
            if (lstWarPetUnLockTab[i].ItemId == -1) continue;
            if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(lstWarPetUnLockTab[i].ItemId) >= lstWarPetUnLockTab[i].ItemNum)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否可以增加已激活的战宠数量
    /// </summary>
    /// <returns></returns>
    public bool CanAddCombatUpWarPet()
    {
        // For each base row whose unlock item count is met, it returns true when no owned pet has
        // that row's ID as TabId. Unlike CanUnLockWarPet, it does not skip rows whose ItemId is
        // -1.
        var lstWarPetUnLockTab = FB_WarPetBaseProvider.Instance.ListData;

        for (int i = 0; i < lstWarPetUnLockTab.Count; i++)
        {
            if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(lstWarPetUnLockTab[i].ItemId) >= lstWarPetUnLockTab[i].ItemNum)
            {
                // The inner scan only sets the flag and does not stop at the first match; the
                // result is the same either way.
                bool isFind = false;
                for (int j = 0; j < m_lstWarPet.Count; j++)
                {
                    if (m_lstWarPet[j].TabId == lstWarPetUnLockTab[i].ID)
                    {
                        isFind = true;
                    }
                }
                if (!isFind) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 宠物经验分解 页签有物品能够进行分解的话 显示小红点
    /// </summary>
    /// <returns></returns>
    public bool WarPetLevelUpTabsCanShowRedPoint_Decomposes()
    {
        // Builds the shared decompose list, records whether it is empty, then clears it. Any list
        // obtained earlier from GetDecomposeItemList is emptied as a side effect.
        var lst = GetDecomposeItemList();
        bool result = lst.Count != 0;
        RecycleDItemLst(lst);
        return result;
    }

    /// <summary>
    /// 战宠界面 战宠培养页签是否显示红点
    /// </summary>
    /// <returns></returns>
    public bool WarPetLevelUpTabsCanShowRedPoint()
    {
        // True as soon as any owned pet passes CanWarPetUnitLevelUp.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (CanWarPetUnitLevelUp(m_lstWarPet[i].Guid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    ///  战宠界面 技能页签  小红点
    /// </summary>
    /// <returns></returns>
    public bool WarPetSkillTabsCanShowRedPoint()
    {
        // WarPetSkillCanLevelUp rejects every Guid except the main player's ShowWarPetId, so in
        // effect only the pet on show is tested.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (WarPetSkillCanLevelUp(m_lstWarPet[i].Guid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false when there is no main player, when the Guid is not the pet on show, or when
    /// the pet is not owned.
    /// </summary>
    public bool WarPetSkillCanLevelUp(long Guid)
    {
        if (Singleton<ObjManager>.GetInstance().MainPlayer == null) return false;
        if (Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId != Guid) return false;

        var lstData = GetWarPetSkillData(Guid);
        if (lstData == null) return false;
        for (int i = 0; i < lstData.Count; i++)
        {
            var warPetBaseTab = FB_WarPetSkillProvider.Instance.GetDataById(lstData[i].SkillTabId);
            if (warPetBaseTab == null) continue;
            if (lstData[i].Level >= warPetBaseTab.MaxLevel) continue;
            // The next level's cost row is skillTabId * 1000 + level + 1. Example: skill 305 at
            // level 2 reads row 305003 and passes when the backpack holds CostItemNum of
            // CostItemId. Skills without a table row, or already at MaxLevel, are skipped.
            var needTab = FB_WarPetSkillLevelUpProvider.Instance.GetDataById(lstData[i].SkillTabId * 1000 + (lstData[i].Level + 1));
            if (needTab == null) continue;
            if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(needTab.CostItemId) >= needTab.CostItemNum)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 判断 玩家是否已装备 某个战宠
    /// </summary>
    /// <param name="id">战宠表 id</param>
    /// <returns></returns>
    public bool IsSelect(long id)
    {
        // The argument is a table id, not a Guid. SelectId is first mapped to its TabId, and the
        // result is true only when that base row exists and its ID equals id.
        var rWarPetAttrTab = FB_WarPetBaseProvider.Instance.GetDataById(this.GetWarPetTabIdByGuid(SelectId));
        if (rWarPetAttrTab == null) return false;
        if (rWarPetAttrTab.ID != id) return false;
        return true;
    }

    /// <summary>
    /// 返回技能等级
    /// </summary>
    /// <param name="nSkillExId">技能扩展表Id</param>
    public int GetSkillLevel(int nSkillExId)
    {
        // Scans the owned skill info array for the first matching SkillId and returns 0 when the
        // skill is not found.
        var rSkillData = GameManager.gameManager.PlayerDataPool.OwnSkillInfo;
        int nSkillLevel = 0;
        for (int i = 0; i < rSkillData.Length; i++)
        {
            if (rSkillData[i].SkillId == nSkillExId)
            {
                nSkillLevel = rSkillData[i].SkillLevel;
                break;
            }
        }
        return nSkillLevel;
    }


    /// <summary>
    /// 通过TABID得到战宠单体数据
    /// </summary>
    /// <param name="nId"></param>
    /// <returns></returns>
    public SMDWarPetData GetWarPetUnitByTabId(int nId)
    {
        // Returns the first owned pet built from this table row, or null when none is owned.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].TabId == nId)
            {
                return m_lstWarPet[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 通过GUID得到战宠单体数据
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public SMDWarPetData GetWarPetUnitByGuid(long guid)
    {
        // Returns the first owned pet with this Guid, or null.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                return m_lstWarPet[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 战宠能不能解锁
    /// </summary>
    /// <returns></returns>
    public bool WarPetCanUnLock(int nId)
    {
        // True only when the base row exists, names an unlock item (ItemId not -1), and the
        // backpack holds at least ItemNum of it.
        var rWarPetUnLockTab = FB_WarPetBaseProvider.Instance.GetDataById(nId);
        if (rWarPetUnLockTab != null)
        {
            if (rWarPetUnLockTab.ItemId != -1)
            {
                if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(rWarPetUnLockTab.ItemId) >= rWarPetUnLockTab.ItemNum)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Skill entries are matched by Component (the slot): an entry in the same slot is replaced,
    /// otherwise data is appended. The isFind flag is declared once, outside the pet loop.
    /// </summary>
    public void SetWarPetSkillData(long guid, SMDWarPetSkillData data)
    {
        bool isFind = false;
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                for (int j = 0; j < m_lstWarPet[i].WarPetSkillData.Count; j++)
                {
                    if (m_lstWarPet[i].WarPetSkillData[j].Component == data.Component)
                    {
                        isFind = true;
                        m_lstWarPet[i].WarPetSkillData[j] = data;
                    }
                }
                if (!isFind)
                {
                    m_lstWarPet[i].WarPetSkillData.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Stores the given list reference itself, so later changes made through the caller's list show
    /// up in the pet's skills.
    /// </summary>
    public void SetWarPetSkillDataList(long guid, List<SMDWarPetSkillData> datas)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                m_lstWarPet[i].WarPetSkillData = datas;
            }
        }
    }

    /// <summary>
    /// Removes entries whose SkillTabId matches through List.Remove, which deletes the first equal
    /// element.
    /// </summary>
    public void RemoveWarPetSkillData(long guid, int skillId)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                for (int j = 0; j < m_lstWarPet[i].WarPetSkillData.Count; j++)
                {
                    if (m_lstWarPet[i].WarPetSkillData[j].SkillTabId == skillId)
                    {
                        m_lstWarPet[i].WarPetSkillData.Remove(m_lstWarPet[i].WarPetSkillData[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the pet's existing skill list in place, so references obtained from
    /// GetWarPetSkillData become empty too.
    /// </summary>
    public void RemoveWarPetAllSkillData(long guid)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                m_lstWarPet[i].WarPetSkillData.Clear();
            }
        }
    }


    /// <summary>
    /// Returns the live list, not a copy, or null when the Guid is not owned.
    /// </summary>
    public List<SMDWarPetSkillData> GetWarPetSkillData(long guid)
    {
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                return m_lstWarPet[i].WarPetSkillData;
            }
        }
        return null;
    }

    /// <summary>
    /// Component 0 is the slot this check treats as the active skill. The result of
    /// GetWarPetSkillData is not null-checked, so SelectId must name an owned pet.
    /// </summary>
    public bool IsHaveActiveSkill()
    {
        var mSkillData = GetWarPetSkillData(SelectId);
        for (int i = 0; i < mSkillData.Count; i++)
        {
            if (mSkillData[i].Component == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The pet loop has no break, so the last pet with this Guid supplies the skills. Returns -1
    /// when the pet or the skill is missing; the learn red-dot checks read -1 as "not learned yet".
    /// </summary>
    public int GetWarPetSkillLevelBySkillId(long guid, int skillId)
    {
        List<SMDWarPetSkillData> mSkillData = null;
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                mSkillData = m_lstWarPet[i].WarPetSkillData;
            }
        }
        if (mSkillData != null)
        {
            for (int i = 0; i < mSkillData.Count; i++)
            {
                if (mSkillData[i].SkillTabId == skillId)
                {
                    return mSkillData[i].Level;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Looks the slot up by Component. For the main player's pet on show it adds TalentAddLevel, so
    /// a level 3 skill with 1 talent level reads as 4, while the same skill on any other pet reads
    /// as 3. Reaching a matching slot requires a non-null MainPlayer.
    /// </summary>
    public int GetWarPetSkillLevelByIndex(long guid, int index)
    {
        List<SMDWarPetSkillData> mSkillData = null;
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                mSkillData = m_lstWarPet[i].WarPetSkillData;
            }
        }
        if (mSkillData != null)
        {
            for (int i = 0; i < mSkillData.Count; i++)
            {
                if (mSkillData[i].Component == index)
                {
                    if (Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId == guid)
                    {
                        return mSkillData[i].Level + mSkillData[i].TalentAddLevel;
                    }
                    else
                    {
                        return mSkillData[i].Level;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Maps a slot Component to its SkillTabId, or -1 when the pet or the slot is missing.
    /// </summary>
    public int GetWarPetSkillTabIdByIndex(long guid, int index)
    {
        List<SMDWarPetSkillData> mSkillData = null;
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                mSkillData = m_lstWarPet[i].WarPetSkillData;
            }
        }
        if (mSkillData != null)
        {
            for (int i = 0; i < mSkillData.Count; i++)
            {
                if (mSkillData[i].Component == index)
                {
                    return mSkillData[i].SkillTabId;
                }
            }
        }


        return -1;
    }

    public bool HaveSkillBook(int skillId)
    {
        // Row skillId * 1000 + 1 is the cost of learning level 1. Owning one cost item is enough
        // here; CostItemNum is not consulted.
        var tab = FB_WarPetSkillLevelUpProvider.Instance.GetDataById(skillId * 1000 + 1);
        if (tab != null)
        {
            if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(tab.CostItemId) >= 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取战宠天赋数据列表
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public List<SMDWarPetTalentData> GetTianFuList(long guid)
    {
        // Returns the live talent list, not a copy, or null when the Guid is not owned.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                return m_lstWarPet[i].WarPetTalentData;
            }
        }

        return null;
    }

    /// <summary>
    /// 设置战宠天赋数据列表
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="data"></param>
    public void SetTianFuDatas(long guid, List<SMDWarPetTalentData> data)
    {
        // Stores the passed list reference on every pet with this Guid.
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (m_lstWarPet[i].Guid == guid)
            {
                m_lstWarPet[i].WarPetTalentData = data;
            }
        }
    }

    /// <summary>
    /// 获取天赋传承 战宠下拉选择列表
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="curSelectId"></param>
    /// <returns></returns>
    public List<SMDWarPetData> GetChuanChengWarPetSeletList(long guid, long curSelectId = 0)
    {
        // Builds a new list on each call, excluding the source pet, the current choice and the pet
        // on show. The default curSelectId of 0 excludes only a pet whose Guid is 0, and
        // MainPlayer must be non-null.
        List<SMDWarPetData> selectList = new List<SMDWarPetData>();
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {//过滤:传承的目标战宠 和 被传承的战宠 以及 当前携带的战宠
            if (m_lstWarPet[i].Guid != curSelectId && m_lstWarPet[i].Guid != guid && m_lstWarPet[i].Guid != Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId)
            {
                selectList.Add(m_lstWarPet[i]);
            }
        }
        return selectList;
    }

    /// <summary>
    /// A pet whose TabId is not in the owned list sorts after owned ones. Owned pets then sort by
    /// base Quality descending, Level descending and TabId descending. Example: qualities 5 and 3
    /// give 3 - 5 = -2, so x comes first. Base rows must exist because Quality is read without a
    /// check.
    /// </summary>
    public int CompareUnlockUnit3(SMDWarPetData x, SMDWarPetData y)
    {
        var xData = GetWarPetUnitByTabId(x.TabId);
        if (xData == null) return 1;
        var yData = GetWarPetUnitByTabId(y.TabId);
        if (yData == null) return -1;

        var xBaseTab = FB_WarPetBaseProvider.Instance.GetDataById(x.TabId);
        var yBaseTab = FB_WarPetBaseProvider.Instance.GetDataById(y.TabId);
        if (xBaseTab.Quality != yBaseTab.Quality)
        {
            return yBaseTab.Quality - xBaseTab.Quality;
        }

        if (xData.Level != yData.Level)
        {
            return yData.Level - xData.Level;
        }

        return y.TabId - x.TabId;
    }

    /// <summary>
    /// Orders table rows by Quality from high to low.
    /// </summary>
    public int CompareUnlockUnit2(FB_WarPetBase x, FB_WarPetBase y)
    {
        return y.Quality - x.Quality;
    }

    /// <summary>
    /// 回收
    /// </summary>
    public void RecycleDItemLst(List<Games.Item.CItem> vLst)
    {
        // Only clears the list; nothing is returned to a pool. Passing the shared decompose list
        // empties it for every holder.
        vLst.Clear();
    }

    /// <summary>
    /// 获得所有的战宠材料
    /// </summary>
    /// <returns></returns>
    public List<CItem> GetDecomposeItemList()
    {
        // Keeps only backpack items that have a decompose table row and returns the shared
        // m_ShowItemList, not a new list.
        if (m_ShowItemList == null)
        {
            m_ShowItemList = new List<CItem>();
        }
        m_ShowItemList.Clear();
        var backpack = GameManager.gameManager.PlayerDataPool.BackPack.GetList();
        if (backpack != null)
        {
            for (int i = 0; i < backpack.Count; i++)
            {
                var attrTab = FB_WarPetItemDecomposeProvider.Instance.GetDataById(backpack[i].ItemId);
                if (attrTab != null)
                {
                    m_ShowItemList.Add(backpack[i]);
                }
            }
        }
        return m_ShowItemList;
    }

    /// <summary>
    /// 判断是否有战宠经验丹
    /// </summary>
    /// <returns></returns>
    public bool HasWarPetJingYanDan()
    {
        // Type 4 is the decompose type this check looks for. After the scan the shared list is
        // cleared through RecycleDItemLst.
        var lst = GetDecomposeItemList();
        bool result = false;
        for (int i = 0; i < lst.Count; i++)
        {
            var FB = FB_WarPetItemDecomposeProvider.Instance.GetDataById(lst[i].ItemId);
            if (FB != null)
            {
                if (FB.Type == 4)
                {
                    result = true;
                    break;
                }
            }
        }
        RecycleDItemLst(lst);
        return result;
    }


    /// <summary>
    /// 战宠分解排序
    /// </summary>
    /// <param name="vList"></param>
    public void SortFenJieItem(List<CItem> vList)
    {
        // Sorts the caller's list in place using the private comparison below.
        vList.Sort((x, y) => SortFenJieItem(x, y));
    }

    /// <summary>
    /// Sorts by decompose Type descending, then by common item Quality descending. Both items must
    /// have decompose rows, as the items returned by GetDecomposeItemList do.
    /// </summary>
    private int SortFenJieItem(Games.Item.CItem x, Games.Item.CItem y)
    {
        var itematr1 = FB_WarPetItemDecomposeProvider.Instance.GetDataById(x.ItemId);
        var itematr2 = FB_WarPetItemDecomposeProvider.Instance.GetDataById(y.ItemId);
        if (itematr1.Type != itematr2.Type)
        {
            return itematr2.Type - itematr1.Type;
        }

        return y.GetCommonItemTab.Quality - x.GetCommonItemTab.Quality;
    }

    /// <summary>
    /// 是否有品质 >= 4的物品
    /// </summary>
    /// <returns></returns>
    public bool HaveGoodQuality(List<UIItemCtrl> vList)
    {
        // Stops at the first item with quality 4 or higher and returns false for an empty list.
        for (int i = 0; i < vList.Count; i++)
        {
            if (vList[i].Item.GetQuality() >= 4)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Builds rich-text link markup for every item of quality 4 or higher: a url tag holding the
    /// item id, the name wrapped in its quality color, then a green "*count". From the eleventh
    /// collected item on, the dictionary text is appended once instead and the loop stops. Example:
    /// 12 qualifying items produce 10 entries plus that text. The index also counts items skipped
    /// for lacking a table row. The pooled builder is returned after ToString, and the result is
    /// empty when nothing qualifies.
    /// </summary>
    public string GetGoodItem(List<UIItemCtrl> vList)
    {
        List<int> itemIdlst = new List<int>();
        List<int> itemCount = new List<int>();
        for (int i = 0; i < vList.Count; i++)
        {
            if (vList[i].Item.GetQuality() >= 4)
            {
                itemIdlst.Add(vList[i].Item.ItemId);
                itemCount.Add(vList[i].Item.ItemCount);
            }
        }
        string colorStr = "";
        StringBuilder stb = MyStrBuilder.Get();
        for (int i = 0; i < itemIdlst.Count; i++)
        {
            FB_CommonItem itemTab = FB_CommonItemProvider.Instance.GetDataById(itemIdlst[i]);
            if (itemTab == null)
                continue;
            colorStr = Utils.GetFellowNameColor(itemTab.Quality);
            if (i < 10)
            {
                stb.Append("[url=1_");
                stb.Append(itemIdlst[i]);
                stb.Append("]");
                stb.Append(colorStr);
                stb.Append("[");
                stb.Append(itemTab.Name);
                stb.Append("]");
                stb.Append(ColorEnd);
                stb.Append("[/url]");
                stb.Append(Green);
                stb.Append("*");
                stb.Append(itemCount[i]);
                stb.Append(ColorEnd);
            }
            else
            {
                stb.Append(FB_StrDictionaryProvider.Instance.GetDataById(60000001).StrDictionary);
                break;
            }
        }

        string returnStr = stb.ToString();
        MyStrBuilder.Recycle(stb);
        return returnStr;
    }

    /// <summary>
    /// Appends to the two id lists without clearing them first. InitWarPetData calls it on every
    /// load.
    /// </summary>
    private void InitActiveSkillList()
    {
        var skllList = FB_WarPetSkillProvider.Instance.ListData;
        for (int i = 0; i < skllList.Count; i++)
        {
            if (skllList[i].Type == 1)
            {
                activeSkillIds.Add(skllList[i].ID);
            }
            else
            {
                passiveSkillIds.Add(skllList[i].ID);
            }
        }
    }

    /// <summary>
    /// 主动技能学习页签是否显示红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowLearnActiveSkiiRedPoint()
    {
        // True when some active skill's level-1 row exists, its cost is affordable, and the pet on
        // show has not learned it (GetWarPetSkillLevelBySkillId returns -1). Reaching that last
        // test requires a non-null MainPlayer.
        if (activeSkillIds == null) return false;
        for (int i = 0; i < activeSkillIds.Count; i++)
        {
            var FBTab = FB_WarPetSkillLevelUpProvider.Instance.GetDataById(activeSkillIds[i] * 1000 + 1);
            if (FBTab != null)
            {
                if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(FBTab.CostItemId) >= FBTab.CostItemNum)
                {
                    if (GetWarPetSkillLevelBySkillId(Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId, activeSkillIds[i]) == -1)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }



    /// <summary>
    /// 被动技能学习页签是否显示红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowLearnPassiveSkiiRedPoint()
    {
        // Same test as the active version, applied to passiveSkillIds.
        if (passiveSkillIds == null) return false;
        for (int i = 0; i < passiveSkillIds.Count; i++)
        {
            var FBTab = FB_WarPetSkillLevelUpProvider.Instance.GetDataById(passiveSkillIds[i] * 1000 + 1);
            if (FBTab != null)
            {
                if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(FBTab.CostItemId) >= FBTab.CostItemNum)
                {
                    if (GetWarPetSkillLevelBySkillId(Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId, passiveSkillIds[i]) == -1)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The cost row is skillTabId * 1000 + 1 + the current level, and the level read for the pet on
    /// show already includes TalentAddLevel. Example: skill 305 at level 4 reads row 305005. The
    /// slot's skill row must exist, because MaxLevel is read without a null check.
    /// </summary>
    public bool CanShowLevelUpSkillRedPoint(int index)
    {
        int curSKillLevel = GetWarPetSkillLevelByIndex(Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId, index);
        int skillTabId = GetWarPetSkillTabIdByIndex(Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId, index);
        var skillTab = FB_WarPetSkillProvider.Instance.GetDataById(skillTabId);

        if (curSKillLevel >= skillTab.MaxLevel) return false;
        var CostItemTab = FB_WarPetSkillLevelUpProvider.Instance.GetDataById(skillTabId * 1000 + 1 + curSKillLevel);
        if (CostItemTab == null) return false;
        if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(CostItemTab.CostItemId) >= CostItemTab.CostItemNum) return true;
        return false;
    }

    /// <summary>
    /// 判断 当前界面是否需要显示红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowRedPointOfShowWarPetLearnSkill()
    {
        // Checks six slots. A slot index below the pet's skill count is resolved by Component: an
        // empty slot uses the active learn check for slot 0 and the passive one for the others,
        // and a filled slot uses the level-up check. An index at or beyond the skill count is
        // gated by that index's LimitLevel in the skill limit table. Example: with 3 skills, slots
        // 3 to 5 are tested against limit rows 3 to 5.
        if (Singleton<ObjManager>.GetInstance().MainPlayer == null) return false;
        long shoWarPetId = Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId;
        if (shoWarPetId <= 0) return false;
        var resultData = GetWarPetSkillData(shoWarPetId);
        var lstData = FB_WarPetSkillLimitProvider.Instance.ListData;

        for (int i = 0; i < 6; i++)
        {
            if (i < resultData.Count)
            {
                if (this.GetWarPetSkillLevelByIndex(shoWarPetId, i) == -1)
                {
                    if (i == 0)
                    {
                        if (CanShowLearnActiveSkiiRedPoint())
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CanShowLearnPassiveSkiiRedPoint())
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (CanShowLevelUpSkillRedPoint(i))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (this.GetWarPetLevelByGuid(shoWarPetId) >= lstData[i].LimitLevel)
                {
                    if (CanShowLearnPassiveSkiiRedPoint())
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    #region 战法阵 Data

    /// <summary>
    /// Replaces the tactical reference wholesale, for example when the array changes outside a full
    /// snapshot.
    /// </summary>
    public void InitPetTacticalData(SMDWarPetArrayData warPetBaseData)
    {
        m_TacticalData = warPetBaseData;
    }

    /// <summary>
    /// Stores the given list reference as the slot list; m_TacticalData must already be set.
    /// </summary>
    public void UpdatePetTacticalData(List<long> data)
    {
        m_TacticalData.warPetArrayList = data;
    }
    /// <summary>
    /// Sets only the level and needs m_TacticalData to be non-null.
    /// </summary>
    public void InitPetTacticalLevel(int level)
    {
        m_TacticalData.warPetArrayLevel = level;
    }

    /// <summary>
    /// Returns the live slot list. In this class, entries above 0 are treated as pet Guids, 0 as an
    /// open slot, and -1 as a locked slot.
    /// </summary>
    public List<long> GetWarPetTacticalStateData()
    {
        if (m_TacticalData != null)
        {
            return m_TacticalData.warPetArrayList;
        }

        return null;
    }


    /// <summary>
    /// 判断guid 的战宠 是否已经在战法阵里面了
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public bool InInTactical(long guid)
    {
        // Only positive entries are compared, so open (0) and locked (-1) slots never match a
        // Guid.
        if (m_TacticalData == null) return false;
        for (int i = 0; i < m_TacticalData.warPetArrayList.Count; i++)
        {
            if (m_TacticalData.warPetArrayList[i] > 0)
            {
                if (guid == m_TacticalData.warPetArrayList[i]) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only clears the list and does not return it to MyListPool. The instance stays in notInts for
    /// reuse.
    /// </summary>
    public void RecycleTacticallLst(List<long> notInts)
    {
        notInts.Clear();
    }

    /// <summary>
    /// Both lists are taken from MyListPool once and kept in these fields for reuse; alreadyList is
    /// cleared again before GetNotTacticalList returns.
    /// </summary>
    private List<long> notInts = null;
    private List<long> alreadyList = null;
    public List<long> GetNotTacticalList()
    {
        // Returns owned pets that are neither on show nor in the array. Example: slots [101, 0,
        // -1], pets 101, 102 and 103, with 103 on show, give [102]. The same notInts instance is
        // refilled on every call, and RecycleTacticallLst empties it for every holder.
        if (notInts == null) notInts = MyListPool<long>.Get();
        if (alreadyList == null) alreadyList = MyListPool<long>.Get();
        notInts.Clear();
        alreadyList.Clear();
        for (int i = 0; i < m_TacticalData.warPetArrayList.Count; i++)
        {
            if (m_TacticalData.warPetArrayList[i] > 0)
            {
                alreadyList.Add(m_TacticalData.warPetArrayList[i]);
            }
        }
        for (int i = 0; i < m_lstWarPet.Count; i++)
        {
            if (Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId == m_lstWarPet[i].Guid)
            {
                continue;
            }
            else if (!alreadyList.Contains(m_lstWarPet[i].Guid))
            {
                notInts.Add(m_lstWarPet[i].Guid);
            }
        }
        alreadyList.Clear();
        return notInts;
    }

    /// <summary>
    /// 是否显示战法阵物品解锁红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowTacticalItemUnLockRedPoint()
    {
        // Slot index 1 at -1 counts as locked; the red dot needs at least two of item 109200006.
        // The slot list must have at least two entries.
        if (m_TacticalData != null)
        {
            if (m_TacticalData.warPetArrayList[1] == -1)
            {
                if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(109200006) >= 2)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 是否显示战宠战法阵界面 是否有未上阵的宠物和可上阵的位置  页签的红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowTacticalItemTabRedPoint()
    {
        // For each open (0) slot it asks whether any pet is waiting to be placed. m_TacticalData
        // must be set, since it is not null-checked here.
        for (int i = 0; i < m_TacticalData.warPetArrayList.Count; i++)
        {
            if (m_TacticalData.warPetArrayList[i] == 0)
            {
                if (CanShowTacticalItemRedPoint())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否显示战宠战法阵界面 是否有未上阵的宠物
    /// </summary>
    /// <returns></returns>
    public bool CanShowTacticalItemRedPoint()
    {
        // GetNotTacticalList already leaves out the pet on show, so any entry makes this true. The
        // shared list is cleared before returning.
        bool result = false;
        var lst = GetNotTacticalList();
        for (int i = 0; i < lst.Count; i++)
        {
            if (lst[i] == Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId)
            {
                continue;
            }
            else
            {
                result = true;
                break;
            }

        }
        RecycleTacticallLst(lst);
        return result;
    }

    /// <summary>
    /// 是否显示战宠战法页签红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowTacticalTabRedPoint()
    {
        // Requires a main player with a pet on show (Guid above 0), loaded array data, an open (0)
        // slot, and at least one unplaced pet. On the true path the shared list is cleared before
        // returning.
        if (Singleton<ObjManager>.GetInstance().MainPlayer != null)
        {
            if (Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId > 0)
            {
                if (m_TacticalData != null)
                {
                    for (int i = 0; i < m_TacticalData.warPetArrayList.Count; i++)
                    {
                        if (m_TacticalData.warPetArrayList[i] == 0)
                        {
                            var notTacticalList = GetNotTacticalList();
                            if (notTacticalList.Count > 0)
                            {
                                RecycleTacticallLst(notTacticalList);
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Reads the level directly; m_TacticalData must already be set.
    /// </summary>
    public int GetTacticalLevel()
    {
        return m_TacticalData.warPetArrayLevel;
    }

    /// <summary>
    /// 判断当前是否需要显示升级的红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowTacticalLevelUpRedPoint()
    {
        // The level-up row is looked up by the current level itself and must have a nonzero
        // PetExp; the level must be below the table's row count. Example: level 3 with 10 rows
        // reads row 3. Five of item 109200004 are then required.
        if (m_TacticalData != null)
        {
            if (m_TacticalData.warPetArrayLevel < FB_WarPetArrayTechniqueLevelUpProvider.Instance.ListData.Count)
            {
                if (FB_WarPetArrayTechniqueLevelUpProvider.Instance.GetDataById(m_TacticalData.warPetArrayLevel).PetExp != 0)
                {
                    if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(109200004) >= 5)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 判断当前是否需要显示进阶的红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowTacticalJinJieRedPoint()
    {
        // Uses the same level bound and row as the level-up check, but tests that row's unlock
        // item: not -1, and at least UnLockItemNum in the backpack.
        if (m_TacticalData != null)
        {
            if (m_TacticalData.warPetArrayLevel < FB_WarPetArrayTechniqueLevelUpProvider.Instance.ListData.Count)
            {
                var rTab = FB_WarPetArrayTechniqueLevelUpProvider.Instance.GetDataById(m_TacticalData.warPetArrayLevel);
                if (rTab != null)
                {
                    if (rTab.UnLockItem != -1)
                    {
                        if (GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(rTab.UnLockItem) >= rTab.UnLockItemNum)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    #region 战宠装备


    /// <summary>
    /// 决定战宠装备页签红点是否存在.
    /// </summary>
    /// <returns></returns>
    public bool CanShowWarPetEquipBagRedPoint(bool NeedSort = true)
    {
        // maxOpenCount starts at 1 and adds one for every array slot that is not -1. Example:
        // slots [101, 0, -1] give 3, so only the first three pets in SortingWarPetItem order are
        // tested. The pooled sorted list is returned to the pool afterwards.
        int maxOpenCount = 1;
        var targetLst = GetWarPetTacticalStateData();
        bool result = false;
        if (targetLst != null && Singleton<ObjManager>.GetInstance().MainPlayer != null)
        {

            for (int i = 0; i < targetLst.Count; i++)
            {
                if (targetLst[i] >= 0)
                {
                    maxOpenCount += 1;
                }
            }
            var dataList = SortingWarPetItem(NeedSort);

            for (int i = 0; i < dataList.Count; i++)
            {
                if (i < maxOpenCount)
                {
                    if (CanTargetWarPetEquip(dataList[i].Guid))
                    {
                        result = true; break;
                    }
                }
            }
            RecycleSMDWarPetData(dataList);
        }
        return result;
    }

    /// <summary>
    /// 判断某只战宠是否有装备可以装备
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public bool CanTargetWarPetEquip(long guid)
    {
        // Two tests. First, if the pet has fewer than 5 items equipped, any empty component from 1
        // to 5 that a pool item can fill makes this true. Second, each pool item is compared with
        // the equipped item in the same table Component, and true results when the pool item's
        // GetEquipCombat is higher and the equipped entry's Guid differs from the pet's Guid.
        var targetWarPetData = GetWarPetUnitByGuid(guid);
        if (targetWarPetData != null)
        {
            if (targetWarPetData.EquipedList.Count < 5)
            {
                for (int component = 1; component <= 5; component++)
                {
                    if (!CurWatPetEquipedIsContainTargetComponent(targetWarPetData, component))
                    {
                        for (int i = 0; i < BagEquipList.Count; i++)
                        {
                            if (BagEquipList[i].Component == component)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < BagEquipList.Count; i++)
            {
                SMDWarPetEquipData compareWith = null;
                FB_WarPetEquip equipTab = null;
                for (int j = 0; j < targetWarPetData.EquipedList.Count; j++)
                {
                    equipTab = FB_WarPetEquipProvider.Instance.GetDataById(targetWarPetData.EquipedList[j].TabId);
                    if (equipTab == null) continue;
                    if (equipTab.Component == BagEquipList[i].Component)
                    {
                        compareWith = targetWarPetData.EquipedList[j];
                        break;
                    }
                }
                if (compareWith != null)
                {
                    if (compareWith.Guid != targetWarPetData.Guid)
                    {
                        if (GetEquipCombat(compareWith) < GetEquipCombat(BagEquipList[i]))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Hands the list back to MyListPool. Lists from SortingWarPetItem are expected here.
    /// </summary>
    public void RecycleSMDWarPetData(List<SMDWarPetData> vLst)
    {
        MyListPool<SMDWarPetData>.Recycle(vLst);
    }

    /// <summary>
    /// 战宠排序. 将出战和已上阵的战宠放至最前面
    /// </summary>
    private List<SMDWarPetData> SortingWarPetItem(bool NeedSort = true)
    {
        // Splits the pets into the one on show, those in the tactical array, and the rest; the
        // last two groups are optionally sorted with CompareUnlockUnit. The result order is the
        // pet on show, then array pets, then the others. Example: on-show C, array A, remaining B
        // gives [C, A, B]. The returned list comes from MyListPool and needs RecycleSMDWarPetData,
        // and MainPlayer must be non-null.
        List<SMDWarPetData> results = MyListPool<SMDWarPetData>.Get();
        SMDWarPetData curSelect = null;
        List<SMDWarPetData> inInTacticallst = MyListPool<SMDWarPetData>.Get();
        for (int i = 0; i < WarPetList.Count; i++)
        {
            if (WarPetList[i].Guid == Singleton<ObjManager>.GetInstance().MainPlayer.ShowWarPetId)
            {
                curSelect = WarPetList[i];
            }
            else
            {
                if (InInTactical(WarPetList[i].Guid))
                {
                    inInTacticallst.Add(WarPetList[i]);
                }
                else
                {
                    results.Add(WarPetList[i]);
                }
            }
        }
        if (NeedSort)
        {
            inInTacticallst.Sort((x, y) => CompareUnlockUnit(x, y));
            results.Sort((x, y) => CompareUnlockUnit(x, y));
        }

        if (curSelect != null)
        {
            results.Insert(0, curSelect);
            if (inInTacticallst.Count > 0)
            {
                for (int i = 0; i < inInTacticallst.Count; i++)
                {
                    results.Insert(i + 1, inInTacticallst[i]);
                }
            }
        }
        else
        {
            if (inInTacticallst.Count > 0)
            {
                for (int i = 0; i < inInTacticallst.Count; i++)
                {
                    results.Insert(i, inInTacticallst[i]);
                }
            }
        }
        MyListPool<SMDWarPetData>.Recycle(inInTacticallst);
        return results;
    }



    /// <summary>
    /// Levels are re-read through Guid lookups, and base rows must exist. Example: levels 40 and 35
    /// give 35 - 40 = -5, so x sorts first.
    /// </summary>
    public int CompareUnlockUnit(SMDWarPetData x, SMDWarPetData y)
    {
        //等级由高到低排序.等级相同按品质由高到低, 再按ID由大到小排序
        var xBase = FB_WarPetBaseProvider.Instance.GetDataById(x.TabId);

        var yBase = FB_WarPetBaseProvider.Instance.GetDataById(y.TabId);
        int xlevel = GetWarPetLevelByGuid(x.Guid);
        int ylevel = GetWarPetLevelByGuid(y.Guid);
        if (xlevel != ylevel)
        {
            return ylevel - xlevel;
        }
        if (xBase.Quality != yBase.Quality)
        {
            return yBase.Quality - xBase.Quality;
        }

        return yBase.ID - xBase.ID;
    }

    /// <summary>
    /// 判断目标战宠 已装备的装备  是否包含了 目标位置的装备
    /// </summary>
    /// <param name="data">目标战宠</param>
    /// <param name="targetComponent">目标位置</param>
    /// <returns></returns>
    private bool CurWatPetEquipedIsContainTargetComponent(SMDWarPetData data, int targetComponent)
    {
        // Compares the equipped entries' own Component field, not the equipment table's Component.
        for (int i = 0; i < data.EquipedList.Count; i++)
        {
            if (data.EquipedList[i].Component == targetComponent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 所有战宠装备页签里的装备 是否存在装备升级
    /// </summary>
    /// <returns></returns>
    public bool CanShowWarPetEquipStrengthenRedPoint()
    {
        // The strengthen row is Component * 1000 + StrengthenLevel + 1. Example: component 3 at
        // level 7 reads row 3008; it passes when m_equipStrengthenScore covers CostExp. A missing
        // row, as at the top level, skips the item.
        for (int i = 0; i < WarPetList.Count; i++)
        {
            for (int j = 0; j < WarPetList[i].EquipedList.Count; j++)
            {
                var FB = FB_WarPetEquipLevelUpProvider.Instance.GetDataById(WarPetList[i].EquipedList[j].Component * 1000 + WarPetList[i].EquipedList[j].StrengthenLevel + 1);
                if (FB != null)
                {
                    if (m_equipStrengthenScore >= FB.CostExp)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 所有战宠装备页签里的装备 是否存在装备升星
    /// </summary>
    /// <returns></returns>
    public bool CanShowWarPetEquipStarUpgradeRedPoint()
    {
        // The star row is Component * 1000 + StarLevel + 1. The first cost item is always checked;
        // a negative second cost id means a single cost, otherwise both counts must be met. The
        // star level must also stay below the equipment table's MaxStar, whose row is read without
        // a null check.
        for (int i = 0; i < WarPetList.Count; i++)
        {
            for (int j = 0; j < WarPetList[i].EquipedList.Count; j++)
            {
                var FB = FB_WarPetEquipStarLevelUpProvider.Instance.GetDataById(WarPetList[i].EquipedList[j].Component * 1000 + WarPetList[i].EquipedList[j].StarLevel + 1);
                if (FB != null)
                {
                    var attrTab = FB_WarPetEquipProvider.Instance.GetDataById(WarPetList[i].EquipedList[j].TabId);
                    var firstCostCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(FB.GetCostItemIdList(0));
                    if (FB.GetCostItemIdList(1) < 0)
                    {
                        if (firstCostCount >= FB.GetCostItemNumList(0) && WarPetList[i].EquipedList[j].StarLevel < attrTab.MaxStar)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        var secondCostCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(FB.GetCostItemIdList(1));
                        if (firstCostCount >= FB.GetCostItemNumList(0) && secondCostCount >= FB.GetCostItemNumList(1) && WarPetList[i].EquipedList[j].StarLevel < attrTab.MaxStar)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 添加一个 新的战宠装备进入缓存池
    /// </summary>
    /// <param name="data"></param>
    public void AddWarPetEquipData(SMDWarPetEquipData data)
    {
        // Appends to the pool without checking for duplicates, so CanTargetWarPetEquip sees the
        // new item on its next call.
        m_bagEquipList.Add(data);
    }



    #region 计算装备战力
    /// <summary>
    /// 通过装备 获取单个装备的强化星级战力
    /// </summary>
    public int GetEquipCombat(SMDWarPetEquipData vItem)
    {
        // Sums attribute value times the power Ratio for the base row, the strengthen row at the
        // current level, and the star row at the current star. Negative attribute ids are skipped.
        // Example: base 100 at ratio 0.5 plus strengthen 20 at ratio 0.5 gives 60. Convert.ToInt32
        // rounds to the nearest integer, with ties going to the even one; a null item or a missing
        // base row gives 0.
        if (vItem == null) return 0;
        var rTab = FB_WarPetEquipProvider.Instance.GetDataById(vItem.TabId);
        if (rTab == null) return 0;
        float fValue = 0;

        for (int i = 0; i < rTab.AttrIdListLength; i++)
        {
            var nAttrId = rTab.GetAttrIdList(i);
            if (nAttrId < 0) continue;
            fValue += rTab.GetAttrValueList(i) * FB_AttrPowerBaseProvider.Instance.GetDataById(nAttrId).Ratio;
        }
        if (vItem.StrengthenLevel > 0)
        {
            var rLevelUpTab = FB_WarPetEquipLevelUpProvider.Instance.GetDataById(vItem.Component * 1000 + vItem.StrengthenLevel);
            for (int i = 0; i < rLevelUpTab.AttrIdListLength; i++)
            {
                var nAttrId = rLevelUpTab.GetAttrIdList(i);
                if (nAttrId < 0) continue;
                fValue += rLevelUpTab.GetAttrValList(i) * FB_AttrPowerBaseProvider.Instance.GetDataById(nAttrId).Ratio;
            }
        }
        if (vItem.StarLevel > 0)
        {
            var rStarLevelUpTab = FB_WarPetEquipStarLevelUpProvider.Instance.GetDataById(vItem.Component * 1000 + vItem.StarLevel);
            for (int i = 0; i < rStarLevelUpTab.AttrIdListLength; i++)
            {
                var nAttrId = rStarLevelUpTab.GetAttrIdList(i);
                if (nAttrId < 0) continue;
                fValue += rStarLevelUpTab.GetAttrValList(i) * FB_AttrPowerBaseProvider.Instance.GetDataById(nAttrId).Ratio;
            }
        }
        return System.Convert.ToInt32(fValue);
    }

    #endregion

    #endregion

    #endregion




    public string SetMoneyCount()
    {
        // Picks the largest threshold the amount reaches, divides with integer truncation, and
        // formats the quotient with the matching Utils pattern. Example: 2,500,000 passes the
        // 1,000,000 test, is divided by 10000 to give 250, and is formatted with Utils.Wan;
        // 999,999 is printed as is.
        var val = GameManager.gameManager.PlayerDataPool.Money.GetMoneyByType((int)EMoneyType.EMoneyType_WarPetCoin);
        if (val / 10000000000000000 > 0)
        {
            val = val / 10000000000000000;
            return string.Format(Utils.YiYi, val);
        }
        if (val / 1000000000000 > 0)
        {
            val = val / 1000000000000;
            return string.Format(Utils.WanYi, val);
        }
        if (val / 100000000 > 0)
        {
            val = val / 100000000;
            return string.Format(Utils.Yi, val);
        }
        if (val / 1000000 > 0)
        {
            val = val / 10000;
            return string.Format(Utils.Wan, val);
        }
        return val.ToString();
    }

    /// <summary>
    /// Exposes the live id list, not a copy.
    /// </summary>
    public List<int> RongLianItemID
    {
        get { return m_lstRongLianItemID; }
    }

    /// <summary>
    /// 添加战宠逐出的数据.
    /// </summary>
    /// <param name="ID"></param>
    public void AddWarPetLianData(List<int> ID)
    {
        // Raises UpdateRongLianData and appends the ids, keeping any earlier ones and any
        // duplicates.
        UpdateRongLianData = true;
        m_lstRongLianItemID.AddRange(ID);
    }
    /// <summary>
    /// Empties the id list but leaves UpdateRongLianData as it is.
    /// </summary>
    public void ClearRongLianData()
    {
        m_lstRongLianItemID.Clear();
    }
}
