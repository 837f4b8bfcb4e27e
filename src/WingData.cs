/*
 * Holds the player's wing state: the big and small level, experience, the worn WingId, the
 * FB_WingBase row for the current level, and the owned SMDWingUnit entries. Server results arrive
 * through InitData, Pratise, Break, WingChange, UpdateWingUnit and DelWingUnit, which update this
 * state and then fire CEventManager events and red-point checks. WinBaseData is looked up again
 * when the level changes, and it drives the power and speed getters and the break and level-up
 * hints. Owned units are kept in a list and in a dictionary keyed by id, which AddWingUnit and
 * RemoveWingUnit change together.
 */
using System.Collections.Generic;
using Games.GlobeDefine;
using Shark;
using UnityEngine;

public class WingData  
{
    public int Exp;
    public eWingBigLevel WingBigLevel;
    public eWingSmallLevel WingSmallLevel;
    /// <summary>
    /// Setting the id also pushes it to FittingManager as the Wing fitting on every assignment,
    /// including those in InitData and WingChange.
    /// </summary>
    public int WingId
    {
        get { return m_WingId; }
        set
        {
            m_WingId = value;
            Singleton<FittingManager>.Instance.SetEquipId(EFittingType.Wing, m_WingId);
        }
    }
    public int SelectedWingId { get; set; }

    public FB_WingBase WinBaseData;
    /// <summary>
    /// This getter and the three below return -1 when no base data is loaded.
    /// </summary>
    public int WingPowerMax
    {
        get
        {
            if (WinBaseData != null)
            {
                return WinBaseData.WingPowerMax;
            }
            else return -1;
        }
    } 
    public int WingPowerRecover
    {
        get
        {
            if (WinBaseData != null) return WinBaseData.WingPowerRecover;
            else return -1;
        }
    } 
    public float WingFlySpeed
    {
        get
        {
            if (WinBaseData != null) return WinBaseData.FlySpeed;
            else return -1.0f;
        }
    }
    public float WingQuickenFlySpeed
    {
        get
        {
            if (WinBaseData != null) return WinBaseData.QuickenFlySpeed;
            else return -1.0f;
        }
    }

    private int m_WingId;
    /// <summary>
    /// The list and the dictionary hold the same units, and they must only change through
    /// AddWingUnit and RemoveWingUnit to stay in step.
    /// </summary>
    private List<SMDWingUnit> m_WingList = new List<SMDWingUnit>();
    private Dictionary<int, SMDWingUnit> m_WingDict = new Dictionary<int, SMDWingUnit>();
    /// <summary>
    /// Cached result of GetMaxLevel; -1 means it has not been computed yet.
    /// </summary>
    private int m_MaxLevel = -1;

    /// <summary>
    /// WingId and the cached max level keep their values, and SelectedWingId goes to -1.
    /// </summary>
    public void CleanUp()
    {
        this.Exp = 0;
        this.WingBigLevel = default(eWingBigLevel);
        this.WingSmallLevel = default(eWingSmallLevel);
        this.WinBaseData = null;
        this.SelectedWingId = -1;

        if (null != m_WingDict)
            m_WingDict.Clear();

        if (null != m_WingList)
            m_WingList.Clear();
    }

    /// <summary>
    /// Returns the first config row whose StateLevel and FloorLevel equal the two levels, or null
    /// when none matches.
    /// </summary>
    public static FB_WingBase GetWingDataByLevel(eWingBigLevel bigLevel, eWingSmallLevel smallLevel)
    {
        List<FB_WingBase> refAllDataList = FB_WingBaseProvider.Instance.ListData;
        for (int i = 0; i < refAllDataList.Count; i++)
        {
            FB_WingBase refData = refAllDataList[i];
            if (refData.StateLevel == (int)bigLevel)
            {
                if (refData.FloorLevel == (int)smallLevel) return refData;
            }
        }
        return null;
    }

    public void InitData(eWingBigLevel bigLevel, eWingSmallLevel smallLevel, int exp, int wingId)
    {
        this.WingBigLevel = bigLevel;
        this.WingSmallLevel = smallLevel;
        this.Exp = exp;
        // Assigned through the property so FittingManager receives it.
        this.WingId = wingId;

        WinBaseData = GetWingDataByLevel(bigLevel, smallLevel);
    }

    public void Pratise(int nType, eWingBigLevel bigLevel, eWingSmallLevel smallLevel, int exp,int addExp)
    {
        // The old levels are saved before being overwritten so a level change can be detected
        // below.
        eWingBigLevel oldBigLevel = WingBigLevel;
        eWingSmallLevel oldSmallLevel = WingSmallLevel;

        WingBigLevel = bigLevel;
        WingSmallLevel = smallLevel;
        Exp = exp;

        // Type 4 updates the state without the level-change tip.
        if (nType != 4)//锤炼
        {
            if (oldBigLevel != this.WingBigLevel || oldSmallLevel != this.WingSmallLevel)
            {//提示
                MessageTipManager.ShowTips(1303);
            }
        }

        // Base data is reloaded only when it is missing or the level changed. In the same case the
        // main player's WingId is refreshed and the red points are checked again.
        if (null == WinBaseData || oldBigLevel != this.WingBigLevel || oldSmallLevel != this.WingSmallLevel)
        {
            WinBaseData = GetWingDataByLevel(WingBigLevel, WingSmallLevel);
            if (Singleton<ObjManager>.GetInstance().MainPlayer != null)
            {
                Singleton<ObjManager>.GetInstance().MainPlayer.BaseAttr.WingId = WingId;
            }
            CEventManager.Instance.FireEvent(EEventType.Event_ShowRedPointOnWingBtn, CheckWingBreakBtnHint());
            GameManager.gameManager.UpAndRedPointManager.CheckWingLevelUp();
        }

        // These two events fire on every call, whether or not the level changed.
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateWingPromoteProgress, WingBigLevel, WingSmallLevel, addExp);
        CEventManager.Instance.FireEvent(EEventType.Event_CheckUnLockWing);


    }

    /// <summary>
    /// Breaking needs loaded base data and a small level of 5 or more.
    /// </summary>
    public bool IsCanBreak()
    {
        if (null == WinBaseData) return false;
        return (int)WingSmallLevel >= 5;
    }

    public void Break(GC_WingPractise_Ret vMsg)
    {
        if (vMsg.result == 0)
        {
            WingBigLevel = (eWingBigLevel)vMsg.wingBigLevel;
            WingSmallLevel = (eWingSmallLevel)vMsg.wingSmallLevel;
            Exp = vMsg.exp;
            WinBaseData = GetWingDataByLevel(WingBigLevel, WingSmallLevel);
            GameManager.gameManager.SoundManager.PlaySoundEffect(22024, 1);

            //只更新突破图标
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateWingPromoteLevel, WingBigLevel, WingSmallLevel, false);
            CEventManager.Instance.FireEvent(EEventType.Event_WingPanelPlayBreakEffect);

            CEventManager.Instance.FireEvent(EEventType.Event_ShowRedPointOnWingBtn, CheckWingBreakBtnHint());
            GameManager.gameManager.UpAndRedPointManager.CheckWingLevelUp();
        }
        else
        {
            // Failure codes map onto consecutive tip ids: result 1 shows 1304 and result 2 shows
            // 1305.
            MessageTipManager.ShowTips(1304 + vMsg.result - 1);
        }
    }

    public void WingChange(GC_WingChange_Ret vMsg)
    {
        if (vMsg.result == 0)
        {
            if (vMsg.type == 0)//变形
            {
                this.WingId = vMsg.wingId;
                CEventManager.Instance.FireEvent(EEventType.Event_UpdateWingChange, vMsg.wingId);

                FB_WingTransmog refData = FB_WingTransmogProvider.Instance.GetDataById(vMsg.wingId);
                if (null != refData)
                {
                    MessageTipManager.ShowTips(1314, refData.Name);
                }

                if (Singleton<ObjManager>.GetInstance().MainPlayer != null)
                {
                    Singleton<ObjManager>.GetInstance().MainPlayer.BaseAttr.WingId = WingId;
                }
            }
            else//激活
            {
                CEventManager.Instance.FireEvent(EEventType.Event_UpdateWingChange, WingId); //确保翅膀为穿戴的（避免红点提示时吧未穿戴翅膀显示为穿戴翅膀）

                CEventManager.Instance.FireEvent(EEventType.Event_ShowActivateWingPanel, vMsg.wingId);
                CEventManager.Instance.FireEvent(EEventType.Event_ShowRedPointOnFantacyWingTabBtn, CheckUnLockWingBtnHint());
            }
        }
        else
        {
            // Uses the same mapping as Break: result 1 shows 1315 and result 2 shows 1316.
            MessageTipManager.ShowTips(1315 + vMsg.result - 1);
        }
    }

    /// <summary>
    /// 是否已经化羽成仙
    /// </summary>
    /// <returns></returns>
    public bool IsAllFullLevel()
    {
        // Needs both a big level at or above GetMaxLevel and a small level of 5 or more.
        return ((int)WingBigLevel >= GetMaxLevel()) && ((int)WingSmallLevel >= 5);
    }

    //道具变化后需要更新翅膀相关UI红点提示状态
    public void OnItemChange()
    {
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateWingPromoteItemCost, true);

        // Computed once and reused for both red-point events.
        bool bUnLockWing = CheckUnLockWingBtnHint();
        //翅膀升级 ＋ 翅膀突破
        CEventManager.Instance.FireEvent(EEventType.Event_ShowRedPointOnWingBtn, CheckWingBreakBtnHint() || bUnLockWing);
        //翅膀功能开放
        if (null !=  GameManager.gameManager.UpAndRedPointManager)
            GameManager.gameManager.UpAndRedPointManager.CheckWingLevelUp();
        CEventManager.Instance.FireEvent(EEventType.Event_ShowRedPointOnFantacyWingTabBtn, bUnLockWing);
    }

    /// <summary>
    /// AddWingUnit ignores an id that is already present, so an existing entry is removed first to
    /// let the new object replace it.
    /// </summary>
    public void UpdateWingUnit(SMDWingUnit vWingUnit)
    {
        int nId = vWingUnit.Id;
        if (m_WingDict.ContainsKey(nId))
        {
            RemoveWingUnit(nId);
        }

        AddWingUnit(vWingUnit);

        FB_WingTransmog refTrInfo = FB_WingTransmogProvider.Instance.GetDataById(nId);
        // Only a unit whose transmog row has UnlockType 1 triggers UI. If UI 48 is not found, UI
        // 335 is opened and the new-model event fires from its callback; otherwise the change and
        // activate events fire at once.
        if (null != refTrInfo && refTrInfo.UnlockType == 1)
        {
            var ShowGetUI = UIManager.GetUIByUIInfo(48);
            if (ShowGetUI == null)
                UIManager.ShowUI(335, (b, param) =>{
                        CEventManager.Instance.FireEvent<int, GetNewModelType, GetNewModelUILogic.VoidDel>(EEventType.Event_ShowGetNewModelUI, nId, GetNewModelType.NewModel_Wing, null);
                });
            else
            {
                CEventManager.Instance.FireEvent(EEventType.Event_UpdateWingChange, nId);
                CEventManager.Instance.FireEvent(EEventType.Event_ShowActivateWingPanel, nId);
                CEventManager.Instance.FireEvent(EEventType.Event_ShowRedPointOnFantacyWingTabBtn, CheckUnLockWingBtnHint());
            }
        }
    }

    public void DelWingUnit(int nId)
    {
        if (m_WingDict.ContainsKey(nId))
        {
            RemoveWingUnit(nId);
        }
    }

    /// <summary>
    /// Duplicates are ignored, so the first unit with an id is kept.
    /// </summary>
    private void AddWingUnit(SMDWingUnit vUnit)
    {
        if (!m_WingDict.ContainsKey(vUnit.Id))
        {
            m_WingList.Add(vUnit);
            m_WingDict.Add(vUnit.Id, vUnit);
        }
    }

    public void InitWingUnits(List<SMDWingUnit> vList)
    {
        // Null or empty input returns before clearing, so the current units stay.
        if (null == vList || vList.Count <= 0)
            return;
        m_WingList.Clear();
        m_WingDict.Clear();

        SMDWingUnit refUnit;
        for (int i = 0; i < vList.Count; i++)
        {
            refUnit = vList[i];
            AddWingUnit(refUnit);
        }
    }

    public SMDWingUnit GetWingUnit(int nId)
    {
        SMDWingUnit refUnit;
        if (m_WingDict.TryGetValue(nId, out refUnit))
        {
            return refUnit;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Indexing throws when the id is absent, so callers check ContainsKey first.
    /// </summary>
    private void RemoveWingUnit(int nId)
    {
        SMDWingUnit refUnit = m_WingDict[nId];
        m_WingList.Remove(refUnit);
        m_WingDict.Remove(nId);
    }

    /// <summary>
    /// 翅膀突破的红点detect
    /// </summary>
    /// <returns></returns>
    public bool CheckWingBreakBtnHint()
    {
        // No hint shows once every level is full.
        if (IsAllFullLevel())
            return false;

        if  (IsCanBreak())
        {
            // With a BreakItemID of 0 a break needs no item, so the hint shows.
            if (WinBaseData.BreakItemID == 0)return true;
            // Requires the player level to reach LevelLimit and the backpack to hold at least
            // BreakItem of BreakItemID.
            FB_WingBase levelData  = GetWingDataByLevel( WingBigLevel, WingSmallLevel );
            if (levelData == null) return false;

            if (GameManager.gameManager.PlayerDataPool.AttrData.Level >= levelData.LevelLimit)
            {

                int nItemCount = GameManager.gameManager.PlayerDataPool.m_oBackPack.GetItemCountByDataId(levelData.BreakItemID);
                return nItemCount >= levelData.BreakItem;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // When not at a break point, the hint compares the backpack count of PayItemID with
            // PayItem.
            if (null != WinBaseData)
            {
                int nItemCount = GameManager.gameManager.PlayerDataPool.m_oBackPack.GetItemCountByDataId(WinBaseData.PayItemID);
                return nItemCount >= WinBaseData.PayItem;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 解锁新翅膀的红点detect
    /// </summary>
    /// <returns></returns>
    public bool CheckUnLockWingBtnHint()
    {
        // Shows a hint when some UnlockType 1 wing is not owned yet and the backpack holds at
        // least UnLockItemNum of its UnLockItemId.
        List<FB_WingTransmog> refCfgList = FB_WingTransmogProvider.Instance.ListData;
        for (int i = 0; i < refCfgList.Count;i++)
        {
            if (refCfgList[i].UnlockType != 1)//非激活解锁类型
                continue;
            if (null == GetWingUnit(refCfgList[i].ID) && GameManager.gameManager.PlayerDataPool.m_oBackPack.GetItemCountByDataId(refCfgList[i].UnLockItemId) >= refCfgList[i].UnLockItemNum)
                return true;
        }

        return false;
    }

    public int GetMaxLevel()
    {
        // Counts the config rows with StateLevel above zero and divides by 5. Because idx starts
        // at 1, idx - 1 equals that count. Example: 47 such rows give 47 / 5 = 9. The result is
        // kept in m_MaxLevel and never recomputed.
        if (m_MaxLevel < 0)
        {
            int idx = 1;
            List<FB_WingBase> allDataList = FB_WingBaseProvider.Instance.ListData;
            for (int i = 0; i < allDataList.Count; i++)
            {
                if (allDataList[i].StateLevel > 0)
                {
                    idx++;
                }
            }
            m_MaxLevel = ((idx - 1) / 5);
        }

        return m_MaxLevel;
    }
}
