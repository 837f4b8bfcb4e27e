/*
 * Holds the player's VIP invest state as plain properties and derives date-based values from it.
 * VIPInvestStartTime is read as a day packed into one integer, year*10000 + month*100 + day. It is
 * compared with the current server day to find whether the invest is still active, the day within
 * a 7-day cycle and the cycle number. Two list methods filter the FB_VIPInvestReward config rows,
 * one by player level and one by RefreshType, and each sorts its result by DayNum ascending.
 */
using System.Collections.Generic;
using Shark;
using System;

public class VIPInvestData
{
    public int VIPInvestStartTime { get; set; }

    public int VIPInvestType { get; set; }

    public int InvestTags { get; set; }

    public int RefreshType { get; set; }

    public int ResidueInvestDays { get; set; }

    //清除
    public void Clear()
    {
        VIPInvestStartTime = 0;
        VIPInvestType = 0;
        InvestTags = 0;
        RefreshType = 0;
        ResidueInvestDays = 0;
    }

    public bool IsHaveVIPInvest()
    {
        // A start value of zero or below means there is no invest.
        if (this.VIPInvestStartTime > 0)
        {
            DateTime beginDate = new DateTime(this.VIPInvestStartTime / 10000, this.VIPInvestStartTime % 10000 / 100, this.VIPInvestStartTime % 100);
           
      
            // Type 0 lasts 28 days from the start and any other type lasts 7 days.
            DateTime endDate = 0 == VIPInvestType ? beginDate.AddDays(28) : beginDate.AddDays(7);

            //检测是否到期
            DateTime time = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
            // CurServerTime is multiplied by 10000 to become DateTime ticks, so it is taken as
            // milliseconds since DateTime's zero point. Both days are then packed as
            // year*10000+month*100+day so they compare as plain integers.
            int curServerTime = time.Year * 10000 + time.Month * 100 + time.Day;

            int endTime = endDate.Year * 10000 + endDate.Month * 100 + endDate.Day;
            // Active only while today is strictly before the end day, so on the end day itself
            // this returns false.
            if (curServerTime < endTime)  //代表没过期
            {
                return true;
            }
        }

        return false;
    }

    public int GetDayTags()
    {
        if (this.VIPInvestStartTime > 0)
        {
            DateTime beginDate = new DateTime(this.VIPInvestStartTime / 10000, this.VIPInvestStartTime % 10000 / 100, this.VIPInvestStartTime % 100);

            DateTime curServerTime = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
            // The time of day is dropped so the difference counts whole days.
            DateTime curDay = new DateTime(curServerTime.Year, curServerTime.Month, curServerTime.Day);

            TimeSpan d1 = new TimeSpan(beginDate.Ticks);
            TimeSpan d2 = new TimeSpan(curDay.Ticks);
            // Duration makes the difference non-negative, so a start day in the future counts the
            // same as one in the past.
            TimeSpan d3 = d2.Subtract(d1).Duration();
            int days = d3.Days;

            // Example: 15 days after the start gives 15 % 7 = 1. A return of -1 means there is no
            // invest.
            return days % 7;
        }
        else return -1;
    }

    public int GetZhouQi()
    {
        if (this.VIPInvestStartTime > 0)
        {
            DateTime beginDate = new DateTime(this.VIPInvestStartTime / 10000, this.VIPInvestStartTime % 10000 / 100, this.VIPInvestStartTime % 100);

            DateTime curServerTime = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
            DateTime curDay = new DateTime(curServerTime.Year, curServerTime.Month, curServerTime.Day);
            TimeSpan d1 = new TimeSpan(beginDate.Ticks);
            TimeSpan d2 = new TimeSpan(curDay.Ticks);
            TimeSpan d3 = d2.Subtract(d1).Duration();
            int days = d3.Days;
            // Counts 7-day cycles starting from 1. For example, 15 days gives 15 / 7 + 1 = 3, and
            // days 0 to 6 give 1.
            return days / 7 + 1;
        }
        else return -1;
    }

    public List<FB_VIPInvestReward> GetNoOpenGiftList()
    {
        List<FB_VIPInvestReward> list = new List<FB_VIPInvestReward>();

        List<FB_VIPInvestReward> refDataList = FB_VIPInvestRewardProvider.Instance.ListData;
        for (int i = 0; i < refDataList.Count; i++)
        {
            FB_VIPInvestReward refDataInfo = refDataList[i];
            // A MaxLvlLimit of -1 leaves the range open above. Otherwise both level bounds are
            // inclusive.
            if (refDataInfo.MaxLvlLimit == -1)
            {

                if (GameManager.gameManager.PlayerDataPool.AttrData.Level >= refDataInfo.MinLvlLimit)
                    list.Add(refDataInfo);
            }
            else
            {
                if (refDataInfo.MinLvlLimit <= GameManager.gameManager.PlayerDataPool.AttrData.Level && GameManager.gameManager.PlayerDataPool.AttrData.Level <= refDataInfo.MaxLvlLimit)
                {
                    list.Add(refDataInfo);
                }
            }
        }

        // Subtracting DayNum values orders the rows by DayNum ascending.
        list.Sort((left, right) => left.DayNum - right.DayNum);

        return list;
    }

    /// <summary>
    /// 获取特惠礼包列表，按当前刷新模式找出对应等级的礼包
    /// </summary>
    /// <returns></returns>
    public List<FB_VIPInvestReward> GetCurGiftList()
    {
        List<FB_VIPInvestReward> list = new List<FB_VIPInvestReward>();

        List<FB_VIPInvestReward> refDataList = FB_VIPInvestRewardProvider.Instance.ListData;
        // A RefreshType of 0 is treated as 1. Values 1 to 10 keep only rows with the same
        // RefreshType, and any other value yields an empty list.
        for (int i = 0; i < refDataList.Count; i++)
        {
            FB_VIPInvestReward refDataInfo = refDataList[i];
            //根据刷新模式设置进行设置

            if (RefreshType == 0 || RefreshType == 1)
            {//1级
                if (refDataInfo.RefreshType == 1)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 2)
            {//30级
                if (refDataInfo.RefreshType == 2)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 3)
            {//70级
                if (refDataInfo.RefreshType == 3)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 4)
            {//80级
                if (refDataInfo.RefreshType == 4)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 5)
            {//90级
                if (refDataInfo.RefreshType == 5)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 6)
            {//100级
                if (refDataInfo.RefreshType == 6)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 7)
            {//130级
                if (refDataInfo.RefreshType == 7)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 8)
            {//160级
                if (refDataInfo.RefreshType == 8)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 9)
            {
                if (refDataInfo.RefreshType == 9)
                    list.Add(refDataInfo);
            }
            else if (RefreshType == 10)
            {
                if (refDataInfo.RefreshType == 10)
                    list.Add(refDataInfo);
            }
        }

        list.Sort((left, right) => left.DayNum - right.DayNum);

        return list;
    }
}
