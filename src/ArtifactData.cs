/*
 * Holds the player's owned artifact units and selected artifact ids, and answers UI questions
 * about them: whether a tab or condition is met, what progress label to show, and whether a red
 * point should appear. Init fills the two lists from an SMDArtifactData message, and
 * AddNewArtifact and ArtifactLevelUp keep them current afterwards. The red-point methods send each
 * artifact id down one of several paths by its class: JingLing units go to CanLevelUp, WaZi units
 * compare combat against the selected set, and ShenBing and ZhuShen ids check god-weapon levels,
 * backpack item counts and stored experience. The static condition helpers read only global player
 * state, not the lists here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Games.Item;
using Shark;
using UnityEngine;

public class ArtifactData
{
    /// <summary>
    /// Owned artifact units; lookups return the first unit with a matching Id, and GetArtifactList
    /// hands out this same list rather than a copy.
    /// </summary>
    public List<SMDArtifactUnit> ArtifactList = new List<SMDArtifactUnit>();
    /// <summary>
    /// Ids of selected artifacts; the WaZi red-point rule counts every entry here, whatever its
    /// class.
    /// </summary>
    public List<int> SelectList = new List<int>();
    /// <summary>
    /// The -1 defaults below are kept until a caller sets these values through the matching
    /// properties; nothing in this class reads them.
    /// </summary>
    private int m_GetNewArtifactId = -1;
    private int m_GetNewDestinyId = -1;
    private int m_ShowArtifactId = -1;
    private bool m_IsFirstEnter = false;
    /// <summary>
    /// When true, a WaZi red point that would only come from the combat comparison is suppressed
    /// unless the caller passes bArrowRed.
    /// </summary>
    public bool FirstOpenArtifactUI = false;

    public ArtifactData()
    {
        CleanUp();
    }

    public void CleanUp()
    {
        ArtifactList.Clear();
        SelectList.Clear();
    }

    public void Init(SMDArtifactData vData)
    {
        // Clearing first keeps a repeated Init from appending a second copy of the server lists.
        CleanUp();

        ArtifactList.AddRange(vData.ArtifactList);
        SelectList.AddRange(vData.SelectList);
    }

    public void AddNewArtifact(SMDArtifactUnit vUnit)
    {
        // No duplicate check is made, so a second unit with the same Id stays unreachable through
        // GetArtifactUnitById.
        ArtifactList.Add(vUnit);
    }

    public void ArtifactLevelUp(SMDArtifactUnit unit)
    {
        // A level-up for an artifact that is not in ArtifactList is ignored.
        SMDArtifactUnit mainUnit = GetArtifactUnitById(unit.Id);
        if (mainUnit != null)
        {
            mainUnit.Level = unit.Level;

            // Level is always copied, but Exp only when the incoming message flags it as set, so
            // an unset Exp keeps the stored value.
            if (unit.ExpSpecified)
            {
                mainUnit.Exp = unit.Exp;
            }
        }
    }

    public SMDArtifactUnit GetArtifactUnitById(int nId)
    {
        for (int i = 0; i < ArtifactList.Count; i++)
        {
            if (ArtifactList[i].Id == nId)
            {
                return ArtifactList[i];
            }
        }
        return null;
    }

    public List<SMDArtifactUnit> GetArtifactList()
    {
        return ArtifactList;
    }

    public int GetNewArtifactId
    {
        get { return m_GetNewArtifactId; }
        set { m_GetNewArtifactId = value; }
    }

    public int GetNewDestinyId
    {
        get { return m_GetNewDestinyId; }
        set { m_GetNewDestinyId = value; }
    }

    public int ShowArtifactId
    {
        get { return m_ShowArtifactId; }
        set { m_ShowArtifactId = value; }
    }

    public bool IsFirstEnter
    {
        get { return m_IsFirstEnter; }
        set { m_IsFirstEnter = value; }
    }

    public bool IsArtifactActivated(int artifactId)
    {
        // Owning a unit is what counts as activated.
        return GetArtifactUnitById(artifactId) != null;
    }

    #region 界面显示
    /// <summary>
    /// Decides whether a tab's open condition holds: type 0 always opens, the level type compares
    /// player level with OpenConditionParam, the artifact type needs that artifact id to be owned,
    /// and any other type keeps the tab closed.
    /// </summary>
    public bool IsArtifactTabDataAvailable(FB_ShenQiRenZhuClass vTab)
    {
        switch(vTab.OpenConditionType)
        {
            case 0: //无条件
                {
                    return true;
                }
            case (int)EArtifactConditionType.ConditionType_Level: //等级
                {
                    return GameManager.gameManager.PlayerDataPool.AttrData.Level >= vTab.OpenConditionParam;
                }
            case (int)EArtifactConditionType.ConditionType_ArtifactLevel: //神器
                {
                    return IsArtifactActivated(vTab.OpenConditionParam);
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Each condition type checks live player state against num, and param carries a second value
    /// for the types that need one; an unknown type fails.
    /// </summary>
    public static bool CheckArtifactConditionOK(int type, int num, int param=-1)
    {
        switch (type)
        {
            case (int)EArtifactConditionType.DeityCornerstone_Combat: //全身战力
                {
                    return GameManager.gameManager.PlayerDataPool.AttrData.CombatValue >= num;
                }
            case (int)EArtifactConditionType.DeityCornerstone_Lv3: //佩戴3件品质为金色且升阶为5
                {
                    FB_CommonItem temFB_EquipParts;
                    FB_EquipAttr temFB_EquipAttr;
                    // Here num is used as the equipment component index, not as a count.
                    CItem temItem = GameManager.gameManager.PlayerDataPool.EquipPack.GetEquipedItemByComponent(num);
                    if (temItem == null)
                        return false;
                    temFB_EquipParts = FB_CommonItemProvider.Instance.GetDataById(temItem.ItemId);
                    temFB_EquipAttr = FB_EquipAttrProvider.Instance.GetDataById(temItem.ItemId);

                    if (temFB_EquipParts == null || temFB_EquipAttr == null)//如果装备为空或者取不到表说明不满足条件
                        return false;
                    // The item needs a star count of at least 1 and then either quality 3 or more
                    // with JieLvl 5 or more, or quality 4 or more with JieLvl 4 or more; for
                    // example quality 4 at JieLvl 4 passes, while quality 3 at JieLvl 4 fails.
                    if (temFB_EquipParts != null && temFB_EquipAttr != null && 
                        ((temItem.StartCount >= 1 && temFB_EquipParts.Quality >= 3 && temFB_EquipAttr.JieLvl >= 5) ||
                        (temItem.StartCount >= 1 && temFB_EquipParts.Quality >= 4 && temFB_EquipAttr.JieLvl >= 4)))
                        return true;
                    return false;
                }
            case (int)EArtifactConditionType.DeityCornerstone_UsedTotalEquipStar: //已升装备的总星数
                {
                    return GameManager.gameManager.PlayerDataPool.EquipPack.GetEquipStarCount() >= num;
                }
            case (int)EArtifactConditionType.DeityCornerstone_UsedEquipStarHoie: // 任意1个部位的装备上，镶嵌起n颗某类型宝石
                {
                    int temTotalStoneLevel = 0;
                    // Suit slots 0 to 9 are scanned, and matching stone levels are summed across
                    // slots rather than per slot; with num 6 and matching stones of level 3 and 4
                    // in two slots, the total reaches 7 at the second slot and the check returns
                    // early.
                    for (int i = 0; i < 10; i++)
                    {
                        // 装备不管穿没穿，都有套装宝石
                        List<EquipSetStone> temEquipSetStoneList = GameManager.gameManager.PlayerDataPool.GetEquipSuitStone(i);
                        //检查任意一个部位宝石id是否匹配，一样就总共加上目标宝石的等级
                        for(int j = 0 ; j < temEquipSetStoneList.Count; j++)
                        {
                            if (temEquipSetStoneList[j].Id == param)
                                temTotalStoneLevel += temEquipSetStoneList[j].Level;
                        }
                        //如果有满足条件的，提前结束
                        if (temTotalStoneLevel >= num)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            case (int)EArtifactConditionType.DeityCornerstone_RoleLevel: //角色等级
                {
                    return GameManager.gameManager.PlayerDataPool.AttrData.Level >= num;
                }
            case (int)EArtifactConditionType.DeityCornerstone_IsDut: //今日是否活动是刚果打倒凯笛
                {
                    return GameManager.gameManager.MissionManager.Missions.GetMissionDataById((int)EMissionDataId.OPERATION_KDKD_QI) > 0;
                }
            case (int)EArtifactConditionType.DeityCornerstone_IsChallenge:  //是否闯天关
                {
                    return GetShouHuStage(param);
                }
            case (int)EArtifactConditionType.DeityCornerstone_IsVip:  //招募VIP
                {
                    // The mission value is a date packed as two-digit year times 10000 plus month
                    // times 100 plus day, which the division and modulo below unpack, adding 2000
                    // to the year.
                    int time = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((int)EMissionDataId.ZhaoMuVip);
                    // Multiplying by 10000 turns milliseconds into DateTime ticks of 100
                    // nanoseconds each.
                    DateTime now = new DateTime(ServerTimeHelper.CurServerTime* 10000L);
                    int today = now.Year % 100 * 10000 + now.Month * 100 + now.Day;
                    int everyMonthDayNum = DateTime.DaysInMonth(today / 10000 + 2000, today / 100 % 100);
                    DateTime time_today = new DateTime(1, 1, 1);
                    // A stored 0 leaves time_today at year 1, so the day difference is far above
                    // 30 and the check fails; otherwise it passes within 30 days, inclusive.
                    if (time != 0)
                        time_today = new DateTime(time / 10000 + 2000, time / 100 % 100, time % 100);
                    return ((now - time_today).TotalDays <= 30);
                }
            case (int)EArtifactConditionType.DeityCornerstone_VipLv: //VIP等级
                {
                    return GameManager.gameManager.PlayerDataPool.VipLvl >= num;
                }
            case (int)EArtifactConditionType.DeityCornerstone_IsBuyOrUpLvInvest://购买或升级投资
                {
                    // Both the invest type must differ from VipType_NotBuy and IsHaveVIPInvest
                    // must agree.
                    return GameManager.gameManager.PlayerDataPool.VIPInvestData.VIPInvestType != (int)VIPInvestType.VipType_NotBuy && GameManager.gameManager.PlayerDataPool.VIPInvestData.IsHaveVIPInvest();
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true when any of three sources holds an item with at least 7,200,000 left before
    /// ActiveTime, which is two hours when the values are in milliseconds as the tick conversion
    /// above treats them: one of the four backpack ids derived from param, the equipped item at
    /// component 10, or the backpack's component-10 list.
    /// </summary>
    public static bool GetShouHuStage(int param)
    {
        if (param > 0)
        {
            for (int i = 0; i < 4; i++)
            {
                // The four ids step by 10 from param; param 5001 checks 5001, 5011, 5021 and 5031.
                int item = param + i * 10;
                CItem temItem = GameManager.gameManager.PlayerDataPool.BackPack.GetItemByItemId(item);
                if (temItem != null)
                {
                    if (temItem.ItemCount > 0)
                    {
                        if ((temItem.ActiveTime - ServerTimeHelper.CurServerTime) >= 2 * 3600 * 1000)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        CItem temEquiItem = GameManager.gameManager.PlayerDataPool.EquipPack.GetEquipedItemByComponent(10);
        if (temEquiItem != null)
        {
            if ((temEquiItem.ActiveTime - ServerTimeHelper.CurServerTime) >= 2 * 3600 * 1000)
            {
                return true;
            }
        }

        // The list comes from MyListPool, so it is handed back with Recycle after the loop and
        // must not be used after that.
        var temTianGuanTotem = GameManager.gameManager.PlayerDataPool.BackPack.GetEquipedListByComponent(10);
        bool isAllEquip = false;
        for (int i = 0; i < temTianGuanTotem.Count; i++)
        {
            if (temTianGuanTotem[i] != null)
            {
                if ((temTianGuanTotem[i].ActiveTime - ServerTimeHelper.CurServerTime) >= 2 * 3600 * 1000)
                {
                    // Despite its name, isAllEquip becomes true as soon as any single entry has
                    // enough time left.
                    isAllEquip = true;
                    break;
                }
            }
        }
        MyListPool<CItem>.Recycle(temTianGuanTotem);


        return isAllEquip;
    }
    /// <summary>
    /// Builds a "(current/target)" label with a leading colour tag, where the first tag marks
    /// current below target and the second marks it as reached.
    /// </summary>
    public static string CheckArtifactConditionCountLabel(bool complete, int type, int num, int param = -1)
    {
        long curnum = num;
        int shownnum = num;

        // For a completed condition the yes/no types show (1/1), and the counted types keep
        // current equal to num, so they show (num/num).
        if (complete)
        {
            switch (type)
            {
                case (int)EArtifactConditionType.DeityCornerstone_Lv3: //佩戴3件品质为金色且升阶为5
                case (int)EArtifactConditionType.DeityCornerstone_IsDut: //今日是否活动是刚果打倒凯笛
                case (int)EArtifactConditionType.DeityCornerstone_IsChallenge:  //是否闯天关
                case (int)EArtifactConditionType.DeityCornerstone_IsVip:  //招募VIP
                case (int)EArtifactConditionType.DeityCornerstone_IsBuyOrUpLvInvest://购买或升级投资
                    curnum = 1;
                    shownnum = 1;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // For an unmet condition the defaults give (0/1), which yes/no types keep; counted
            // types read the live value and use num as the target.
            curnum = 0;
            shownnum = 1;

            switch (type)
            {
                case (int)EArtifactConditionType.DeityCornerstone_Combat: //全身战力
                    curnum = GameManager.gameManager.PlayerDataPool.AttrData.CombatValue;
                    shownnum = num;
                    break;
                case (int)EArtifactConditionType.DeityCornerstone_UsedTotalEquipStar: //已升装备的总星数
                    curnum = GameManager.gameManager.PlayerDataPool.EquipPack.GetEquipStarCount();
                    shownnum = num;
                    break;
                case (int)EArtifactConditionType.DeityCornerstone_UsedEquipStarHoie: // 任意1个部位的装备上，镶嵌起n颗某类型宝石
                    // Unlike CheckArtifactConditionOK, this sums stone levels over all ten slots
                    // with no early exit, so the label shows the full total before it is clamped.
                    for (int i = 0; i < 10; i++)
                    {
                        // 装备不管穿没穿，都有套装宝石
                        List<EquipSetStone> temEquipSetStoneList = GameManager.gameManager.PlayerDataPool.GetEquipSuitStone(i);
                        for (int j = 0; j < temEquipSetStoneList.Count; j++)
                        {
                            if (temEquipSetStoneList[j].Id == param)
                                curnum += temEquipSetStoneList[j].Level;
                        }
                    }
                    shownnum = num;
                    break;

                case (int)EArtifactConditionType.DeityCornerstone_RoleLevel: //角色等级
                    curnum = GameManager.gameManager.PlayerDataPool.AttrData.Level;
                    shownnum = num;
                    break;
                case (int)EArtifactConditionType.DeityCornerstone_VipLv: //VIP等级
                    curnum = GameManager.gameManager.PlayerDataPool.VipLvl;
                    shownnum = num;
                    break;
                default:
                    break;

            }
        }

        // Clamping keeps the label from showing more than the target; combat 6000 against num 5000
        // becomes (5000/5000) with the second tag, and combat 3200 shows (3200/5000) with the
        // first.
        if (curnum > shownnum)
        {
            curnum = shownnum;
        }
        
        // The builder is pooled, so the string is taken with ToString before the builder goes back
        // through Recycle.
        StringBuilder temSb = MyStrBuilder.Get();
        temSb.Append("(");
        temSb.Append(Utils.GetShenQiRenZhuTagString(curnum));
        temSb.Append("/");
        temSb.Append(Utils.GetShenQiRenZhuTagString(shownnum));
        temSb.Append(")");
        string countText = temSb.ToString();
        MyStrBuilder.Recycle(temSb);
        return (curnum < shownnum) ? "[FF5D6B]" + countText : "[5FFFB9]" + countText;
    }
    #endregion

    #region 是否显示红点
    public bool CanShowMainUIArtifactRedPoint()
    {
        // The checks run in order and stop at the first one that returns true.
        return (CanShowArtifactRedPoint() || CanShowShenBingRedPoint() || ZhuShenCanLevelUp());
    }
    public bool CanShowArtifactRedPoint()
    {
        for (int i = 0; i < ArtifactList.Count; i++)
        {
            if (CanShowRedPoint(ArtifactList[i]))
            {
                return true;
            }
        }
        return false;
    }
    
    public bool CanShowShenBingRedPoint()
    {
        return ShenBingCanLevelUp();
    }

    /// <summary>
    /// First looks for an owned artifact of this class that wants a red point, then, for the
    /// ShenBing and ZhuShen classes, falls back to their level-up checks over all god-weapon rows,
    /// including ones the player does not own.
    /// </summary>
    public bool CanClassShowRedPoint(int nClass)
    {
        for (int i = 0; i < ArtifactList.Count; i++)
        {
            SMDArtifactUnit artifactUnit = ArtifactList[i];

            FB_ArtifactBase ArtifactBase = FB_ArtifactBaseProvider.Instance.GetDataById(artifactUnit.Id);
            if (ArtifactBase == null)
            {
                continue;
            }
            if (ArtifactBase.Class != nClass)
            {
                continue;
            }

            if (CanShowRedPoint(artifactUnit.Id))
            {
                return true;
            }
        }

        if (nClass == (int)EArtifactClass.Class_ShenBing)
        {
            return ShenBingCanLevelUp();
        }
        if (nClass == (int)EArtifactClass.Class_ZhuShen)
        {
            return ZhuShenCanLevelUp();
        }
        return false;
    }

    public bool CanShowRedPoint(int nId, bool bArrowRed = false)
    {
        // The class is read from the id's hundreds: id 305 gives 3, so the id is routed by that
        // value before any owned-unit lookup.
        if (nId / 100 == (int)EArtifactClass.Class_ShenBing)
        {
            return ShenBingCanLevelUp(nId);
        }
        else if (nId / 100 == 2)
        {
            return false;
        }
        else if (nId / 100 == (int)EArtifactClass.Class_ZhuShen)
        {
            return ZhuShenCanLevelUp(nId);
        }
        else
        {
            SMDArtifactUnit artifactUnit = GetArtifactUnitById(nId);
            if (artifactUnit == null)
            {
                return false;
            }
            return CanShowRedPoint(artifactUnit, bArrowRed);
        }
    }

    /// <summary>
    /// JingLing units show a red point when they can level up; WaZi units show one when there is a
    /// free selection slot or when they beat a selected unit on combat; every other class shows
    /// none.
    /// </summary>
    public bool CanShowRedPoint(SMDArtifactUnit vUnit, bool bArrowRed = false)
    {
        if (vUnit == null)
        {
            return false;
        }
        FB_ArtifactBase ArtifactBase = FB_ArtifactBaseProvider.Instance.GetDataById(vUnit.Id);
        if (ArtifactBase == null)
        {
            return false;
        }
        if (ArtifactBase.Class == (int)EArtifactClass.Class_JingLing)
        {
            return CanLevelUp(vUnit);
        }
        else if (ArtifactBase.Class == (int)EArtifactClass.Class_WaZi)
        {
            if (SelectList.Contains(vUnit.Id))
            {
                return false;
            }
            int nClassCount = GetArtifactCountByClass(ArtifactBase.Class);
            // With 3 owned WaZi units and 1 selected id, 3 is more than 1 and fewer than 2 are
            // selected, so a free slot gives a red point.
            if (nClassCount > SelectList.Count && SelectList.Count < 2)
            {
                return true;
            }
            if (!bArrowRed && FirstOpenArtifactUI)
            {
                return false;
            }
            for (int i = 0; i < SelectList.Count; i++)
            {
                SMDArtifactUnit unit = GetArtifactUnitById(SelectList[i]);
                if (unit == null)
                {
                    continue;
                }
                // Any selected unit with lower combat than this unit is enough; selected ids with
                // no owned unit are skipped.
                if (GetArtifactCombat(vUnit.Id, vUnit.Level) > GetArtifactCombat(unit.Id, unit.Level))
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }
    
    
    #endregion

    #region 仙器&神器
    private int GetArtifactCountByClass(int nClass)
    {
        int count = 0;
        for (int i = 0; i < ArtifactList.Count; i++)
        {
            FB_ArtifactBase ArtifactBase = FB_ArtifactBaseProvider.Instance.GetDataById(ArtifactList[i].Id);
            if (ArtifactBase == null)
            {
                continue;
            }
            if (ArtifactBase.Class == nClass)
            {
                count++;
            }
        }
        return count;

    }
    /// <summary>
    /// Needs a current-level row and a next-level row to exist, and the backpack must hold at least
    /// the current row's item cost.
    /// </summary>
    public bool CanLevelUp(SMDArtifactUnit vUnit)
    {
        FB_ArtifactBase ArtifactBase = FB_ArtifactBaseProvider.Instance.GetDataById(vUnit.Id);
        if (ArtifactBase == null)
        {
            return false;
        }
        if (ArtifactBase.Class != (int)EArtifactClass.Class_JingLing)
        {
            return false;
        }
        // Level rows are keyed as id times 1000 plus level; id 105 at level 3 reads row 105003 and
        // checks that 105004 exists.
        int nExpId = vUnit.Id * 1000 + vUnit.Level;

        FB_ArtifactBaseLevelUp expUp = FB_ArtifactBaseLevelUpProvider.Instance.GetDataById(nExpId);
        if (expUp == null)
        {
            return false;
        }
        FB_ArtifactBaseLevelUp expUpNext = FB_ArtifactBaseLevelUpProvider.Instance.GetDataById(nExpId + 1);
        if (expUpNext == null)
        {
            return false;
        }
        int itemCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(expUp.CostItemId);
        if (itemCount < expUp.CostItemCount)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region 神兵灵药
    /// <summary>
    /// Checks one god-weapon id behind function flag 67: it passes if any listed cost item has 10
    /// or more in the backpack, or, at level 0 only, if stored experience has reached the level-0
    /// row's Exp.
    /// </summary>
    public bool ShenBingCanLevelUp(int nId)
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 67))
            return false;
        FB_GodWeaponBase temFB_GodWeaponBase = FB_GodWeaponBaseProvider.Instance.GetDataById(nId);
        if (temFB_GodWeaponBase == null)
            return false;
        // The weapon's Order indexes the per-weapon level and experience arrays in PlayerDataPool.
        int temGodEngineryQhLvl = GameManager.Instance.PlayerDataPool.GodEngineryLvl[temFB_GodWeaponBase.Order];
        // Level rows are keyed as id times 10000 plus level; id 101 at level 2 reads row 1010002,
        // and an Exp of -1 there makes the check fail.
        FB_GodWeaponLevel temFB_GodWeaponQhLevel = FB_GodWeaponLevelProvider.Instance.GetDataById(nId * 10000 + temGodEngineryQhLvl);
        if (temFB_GodWeaponQhLevel == null)
            return false;
        if (temFB_GodWeaponQhLevel.Exp == -1)
            return false;
        for (int i = 0; i < temFB_GodWeaponBase.ItemIDListLength; i++)
        {
            int itemCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(temFB_GodWeaponBase.GetItemIDList(i));
            if (itemCount >= 10)
                return true;
        }
        FB_GodWeaponLevel temFB_GodWeaponJinJieLevel = FB_GodWeaponLevelProvider.Instance.GetDataById(nId * 10000);
        if (temFB_GodWeaponJinJieLevel != null && GameManager.gameManager.PlayerDataPool.GodEngineryLvl[temFB_GodWeaponBase.Order] == 0)
        {
            // Integer percentage: experience 450 against Exp 400 gives 112 and passes, while 399
            // gives 99 and fails.
            int temPer = (GameManager.gameManager.PlayerDataPool.GodEngineryExp[temFB_GodWeaponBase.Order] * 100) / temFB_GodWeaponJinJieLevel.Exp;
            if (temPer >= 100)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Scans every god-weapon row whose id hundreds equal the ShenBing class, whether owned or not,
    /// and returns true if any row passes the item-count or experience check.
    /// </summary>
    public bool ShenBingCanLevelUp()
    {
        bool temIsCanLevelUp = false;
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 67))
            return false;
        if (GameManager.gameManager.PlayerDataPool.m_GodEngineryExp.Count <= 0)
            return false;
        List<FB_GodWeaponBase> temFB_GodWeaponBaseList = FB_GodWeaponBaseProvider.Instance.ListData;
        if (temFB_GodWeaponBaseList != null)
        {
            for (int i = 0; i < temFB_GodWeaponBaseList.Count; i++)
            {
                FB_GodWeaponBase temFB_GodWeaponBase = temFB_GodWeaponBaseList[i];
                if (temFB_GodWeaponBase == null)
                    continue;
                if (temFB_GodWeaponBase.ID / 100 != (int)EArtifactClass.Class_ShenBing)
                    continue;
                // Both checks sit inside the per-item loop, so a row with an empty item list is
                // never tested, and the level row is looked up again for each item.
                for (int j = 0; j < temFB_GodWeaponBase.ItemIDListLength; j++)
                {
                    try
                    {
                        int temGodEngineryQhLvl = GameManager.Instance.PlayerDataPool.m_GodEngineryLvl[temFB_GodWeaponBase.Order];
                        FB_GodWeaponLevel tem_FB_GodWeaponQhLevel = FB_GodWeaponLevelProvider.Instance.GetDataById(temFB_GodWeaponBase.ID * 10000 + temGodEngineryQhLvl);
                        if (tem_FB_GodWeaponQhLevel == null)
                            continue;
                        if (tem_FB_GodWeaponQhLevel.Exp == -1)
                            continue;

                        int itemCount = GameManager.gameManager.PlayerDataPool.m_oBackPack.GetItemCountByDataId(temFB_GodWeaponBase.GetItemIDList(j));
                        if (itemCount >= 10)
                        {
                            temIsCanLevelUp = true;
                            break;
                        }
                        // Unlike the single-id version, this compares the current level row's Exp
                        // with stored experience at any level.
                        if (tem_FB_GodWeaponQhLevel.Exp <= GameManager.gameManager.PlayerDataPool.m_GodEngineryExp[temFB_GodWeaponBase.Order])
                        {
                            temIsCanLevelUp = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception for one row is logged with its Order and the scan moves on
                        // to the next item, so one bad row does not stop the result.
                        LogModule.ErrorLog(string.Format("{0}  {1}", temFB_GodWeaponBase.Order, ex.ToString()));
                    }
                }
            }
        }
        return temIsCanLevelUp;
    }

    #endregion

    #region 通用
    /// <summary>
    /// 获取本服的阵营战开始的神器Id
    /// </summary>
    /// <returns>The ladder begin artifact identifier.</returns>
    public int GetLadderBeginArtifactId()
    {
        // An odd month selects DIdShenQi from the first ladder row, and an even month selects
        // SIdShenQi.
        int nMonth = new DateTime(ServerTimeHelper.CurServerTime * 10000).Month;//非确切时间，天梯最多提前14天出来所以按月判断即可
        FB_Ladder Ladder = FB_LadderProvider.Instance.ListData.First();
        if (Ladder == null)
        {
            return -1;
        }
        if (nMonth % 2 == 1)
        {
            return Ladder.DIdShenQi;
        }
        return Ladder.SIdShenQi;
    }
    public bool IsSelectArtifact(int nId)
    {
        return SelectList.Contains(nId);
    }

    #endregion
    
    /// <summary>
    /// Combat is the sum of each attribute value in the level row times that attribute's power
    /// ratio, truncated to int; values 100 at ratio 1.5 and 20 at ratio 10 give 350, and a missing
    /// row gives 0.
    /// </summary>
    public int GetArtifactCombat(int nId, int nLevel)
    {
        FB_ArtifactBaseLevelUp ExpUp = FB_ArtifactBaseLevelUpProvider.Instance.GetDataById(nId * 1000 + nLevel);
            
        if (ExpUp == null)
        {
            return 0;
        }
        float nBaseValue = 0;
        for (int j = 0; j < ExpUp.AttrIdListLength; j++)
            {
                int nAttrId = ExpUp.GetAttrIdList(j);

                // A negative attribute id leaves that slot out of the sum.
                if (nAttrId < 0)
                {
                    continue;
                }
                nBaseValue += ExpUp.GetAttrValueList(j) * FB_AttrPowerBaseProvider.Instance.GetDataById(nAttrId).Ratio;
            }
        return (int)nBaseValue;
    }


    #region 逐神
    /// <summary>
    /// Same rules as the single-id ShenBing check, but behind function flag 579.
    /// </summary>
    public bool ZhuShenCanLevelUp(int nId)
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 579))
            return false;
        FB_GodWeaponBase temFB_GodWeaponBase = FB_GodWeaponBaseProvider.Instance.GetDataById(nId);
        if (temFB_GodWeaponBase == null)
            return false;
        int temGodEngineryQhLvl = GameManager.Instance.PlayerDataPool.GodEngineryLvl[temFB_GodWeaponBase.Order];
        FB_GodWeaponLevel temFB_GodWeaponQhLevel = FB_GodWeaponLevelProvider.Instance.GetDataById(nId * 10000 + temGodEngineryQhLvl);
        if (temFB_GodWeaponQhLevel == null)
            return false;
        if (temFB_GodWeaponQhLevel.Exp == -1)
            return false;
        for (int i = 0; i < temFB_GodWeaponBase.ItemIDListLength; i++)
        {
            int itemCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(temFB_GodWeaponBase.GetItemIDList(i));
            if (itemCount >= 10)
                return true;
        }
        FB_GodWeaponLevel temFB_GodWeaponJinJieLevel = FB_GodWeaponLevelProvider.Instance.GetDataById(nId * 10000);
        if (temFB_GodWeaponJinJieLevel != null && GameManager.gameManager.PlayerDataPool.GodEngineryLvl[temFB_GodWeaponBase.Order] == 0)
        {
            int temPer = (GameManager.gameManager.PlayerDataPool.GodEngineryExp[temFB_GodWeaponBase.Order] * 100) / temFB_GodWeaponJinJieLevel.Exp;
            if (temPer >= 100)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same scan as the ShenBing aggregate, but behind function flag 579 and limited to rows whose
    /// id hundreds equal the ZhuShen class.
    /// </summary>
    public bool ZhuShenCanLevelUp()
    {
        bool temIsCanLevelUp = false;
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 579))
            return false;
        if (GameManager.gameManager.PlayerDataPool.m_GodEngineryExp.Count <= 0)
            return false;
        List<FB_GodWeaponBase> temFB_GodWeaponBaseList = FB_GodWeaponBaseProvider.Instance.ListData;
        if (temFB_GodWeaponBaseList != null)
        {
            for (int i = 0; i < temFB_GodWeaponBaseList.Count; i++)
            {
                FB_GodWeaponBase temFB_GodWeaponBase = temFB_GodWeaponBaseList[i];
                if (temFB_GodWeaponBase == null)
                    continue;
                // The class filter reads the id's hundreds, as in CanShowRedPoint.
                if (temFB_GodWeaponBase.ID / 100 != (int)EArtifactClass.Class_ZhuShen)
                    continue;
                for (int j = 0; j < temFB_GodWeaponBase.ItemIDListLength; j++)
                {
                    try
                    {
                        int temGodEngineryQhLvl = GameManager.Instance.PlayerDataPool.m_GodEngineryLvl[temFB_GodWeaponBase.Order];
                        FB_GodWeaponLevel tem_FB_GodWeaponQhLevel = FB_GodWeaponLevelProvider.Instance.GetDataById(temFB_GodWeaponBase.ID * 10000 + temGodEngineryQhLvl);
                        if (tem_FB_GodWeaponQhLevel == null)
                            continue;
                        if (tem_FB_GodWeaponQhLevel.Exp == -1)
                            continue;

                        int itemCount = GameManager.gameManager.PlayerDataPool.m_oBackPack.GetItemCountByDataId(temFB_GodWeaponBase.GetItemIDList(j));
                        if (itemCount >= 10)
                        {
                            temIsCanLevelUp = true;
                            break;
                        }
                        if (tem_FB_GodWeaponQhLevel.Exp <= GameManager.gameManager.PlayerDataPool.m_GodEngineryExp[temFB_GodWeaponBase.Order])
                        {
                            temIsCanLevelUp = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogModule.ErrorLog(string.Format("{0}  {1}", temFB_GodWeaponBase.Order, ex.ToString()));
                    }
                }
            }
        }
        return temIsCanLevelUp;
    }
    #endregion
}
