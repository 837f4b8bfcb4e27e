/*
 * Holds the player's TianFu state on the client: a count of unused points and a list of
 * SMDTianFuUnit entries, each an id with a level. Init, LevelUpTianFu, SetUnusePoint and
 * ResetTianFu overwrite this state from values passed in, and GetTianFuUnit and GetTypePoint read
 * it. CanUnlock and CanLevelUp check a unit against its FB_TianFuBase config row, the player's
 * MenPai and the levels of other units, and can show a tip when the check fails. CanAnyLevelUp and
 * CanShowCombatUpBtn run that check over every config row.
 */
using System.Collections.Generic;
using Games.GlobeDefine;
using Shark;
using UnityEngine;


public class TianFuData
{
    private int m_UnusePoint;

    public int UnusePoint
    {
        get { return m_UnusePoint; }
    }

    private List<SMDTianFuUnit> m_TianFuList = new List<SMDTianFuUnit>();
    public List<SMDTianFuUnit> TianFuList
    {
        get { return m_TianFuList; }
    }

    public TianFuData()
    {
        CleanUp();
    }

    void CleanUp()
    {
        m_UnusePoint = 0;
        m_TianFuList.Clear();
    }

    /// <summary>
    /// Replaces all state. The entries are added by reference, so later level changes made by
    /// LevelUpTianFu alter the same SMDTianFuUnit objects the caller passed in.
    /// </summary>
    public void Init(int nUnuse,List<SMDTianFuUnit> list)
    {
        CleanUp();
        m_UnusePoint = nUnuse;
        m_TianFuList.AddRange(list);
    }

    public void SetUnusePoint(int nPoint)
    {
        m_UnusePoint = nPoint;
    }

    /// <summary>
    /// Updates an existing unit's level in place, or appends a new unit when the id is absent. It
    /// then takes nPoint as the new unused count instead of subtracting, so the caller supplies the
    /// remaining total.
    /// </summary>
    public void LevelUpTianFu(int nId,int nLevel,int nPoint)
    {
        SMDTianFuUnit data = GetTianFuUnit(nId);
        if (null != data)
        {
            data.Level = nLevel;
        }
        else
        {
            data = new SMDTianFuUnit();
            data.Id = nId;
            data.Level = nLevel;
            m_TianFuList.Add(data);
        }

        m_UnusePoint = nPoint;
    }

    /// <summary>
    /// Linear search that returns the first unit with the id, or null when none matches.
    /// </summary>
    public SMDTianFuUnit GetTianFuUnit(int nId)
    {
        SMDTianFuUnit refData = null;
        for (int i = 0; i < m_TianFuList.Count;i++)
        {
            if (m_TianFuList[i].Id == nId)
            {
                refData = m_TianFuList[i];
                break;
            }
        }

        return refData;
    }

    public void ResetTianFu(int nPoint)
    {
        CleanUp();
        m_UnusePoint = nPoint;
    }

    /// <summary>
    /// Sums the levels of units whose config Type equals nType and skips units that have no config
    /// row. Example: units of that type at levels 3 and 2 give 5.
    /// </summary>
    public int GetTypePoint(int nType)
    {
        int nPoint = 0;
        for (int i=0;i<m_TianFuList.Count;i++)
        {
            SMDTianFuUnit refData = m_TianFuList[i];
            FB_TianFuBase refCfg = FB_TianFuBaseProvider.Instance.GetDataById(refData.Id);
            if (null == refCfg)
                continue;

            if (refCfg.Type == nType)
            {
                nPoint += refData.Level;
            }
        }

        return nPoint;
    }

    /// <summary>
    /// Fails with a tip when no points remain. It fails without a tip when the config row is
    /// missing, or when the row's MenPai is above zero and differs from the player's.
    /// </summary>
    public bool CanUnlock(int nId,bool isShowTips = false)
    {
        if (m_UnusePoint <=0)
        {
            if (isShowTips)
            {
                MessageTipManager.ShowTips(4108);
            }

            return false;
        }
        FB_TianFuBase refCfg = FB_TianFuBaseProvider.Instance.GetDataById(nId);
        if (null == refCfg)
            return false;

        if (refCfg.MenPai > 0)
        {
            if (refCfg.MenPai != GameManager.gameManager.PlayerDataPool.AttrData.MenPai)
            {
                return false;
            }
        }

        // The unlock conditions are three parallel arrays read at the same index, and the loop
        // stops at the shortest one. A condition type of zero or below, or one not handled below,
        // imposes nothing.
        for (int i =0;i<refCfg.UnLockTypeListLength;i++)
        {
            if (i >= refCfg.UnLockIdListLength)
                break;
            if (i >= refCfg.UnLockValueListLength)
                break;

            if (refCfg.GetUnLockTypeList(i) <= 0)
                continue;

            switch((ETianFuUnlockType)refCfg.GetUnLockTypeList(i))
            {
                case ETianFuUnlockType.TianFuPointLimit:
                    int nType = refCfg.GetUnLockIdList(i);
                    int nTypePoint = GetTypePoint(nType);
                    if (nTypePoint < refCfg.GetUnLockValueList(i))
                    {
                        if (isShowTips)
                        {
                            // Type 1 picks one dictionary string for the tip and any other type
                            // picks the other.
                            string strTypeName = nType == 1 ? StrDictionary.GetClientDictionaryString(1672018) : StrDictionary.GetClientDictionaryString(1672019);
                            MessageTipManager.ShowTips(4107,strTypeName);
                        }
                        return false;
                    }
                    break;
                case ETianFuUnlockType.ParentTianFuUnlock:
                    SMDTianFuUnit refUnit = GetTianFuUnit(refCfg.GetUnLockIdList(i));
                    // The parent unit must be owned and at least the required level.
                    if (null == refUnit || refUnit.Level < refCfg.GetUnLockValueList(i))
                    {
                        if (isShowTips)
                        {
                            MessageTipManager.ShowTips(4106);
                        }
                        return false;
                    }
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// A unit not yet owned is judged by CanUnlock. An owned unit only needs its config row and a
    /// level below MaxLevel.
    /// </summary>
    public bool CanLevelUp(int nId,bool isShowTips = false)
    {
        if (m_UnusePoint <= 0)
        {
            if (isShowTips)
            {
                MessageTipManager.ShowTips(4108);
            }
            return false;
        }

        SMDTianFuUnit refUnit = GetTianFuUnit(nId);
        if (null == refUnit)
        {
            return CanUnlock(nId,isShowTips);
        }

        FB_TianFuBase refCfg = FB_TianFuBaseProvider.Instance.GetDataById(nId);
        if (null == refCfg)
            return false;

        if (refUnit.Level >= refCfg.MaxLevel)
        {//满级了
            if (isShowTips)
            {
                MessageTipManager.ShowTips(4105);
            }
            return false;
        }

        return true;
    }

    public bool CanAnyLevelUp()
    {
        bool bHint = false;
        // Checks every config row without showing tips and stops at the first one that can level
        // up.
        List<FB_TianFuBase> list = FB_TianFuBaseProvider.Instance.ListData;
        for (int i =0;i<list.Count;i++)
        {
            if(CanLevelUp(list[i].ID, false))
            {
                bHint = true;
                break;
            }
        }
        return bHint;
    }

    /// <summary>
    /// Also requires at least 5 unused points.
    /// </summary>
    public bool CanShowCombatUpBtn()
    {
        return CanAnyLevelUp() && UnusePoint >= 5;
    }
}
