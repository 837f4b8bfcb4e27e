/*
 * Caches one SMDTreasureHuntData snapshot plus two selection ids, and answers queries over its
 * mission, shop and treasure bonus lists. Each list getter returns a new list holding the
 * snapshot's entries. Each unit getter returns the matching entry or a newly built default object,
 * so callers never get null from it, even before data arrives. The red-point methods report
 * whether any mission or treasure entry has Status 1, and the time-limited check always reports
 * false.
 */
using System.Collections.Generic;
using Games.GlobeDefine;
using Shark;
using UnityEngine;

public class TreasureActivityData
{
    /// <summary>
    /// Both selection ids start at -1 after CleanUp.
    /// </summary>
    private int m_CurSelectId1;
    private int m_CurSelectId2;
    private SMDTreasureHuntData m_TreasureHuntData;

    public int CurSelectId1
    {
        get { return m_CurSelectId1; }
        set { m_CurSelectId1 = value; }
    }

    public int CurSelectId2
    {
        get { return m_CurSelectId2; }
        set { m_CurSelectId2 = value; }
    }

    public SMDTreasureHuntData TreasureHuntData
    {
        get { return m_TreasureHuntData; }
    }

    public TreasureActivityData()
    {
        CleanUp();
    }

    public void CleanUp()
    {
        m_CurSelectId1 = -1;
        m_CurSelectId2 = -1;
        m_TreasureHuntData = null;
    }

    /// <summary>
    /// A null argument is ignored, so the previous snapshot stays in place.
    /// </summary>
    public void AddData(SMDTreasureHuntData vData)
    {
        if (null == vData)
        {
            return;
        }
        m_TreasureHuntData = vData;
    }

    public List<SMDBonusStatus>GetMissionList()
    {
        // The copy lets callers add or remove entries without touching the stored list. The
        // entries themselves are shared.
        List<SMDBonusStatus> refCopyList = new List<SMDBonusStatus>();
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.MissionBonus)
        {
            return refCopyList;
        }
        refCopyList.AddRange(m_TreasureHuntData.MissionBonus);
        return refCopyList;
    }

    public SMDBonusStatus GetMissionUnit(int vId)
    {
        SMDBonusStatus refStatus = new SMDBonusStatus();
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.MissionBonus)
        {
            return refStatus;
        }

        // The loop has no break, so with duplicate ids the last match is returned.
        for (int i = 0; i < m_TreasureHuntData.MissionBonus.Count; i++)
        {
            if (m_TreasureHuntData.MissionBonus[i].Id == vId)
            {
                refStatus = m_TreasureHuntData.MissionBonus[i];
            }
        }
        return refStatus;
    }

    public List<SMDShopStatus> GetShopList()
    {
        List<SMDShopStatus> refCopyList = new List<SMDShopStatus>();
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.ShopBonus)
        {
            return refCopyList;
        }
        refCopyList.AddRange(m_TreasureHuntData.ShopBonus);
        return refCopyList;
    }

    public SMDShopStatus GetShopUnit(int vId)
    {
        SMDShopStatus refStatus = new SMDShopStatus();
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.ShopBonus)
        {
            return refStatus;
        }

        for (int i = 0; i < m_TreasureHuntData.ShopBonus.Count; i++)
        {
            if (m_TreasureHuntData.ShopBonus[i].Id == vId)
            {
                refStatus = m_TreasureHuntData.ShopBonus[i];
            }
        }

        return refStatus;
    }

    public List<SMDBonusStatus> GetHuntList()
    {
        List<SMDBonusStatus> refCopyList = new List<SMDBonusStatus>();
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.TreasureBonus)
        {
            return refCopyList;
        }
        refCopyList.AddRange(m_TreasureHuntData.TreasureBonus);
        return refCopyList;
    }

    public SMDBonusStatus GetHuntUnit(int vId)
    {
        SMDBonusStatus refStatus = new SMDBonusStatus();
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.TreasureBonus)
        {
            return refStatus;
        }

        for (int i = 0; i < m_TreasureHuntData.TreasureBonus.Count; i++)
        {
            if (m_TreasureHuntData.TreasureBonus[i].Id == vId)
            {
                refStatus = m_TreasureHuntData.TreasureBonus[i];
            }
        }
        return refStatus;
    }

    /// <summary>
    /// Returns 0 until a snapshot is set.
    /// </summary>
    public int GetTreasureTimes()
    {
        int  nTimes = 0;
        if (null != m_TreasureHuntData)
        {
            nTimes = m_TreasureHuntData.TreasureTimes;
        }
        return nTimes;
    }

    /// <summary>
    /// Any one of the three checks is enough.
    /// </summary>
    public bool CanShowTreasureActivityRedPoint()
    {
        return CanShowAllPeopleTreasureRedPoint() || CanShowTimeLimitedTreasureRedPoint() || CanShowTreasureHunterRedPoint();
    }

    /// <summary>
    /// False when there is no snapshot or no mission list.
    /// </summary>
    public bool CanShowAllPeopleTreasureRedPoint()
    {
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.MissionBonus)
            return false;
        for (int i = 0;i< m_TreasureHuntData.MissionBonus.Count;++i)
        {
            if (m_TreasureHuntData.MissionBonus[i].Status == 1)
            {
                return true;
            }
        }
        return false;
    }

    public bool CanShowTimeLimitedTreasureRedPoint()
    {
        return false;
    }

    public bool CanShowTreasureHunterRedPoint()
    {
        if (null == m_TreasureHuntData || null == m_TreasureHuntData.TreasureBonus)
            return false;
        for (int i = 0; i < m_TreasureHuntData.TreasureBonus.Count; ++i)
        {
            if (m_TreasureHuntData.TreasureBonus[i].Status == 1)
            {
                return true;
            }
        }
        return false;
    }
}
