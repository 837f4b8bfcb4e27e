/*
 * Works out red-point (notification badge) state for many game activities from server config
 * times, player data pools, backpack counts and mission data values. Bool methods only answer
 * whether a badge is due and leave display to their callers. The void Check methods first test a
 * function-open bit, then ask a data object or a config table, add or remove an
 * ETopLeftRedPointType entry through AddOtherRedPoint or DelOtherRedPoint, and fire
 * Event_UpdateBottomMenuRedPoint so the bottom menu redraws. Many mission data values act as
 * counters or bit masks of claimed rewards. GetUnLockNum shares the m_suitItemsDict field as
 * scratch space with no other member here.
 */
using Games.GlobeDefine;
using Games.Item;
using Shark;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class UpAndRedPointManager
{
    public enum ESelectType
    {
        RedPoint,
        LevelMission,
        ItemMission,
    }
    private enum EStageType
    {
        Type_Opened,                                // 已开放
        Type_CanOpen,                               // 可开放
        Type_NoOpen,                                // 未开放
    }
    //检测是否可兑换物质
    public bool CheckXinWuDuiHuanShop()
    {
        var serverConfig = GameManager.gameManager.ServerCfg;
        // DateTime(long) counts ticks from 0001-01-01, so the server millisecond value is
        // multiplied by 10,000 ticks per millisecond; the comparison with the configured window is
        // only meaningful if both use that same zero point.
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
        if (curTime >= serverConfig.XinWuExchangeStartTime && curTime < serverConfig.XinWuExchangeEndTime)
        {
            //以兑换物质兑换状态
            var festivalShopInfos = GameManager.gameManager.PlayerDataPool.FestivalShopInfo6;
            var playerBackpack = GameManager.gameManager.PlayerDataPool.BackPack;
            var playerMissions = GameManager.gameManager.MissionManager.Missions;

            // Returns true at the first exchange entry that still has buys left and enough consume
            // items, so the order of entries does not affect the result.
            for (int i = 0; i < festivalShopInfos.Count; i++)
            {
                //兑换物品数量
                var itemCount = playerBackpack.GetItemCountByDataId(festivalShopInfos[i].ConsumItemId);

                //服务器记录的个数
                var serverRecordCount = festivalShopInfos[i].CanBuyNum - playerMissions.GetMissionDataById((EMissionDataId)(2460 + festivalShopInfos[i].ItemIndex - 1));
                // An entry is skipped when nothing is left to buy or the backpack holds too few
                // items, e.g. ConsumNum 3 with only 2 in the backpack.
                if (serverRecordCount <= 0 || festivalShopInfos[i].ConsumNum > itemCount)
                {

                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }
    //黑钻直购(黑钻卡任务奖励)
    public bool CheckBlackCardRewardsTask()
    {
        //检测代金卷奖励是否领取
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
        // Outside the ticket window the method returns false even if bonuses are waiting.
        if (curTime >= serverConfig.BlackCardTicketStartTime && curTime < serverConfig.BlackCardTicketEndTime)
        {
            //黑钻卡红点
            var data = GameManager.gameManager.PlayerDataPool.BlackCardData;
            if (data == null) { return false; }
            for (int i = 0; i < data.TicketBonus.Count; i++)
            {
                // A status of 1 on any ticket bonus is enough to light the badge.
                if (data.TicketBonus[i].Status == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }
    //祈福红点
    public bool CheckActivityPrayRedPoint()
    {
        return GameManager.gameManager.PlayerDataPool.ActivityPrayData.CheckChangeShopRedPoint();
    }
    public bool CheckBlackCardSevenDayCard()
    {
        //7天豪华奖励
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
        // Badge logic applies only inside the bonus window; missing card data also means no badge.
        if (curTime >= serverConfig.BlackCardBonusStartTime && curTime < serverConfig.BlackCardBonusEndTime)
        {
            //黑钻卡红点
            var data = GameManager.gameManager.PlayerDataPool.BlackCardData;
            if (data == null) { return false; }
            else if (data.VipCard)
            {
                // A VIP card holder is owed both a free and a paid bonus per login day, so either
                // list lagging lights the badge: with 3 login days, 3 free and 2 paid bonuses give
                // true.
                return data.FreeBonus.Count < data.LoginDays.Count || data.PayBonus.Count < data.LoginDays.Count;
            }
            else
            {
                return data.FreeBonus.Count < data.LoginDays.Count;
            }
        }
        else return false;
    }
    public bool CheckBlackCard()
    {
        // Short-circuit OR, so the seven-day check runs only when no ticket bonus is waiting.
        return CheckBlackCardRewardsTask() || CheckBlackCardSevenDayCard();
    }
    public bool CheckActivityDaZhiGouRedPointByBaseId(int baseId)
    {
        bool isOk = GameManager.gameManager.PlayerDataPool.ActivityDaZhiGouData.CheckActivityRedPointByBaseId(baseId);
        return isOk;
    }
    //检测鬼泽灵域
    public void CheckGZLYRedPoint()
    {
        // When the function-open bit is not set the method returns before touching the badge or
        // firing the event, so any badge already present stays as it was; the same pattern holds
        // for the other void Check methods below.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 601)) { return; }
        bool isOk = GameManager.gameManager.PlayerDataPool.GuiZeLingYuData.CanShowGuiZeLingYuRedPoint();
        if (isOk)
        {
            this.AddOtherRedPoint(ETopLeftRedPointType.Type_MaiDianGZLY);
        }
        else
        {
            this.DelOtherRedPoint(ETopLeftRedPointType.Type_MaiDianGZLY);
        }
        // Fired whether the badge was added or removed, so the bottom menu always reflects the
        // latest state.
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBottomMenuRedPoint, null);
    }
    //检测星辰迷宫面板
    public void CheckMaiDianStarSoul()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 602)) { return; }
        bool isOk = GameManager.gameManager.PlayerDataPool.MaiDianStarSoulPanelData.CheckMaiDianStarSoulRedPoint();
        if (isOk)
        {
            this.AddOtherRedPoint(ETopLeftRedPointType.Type_MaiDianStarSoul);
        }
        else
        {
            this.DelOtherRedPoint(ETopLeftRedPointType.Type_MaiDianStarSoul);
        }
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBottomMenuRedPoint, null);
    }
    //检测蓉耀
    public void CheckRongYaoAwake()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 596)) { return; }
        bool isOk = GameManager.gameManager.PlayerDataPool.m_AvatarData.CheckRongYaoAwakeRedPoint();
        if (isOk)
        {
            this.AddOtherRedPoint(ETopLeftRedPointType.Type_RongYaoAwake);
        }
        else
        {
            this.DelOtherRedPoint(ETopLeftRedPointType.Type_RongYaoAwake);
        }
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBottomMenuRedPoint, null);
    }
    //时装收集
    public void CheckCollectSuit()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 595)) { return; }
        // With no main player the method leaves the current badge and fires nothing.
        if (ObjManager.Instance.MainPlayer == null)
        {
            return;
        }
        bool isOk = false;
        for (int i = 0; i < GameManager.gameManager.PlayerDataPool.CollectSuitData.Suits.Count; i++)
        {
            FB_TaoZhuangBase suitBase = FB_TaoZhuangBaseProvider.Instance.GetDataById(GameManager.gameManager.PlayerDataPool.CollectSuitData.Suits[i].BaseID);
            if (suitBase != null)
            {
                bool isMeet = false;

                int unLockNum = GetUnLockNum(suitBase);
                // A negative SuitID means no tier of this suit is active yet, so the first tier
                // row BaseID * 100 + 1 is checked (BaseID 12 gives row 1201); otherwise the next
                // tier SuitID + 1 is checked.
                if (GameManager.gameManager.PlayerDataPool.CollectSuitData.Suits[i].SuitID < 0)
                {
                    int attrId = GameManager.gameManager.PlayerDataPool.CollectSuitData.Suits[i].BaseID * 100 + 1;
                    FB_TaoZhuangAttr attr = FB_TaoZhuangAttrProvider.Instance.GetDataById(attrId);
                    if (attr != null)
                    {
                        // The tier is reachable when the count of unlocked pieces meets the tier's
                        // required Quantity, e.g. 4 unlocked against a Quantity of 4.
                        if (unLockNum >= attr.Quantity)
                        {
                            isMeet = true;
                        }
                    }
                }
                else
                {
                    int attrId = GameManager.gameManager.PlayerDataPool.CollectSuitData.Suits[i].SuitID + 1;
                    FB_TaoZhuangAttr attr = FB_TaoZhuangAttrProvider.Instance.GetDataById(attrId);
                    if (attr != null)
                    {
                        if (unLockNum >= attr.Quantity)
                        {
                            isMeet = true;
                        }
                    }
                }
                // isOk is overwritten for each suit with a base row, but the loop breaks on the
                // first true, so the final value is true only if some suit can reach its next
                // tier.
                isOk = isMeet;
                if (isMeet)
                {
                    break;
                }
            }
        }
        if (isOk)
        {
            this.AddOtherRedPoint(ETopLeftRedPointType.Type_CollectSuit);
        }
        else
        {
            this.DelOtherRedPoint(ETopLeftRedPointType.Type_CollectSuit);
        }
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBottomMenuRedPoint, null);
    }
    /// <summary>
    /// Counts how many pieces of a suit the player has unlocked: collects up to seven item ids,
    /// each tagged with a slot number, and asks CollectSuitUILogic.IsUnlock for each.
    /// </summary>
    private int GetUnLockNum(FB_TaoZhuangBase suitBase)
    {
        // m_suitItemsDict is created lazily and cleared both before and after use, so no entries
        // leak between calls.
        if (m_suitItemsDict == null)
        {
            m_suitItemsDict = new Dictionary<int, int>();
        }
        m_suitItemsDict.Clear();
        // Slots 0 to 3 are the suit's shared items; -1 marks an empty slot and is left out of the
        // count.
        if (suitBase.GetItemIdList(0) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetItemIdList(0), 0);
        }
        if (suitBase.GetItemIdList(1) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetItemIdList(1), 1);
        }
        if (suitBase.GetItemIdList(2) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetItemIdList(2), 2);
        }
        if (suitBase.GetItemIdList(3) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetItemIdList(3), 3);
        }
        // Slots 4, 5 and 6 hold the hair, clothes and weapon ids chosen by the player's tab index
        // from GetTabDataIndexByMenPai.
        int PlayerMenPai = CollectSuitUILogic.GetTabDataIndexByMenPai();
        // Item ids across all seven slots must be distinct, since Dictionary.Add throws on a
        // repeated key.
        if (suitBase.GetMenPaiHairList(PlayerMenPai) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetMenPaiHairList(PlayerMenPai), 4);
        }
        if (suitBase.GetMenPaiClothesList(PlayerMenPai) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetMenPaiClothesList(PlayerMenPai), 5);
        }
        if (suitBase.GetMenPaiWeaponList(PlayerMenPai) != -1)
        {
            m_suitItemsDict.Add(suitBase.GetMenPaiWeaponList(PlayerMenPai), 6);
        }
        int unLockNum = 0;
        foreach (int key in m_suitItemsDict.Keys)
        {
            bool itemIsActive = CollectSuitUILogic.IsUnlock(key, m_suitItemsDict[key]);
            if (itemIsActive)
            {
                unLockNum += 1;
            }
        }
        m_suitItemsDict.Clear();
        return unLockNum;
    }
    //判断宿命是否有解锁红点
    public void CheckDestinyBloodRedPoint()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 519)) { return; }
        bool isOk = DestinyUI_Blood.IsMeetCondition();
        if (isOk)
        {
            this.AddOtherRedPoint(ETopLeftRedPointType.Type_DestinyBlood);
        }
        else
        {
            this.DelOtherRedPoint(ETopLeftRedPointType.Type_DestinyBlood);
        }
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBottomMenuRedPoint, null);
    }

    //龙魂试炼
    public void CheckLongHunRedPoint()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.m_FunctionOpen, 605)) { return; }
        bool isOk = GameManager.gameManager.PlayerDataPool.LongHunData.CanShowLongHunRedPoint();
        if (isOk)
        {
            this.AddOtherRedPoint(ETopLeftRedPointType.Type_LongHun);
        }
        else
        {
            this.DelOtherRedPoint(ETopLeftRedPointType.Type_LongHun);
        }
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBottomMenuRedPoint, null);
    }
    //合服消费冲榜
    public bool CheckMergeRankRedPointByBaseId(int baseId)
    {
        bool isOk = GameManager.gameManager.PlayerDataPool.MergeConsumeRankData.CheckMergeRankRedPoint(baseId);
        return isOk;
    }
    public bool NewRechRedPoint(int baseId)
    {
        bool isOk = GameManager.gameManager.PlayerDataPool.NewRechargeDate.NewRechargeRedPoint(baseId);
        return isOk;
    }
    public bool CheckActivityZaDanRedPoint()
    {
        return GameManager.gameManager.PlayerDataPool.ActivityZaDanData.CheckActivityEggRedPoint();
    }
    public bool CheckActivityAppleRedPoint()
    {
        return GameManager.gameManager.PlayerDataPool.ActivityZaDanData.CheckActivityAppleRedPoint();
    }
    //百万基金
    public bool BaiWanJiJieRedPoint()
    {
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
        // TimeSpan.Days gives whole days truncated toward zero, so 2 days 20 hours after the start
        // gives 2.
        int offset = (curTime - serverConfig.BaiWanJiJieStartTime).Days;
        int missionId;
        if (offset < 0 || offset > 5)
        {
            return false;
        }
        else
        {
            // Each day maps to its own mission data id: day 0 reads 2702 and day 2 reads 2704; day
            // 5 gives 2707, which is outside 2702..2706, so only days 0 to 4 can light the badge.
            missionId = 2702 + offset;
            if (missionId < 2702 || missionId > 2706)
            {
                return false;
            }
            else if (GetMissionMD((EMissionDataId)missionId) == 1)
            {
                return true;
            }
            else return false;
        }
    }
    public bool BaiWanJiJieRedPoint2()
    {
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
        int offset = (curTime - serverConfig.BaiWanJiJieStartTime2).Days;
        int missionId;
        if (offset < 0 || offset > 5)
        {
            return false;
        }
        else
        {
            // Same scheme as BaiWanJiJieRedPoint on a second start time: day 0 reads 2713, and day
            // 5 gives 2718, which fails the range check.
            missionId = 2713 + offset;
            if (missionId < 2713 || missionId > 2717)
            {
                return false;
            }
            else if (GetMissionMD((EMissionDataId)missionId) == 1)
            {
                return true;
            }
            else return false;
        }
    }
    //举报红点
    public bool JuBaoRedPoint()
    {
        bool isPen = GameManager.gameManager.PlayerDataPool.JubaoData.IsPenRedPoint();
        bool isFuDai = GameManager.gameManager.PlayerDataPool.JubaoData.IsFuDaiRedPoint();
        // Non-short-circuit OR, so both JubaoData checks always run.
        return isPen | isFuDai;
    }
    //VIP特权礼包红点
    public bool CheckVIPHaoLiRedPoint()
    {
        var data = GameManager.gameManager.PlayerDataPool.VipHaoliData;
        if (data == null) return false;
        // Only stages below CurrentStage are examined, and the scan stops at the first null stage.
        for (int i = 0; i < data.CurrentStage; i++)
        {
            if (data.Data[i] == null)
            {
                break;
            }
            int completeTaskNum = 0;
            for (int j = 0; j < data.Data[i].TaskList.Count; j++)
            {
                if (j >= data.Data[i].TaskList.Count)
                {
                    break;
                }
                // Status 1 on any task lights the badge at once; status 2 is counted as complete.
                if (data.Data[i].TaskList[j].Status == 1)
                {
                    return true;
                }
                if (data.Data[i].TaskList[j].Status == 2)
                {
                    completeTaskNum++;
                }
            }

            // A stage whose tasks are all status 2 but whose Reward flag is still false lights the
            // badge, e.g. 3 of 3 complete; a stage with an empty task list also matches, since 0
            // equals 0.
            if (completeTaskNum == data.Data[i].TaskList.Count && data.Data[i].Reward == false)
            {
                return true;
            }
        }
        return false;
    }
    //充级福利
    public bool ChongJiGiftRedPoint()
    {
        var All = FB_ChongJiGiftProvider.Instance.ListData;
        for (int i = 0; i < All.Count; i++)
        {
            if (HasBuyAndNoGet(All[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Bought-but-unclaimed test for one table row: bit MDIndex of mission data 2803 marks a
    /// claimed reward, and the purchase count is read from the mission data id named by the row's
    /// RMB entry.
    /// </summary>
    bool HasBuyAndNoGet(FB_ChongJiGift vTab)
    {
        var get = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)2803);//领取
        // With MDIndex 2 the mask is 4; a stored value of 5 (binary 101) has that bit set, so the
        // reward counts as claimed and the result is false.
        bool IsGetReward = (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)2803) & (1 << vTab.MDIndex)) == 0;

        int n = 0;
        // A row with RmbId 0 or less, or with no RMB entry, keeps n at 0 and can never light the
        // badge.
        if (vTab.RmbId > 0)
        {
            var rmb = FB_RMBProvider.Instance.GetDataById(vTab.RmbId);
            if (rmb != null)
            {
                n = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)rmb.MDId);//购买
            }
        }
        bool HasBuy = n > 0;
        return HasBuy && IsGetReward;
    }
    public bool NewFirstRedPoimt()
    {
        // Looks at the three activity gift rows 700, 701 and 702.
        for (int i = 0; i < 3; i++)
        {
            if (BuyNoGet(i)) return true;
        }
        return false;
    }
    bool BuyNoGet(int index)
    {
        var tab = FB_OperationActivityGiftProvider.Instance.GetDataById(700 + index);
        if (tab == null) return false;

        bool HasBuy = false;
        int MDId = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)470);
        // Row 700 counts as bought once the shared value in mission data 470 is above zero; the
        // others need that value to reach their Param, e.g. Param 3 needs at least 3.
        if (tab.ID == 700)
        {
            HasBuy = (MDId > 0);
        }
        else
        {
            HasBuy = MDId >= tab.Param;
        }
        // Claimed flags in mission data 2802 start at bit 1, so index 0 tests mask 2 and index 2
        // tests mask 8.
        bool IsGetReward = ((GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)2802) & (1 << (index + 1))) == 0);

        bool HasBuyAndNoGet = HasBuy && IsGetReward;
        return HasBuyAndNoGet;
    }

    //元宝投资
    public bool CheckYuanBaoTouZiAllTaken()
    {
        int missionTypeId = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)1017);
        // A stored value of 0 is treated as type 3 before the table lookup.
        if (missionTypeId == 0)//零元版
            missionTypeId = 3;
        var missionType = FB_SYHYuanBaoInvestTypeProvider.Instance.GetDataById(missionTypeId);
        if (missionType == null)
        {
            return false;
        }
        var missionList = FB_SYHYuanBaoInvestProvider.Instance.ListData;
        var curList = new List<FB_SYHYuanBaoInvest>(); ;
        for (int i = 0; i < missionList.Count; ++i)
        {
            // Entry IDs pack the type into the hundreds and the task into the last two digits: ID
            // 305 is type 3, task 5.
            if (missionList[i].ID / 100 == missionTypeId)
                curList.Add(missionList[i]);
        }

        int count = 0;
        for (int i = 0; i < curList.Count; ++i)
        {
            if (curList[i].ID / 100 == missionTypeId && GetYuanBaoInvest(curList[i].ID % 100))
                ++count;
        }
        // True only when no entry of the current type passes GetYuanBaoInvest, including when the
        // type has no entries.
        return count == 0;
    }

    public bool IsYuanBaoInvestOpen2(bool IsRed = false)
    {
        int currentLv = GameManager.gameManager.PlayerDataPool.AttrData.Level;
        // Below level 100 the answer is always false; at exactly 100 it is always true; above 100
        // it depends on IsCanYuanBaoInvest.
        if (currentLv < 100)
        {
            return false;
        }
        bool extra = IsCanYuanBaoInvest();
        if (currentLv > 100)
        {
            if (!extra)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsCanYuanBaoInvest()
    {
        int missionTypeId = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)1017);
        var missionType = FB_SYHYuanBaoInvestTypeProvider.Instance.GetDataById(missionTypeId);
        // A stored type with no table row, or any type other than 3, is reported as able to invest
        // without checking entries.
        if (missionType == null)
        {
            return true;
        }
        if (missionTypeId != 3)
        {
            return true;
        }
        var missionList = FB_SYHYuanBaoInvestProvider.Instance.ListData;
        // For type 3, true as soon as one of its entries passes GetYuanBaoInvest for its two-digit
        // task number.
        for (int i = 0; i < missionList.Count; ++i)
        {
            if (missionList[i].ID / 100 == missionTypeId)
            {
                int curLv = GameManager.gameManager.PlayerDataPool.AttrData.Level;
                int taskId = missionList[i].ID % 100;
                if (GetYuanBaoInvest(taskId))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
