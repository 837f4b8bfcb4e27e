/*
 * Decides whether the kind-21 direct-purchase gift has reached its purchase limit, and opens UI
 * 816 only while that activity is open and the limit is not reached. The parameterless IsBought
 * pairs server-config activities with rows of the gift table, then passes the first RMB id of a
 * live match to the two-argument IsBought. That overload reads a mission-data counter whose layout
 * depends on the reward row's refresh type.
 */
using System;
using Shark;

public class XianShiMiaoShaData
{
    /// <summary>
    /// For each kind-21 activity, takes the first type-21 gift whose IapId equals the activity id.
    /// If now is within [start, end) it returns that gift's result; otherwise break moves on to the
    /// next activity. With no live match it returns true, which keeps the popup closed.
    /// </summary>
    public bool IsBought()
    {
        DateTime now = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
        ServerConfig serverCfg = GameManager.gameManager.ServerCfg;
        for (int i = 0; i < serverCfg.DirectPurchaseActivities.Count; i++)
        {
            if (serverCfg.DirectPurchaseActivities[i].Kind != 21)
            {
                continue;
            }
            var data = FB_IapGift2Provider.Instance.GetData();
            foreach (var item in data)
            {
                var iapGift = item.Value;
                if(iapGift==null)
                    continue;
                if (iapGift.IapId != serverCfg.DirectPurchaseActivities[i].ActivityId || iapGift.Type != 21)
                {
                    continue;
                }
                // StartTime and EndTime go straight into DateTime as ticks, while now is built
                // from milliseconds times 10000.
                DateTime startTime = new DateTime(serverCfg.DirectPurchaseActivities[i].StartTime);
                DateTime endTime = new DateTime(serverCfg.DirectPurchaseActivities[i].EndTime);
                if (now >= startTime && now < endTime)
                {
                    // Only the first RMB id is used, and the same id keys both the RMB row and the
                    // reward row.
                    var rmbId = iapGift.GetRmbIdList(0);
                    var rmb = FB_RMBProvider.Instance.GetDataById(rmbId);
                    var iapGiftReward = FB_IapGiftReward2Provider.Instance.GetDataById(rmbId);
                    bool isBought = IsBought(iapGiftReward, rmb);
 
                    return isBought;
                }
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false when either row is null, when MDId is negative, or for refresh type -1 and
    /// unknown types. Types 1, 2 and 3 check a day, month or week counter; type 4 checks a lifetime
    /// count.
    /// </summary>
    public bool IsBought(FB_IapGiftReward2 vIapGiftReward, FB_RMB vRMB)
    {
        if (vIapGiftReward == null || vRMB == null) return false;

        bool isBought = false;
        int missionValue = -1;
        int refreshValue = -1;
        int limitValue = 0;
        int count = 0;
        switch (vIapGiftReward.RefreshType)
        {
            case -1:
                break;
            case 1:
                if (vRMB.MDId < 0)
                {
                    isBought = false;
                }
                else
                {
                    limitValue = vIapGiftReward.LimitValue;
                    // The stored value is compared as value / 100 against CheckRefreshTime applied
                    // to value / 1000. Only on a match does value % 100 count as purchases. For
                    // example, 123402 with a refresh result of 1234 gives count 2, which reaches a
                    // LimitValue of 2.
                    missionValue = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)vRMB.MDId);
                    refreshValue = TimeCheckHelp.CheckRefreshTime(missionValue / 1000, ERefreshType.DAY);
                    if (missionValue / 100 == refreshValue)
                    {
                        count = missionValue % 100;
                        if (count >= limitValue)
                        {
                            isBought = true;
                        }
                    }
                }
                break;
            case 2:
                if (vRMB.MDId < 0)
                {
                    isBought = false;
                }
                else
                {
                    limitValue = vIapGiftReward.LimitValue;
                    missionValue = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)vRMB.MDId);
                    refreshValue = TimeCheckHelp.CheckRefreshTime(missionValue / 1000, ERefreshType.MONTH);
                    if (missionValue / 100 == refreshValue)
                    {
                        count = missionValue % 100;
                        if (count >= limitValue)
                        {
                            isBought = true;
                        }
                    }
                }
                break;
            case 3:
                if (vRMB.MDId < 0)
                {
                    isBought = false;
                }
                else
                {
                    limitValue = vIapGiftReward.LimitValue;
                    missionValue = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)vRMB.MDId);
                    refreshValue = TimeCheckHelp.CheckRefreshTime(missionValue / 1000, ERefreshType.WEEK);
                    if (missionValue / 100 == refreshValue)
                    {
                        count = missionValue % 100;
                        if (count >= limitValue)
                        {
                            isBought = true;
                        }
                    }
                }
                break;
            case 4:
                if (vRMB.MDId < 0)
                {
                    isBought = false;
                }
                else
                {
                    limitValue = vIapGiftReward.LimitValue;
                    missionValue = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)vRMB.MDId);
                    // Type 4 uses the whole mission value as the count, with no refresh check.
                    count = missionValue;
                    if (count >= limitValue)
                    {
                        isBought = true;
                    }
                }
                break;
            default:
                break;
        }
        return isBought;
    }

    public void ShowXianShiMiaoShaUI()
    {
        // IsBought is read through the PlayerDataPool instance rather than this one.
        bool inAct = ActivityUtils.IsXianshiActOopen(2801, 21);
        if (inAct)
        {
            bool b = GameManager.gameManager.PlayerDataPool.XianShiMiaoShaData.IsBought();
            if (!b)
            {
                UIManager.ShowUI(816);
            }
        }
    }
}
