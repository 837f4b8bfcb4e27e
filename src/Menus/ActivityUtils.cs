using System;
using System.Collections.Generic;
using Shark;

/// <summary>How an activity's open/end time values read: Day HHMM, Week weekday*10000+HHMM (Monday 1..Sunday 7), Month day*10000+HHMM, OpenServerDay day-of-server*10000+HHMM.</summary>
public enum ETimeType
{
    Day = 0,
    Week = 1,
    Month = 2,
    OpenServerDay = 3,
}

public enum ERefreshType
{
    DAY = 0,
    WEEK = 1,
    MONTH = 2,
    ERefreshType_Day = DAY,
}

/// <summary>Time checks against the server time.</summary>
public class TimeCheckHelp
{
    public static readonly TimeCheckHelp Instance = new TimeCheckHelp();

    public static DateTime Now { get { return new DateTime(ServerTimeHelper.CurServerTime * 10000); } }

    /// <summary>A time kept as seconds since 1970 (mission data); 0 or less: DateTime.MinValue.</summary>
    public static DateTime GetTime(int seconds)
    {
        return seconds <= 0 ? DateTime.MinValue : new DateTime(1970, 1, 1).AddSeconds(seconds);
    }

    /// <summary>The current period's number (days since 2000, weeks, or yyyymm): storedDay when still in the same period, else the new one.</summary>
    public static int CheckRefreshTime(int storedDay, ERefreshType type)
    {
        DateTime now = Now;
        int days = (int)(now.Date - new DateTime(2000, 1, 1)).TotalDays;
        switch (type)
        {
            case ERefreshType.WEEK: return days / 7;
            case ERefreshType.MONTH: return now.Year * 100 + now.Month;
            default: return days;
        }
    }

    /// <summary>The value's moment within the current day, week, month or server-open period; false when it is not today.</summary>
    private static bool TodayAt(ETimeType type, int value, out DateTime at)
    {
        DateTime now = Now;
        int hhmm = type == ETimeType.Day ? value : value % 10000, day = value / 10000;
        at = now.Date.AddHours(hhmm / 100).AddMinutes(hhmm % 100);
        switch (type)
        {
            case ETimeType.Week: return day == (now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek);
            case ETimeType.Month: return day == now.Day;
            case ETimeType.OpenServerDay: return day == ActivityUtils.ServerOpenDay();
            default: return true;
        }
    }

    public bool IsTrigger_BeginTime(ETimeType type, int value)
    {
        DateTime at;
        return TodayAt(type, value, out at) && Now >= at;
    }

    public bool IsTrigger_EndTime(ETimeType type, int value)
    {
        DateTime at;
        return TodayAt(type, value, out at) && Now < at;
    }

    /// <summary>Seconds until the value's moment today (0 when past or not today).</summary>
    public static int SecondsTo(ETimeType type, int value)
    {
        DateTime at;
        return TodayAt(type, value, out at) && at > Now ? (int)(at - Now).TotalSeconds : 0;
    }
}

/// <summary>The activity bar's checks on a FB_ActivityBase row.</summary>
public static class ActivityUtils
{
    /// <summary>The other world's function bit.</summary>
    public const int OTHER_WORLD_FUNCTION_BIT = 530;

    private static PlayerData Player { get { return GameManager.gameManager.PlayerDataPool; } }

    /// <summary>Day of the server (1 the day it opened).</summary>
    public static int ServerOpenDay()
    {
        DateTime open = GameManager.gameManager.ServerCfg.ServerOpenDate;
        return open == DateTime.MinValue ? 0 : (int)(TimeCheckHelp.Now.Date - open.Date).TotalDays + 1;
    }

    /// <summary>The row may be shown: the player has its level and its function bit (when it names one).</summary>
    public static bool CanInsertActivity(FB_ActivityBase row)
    {
        return row != null && Player.AttrData.Level >= row.ShowLevel
            && (row.FunctionBaseID <= 0 || BitOperator.GetBitFlag(Player.FunctionOpen, row.FunctionBaseID));
    }

    /// <summary>True in the server's first three days; dayNo and nDay are the server's day.</summary>
    public static bool SeverOpenedThreeDay(out int dayNo, out int nDay)
    {
        nDay = dayNo = ServerOpenDay();
        return nDay >= 1 && nDay <= 3;
    }

    public static bool IsOpenOtherWorldFunc()
    {
        return BitOperator.GetBitFlag(Player.FunctionOpen, OTHER_WORLD_FUNCTION_BIT);
    }

    /// <summary>The activity is fixed to a day of the server's opening days.</summary>
    public static bool SeverOpenedFixedAct(FB_ActivityBase row)
    {
        return row.OpenTimeType == (int)ETimeType.OpenServerDay;
    }

    /// <summary>The activity is switched on, the player has its level, and one of today's windows has not ended.</summary>
    public static bool IsCanJoinActivity(int activityId)
    {
        FB_ActivityBase row = FB_ActivityBaseProvider.Instance.GetDataById(activityId);
        if (row == null || !Utils.IsActCanOpen(activityId) || Player.AttrData.Level < row.ShowLevel) return false;
        return GetTodayEndSeconds(row) > 0;
    }

    /// <summary>Seconds to the end of the row's window that is open now or later today (the longest), 0 when none.</summary>
    public static int GetTodayEndSeconds(FB_ActivityBase row)
    {
        ETimeType type = row.ActivityType == 2 ? (row.OpenTimeType == (int)ETimeType.OpenServerDay ? ETimeType.OpenServerDay : ETimeType.Week) : (ETimeType)row.OpenTimeType;
        int best = 0;
        for (int i = 0; i < row.OpenTimeListLength; i++)
        {
            if (row.GetOpenTimeList(i) == -1) continue;
            best = Math.Max(best, TimeCheckHelp.SecondsTo(type, row.GetEndTimeList(i)));
        }
        return best;
    }

    /// <summary>A flash-sale style activity: its group (21, 23, 25, 26) is open with this base id.</summary>
    public static bool IsXianshiActOopen(int actBaseId, int group)
    {
        ActivityTimeManager mgr = Player.ActivityTimeManager;
        return mgr.GetOpenActivityByGroup(group) && mgr.GetActivityABId(group) == actBaseId;
    }
}

/// <summary>Server-timed activities by group: the open one's base id and window (GC_ServerConfig.ActivityTimes).</summary>
public partial class ActivityTimeManager
{
    private readonly List<SMDActivityTime> m_Times = new List<SMDActivityTime>();

    /// <summary>The server config's windows replace only the entries it carries (a running flash sale from GC_RedPayConfig stays).</summary>
    public void SetActivityTimes(List<SMDActivityTime> times)
    {
        if (times != null) AddActivityTimes(times);
    }

    private SMDActivityTime GetOpen(Predicate<SMDActivityTime> match)
    {
        long now = TimeCheckHelp.Now.Ticks;
        return m_Times.Find(t => match(t) && now >= t.StartTime && now < t.EndTime);
    }

    public bool GetOpenActivityByGroup(int group) { return GetOpen(t => t.Group == group) != null; }

    public int GetActivityABId(int group)
    {
        SMDActivityTime t = GetOpen(x => x.Group == group);
        return t != null ? t.ABId : -1;
    }

    public bool IsOpenByABId(int abId) { return GetOpen(t => t.ABId == abId) != null; }
}

/// <summary>Direct-purchase activities (2101-2150): open by their window; bought when the purchase limit is reached.</summary>
public class ActivityDaZhiGouData
{
    public readonly HashSet<int> BoughtIds = new HashSet<int>();
    public bool IsOpenActivityByBaseId(int baseId) { return GameManager.gameManager.PlayerDataPool.ActivityTimeManager.IsOpenByABId(baseId); }
    public bool IsBought(int baseId) { return BoughtIds.Contains(baseId); }
}

/// <summary>Merged-server consume ranks (3201-3210): open by their window.</summary>
public class MergeConsumeRankData
{
    public bool IsOpenActivityByBaseId(int baseId) { return GameManager.gameManager.PlayerDataPool.ActivityTimeManager.IsOpenByABId(baseId); }
}

/// <summary>Limited special-discount bags.</summary>
public static class LimitSpecialDiscount
{
    /// <summary>On sale from server day OpenDay for LastDays days.</summary>
    public static bool CheckOpenState(FB_TimeLimitBag bag)
    {
        int day = ActivityUtils.ServerOpenDay();
        return bag != null && day >= bag.OpenDay && day < bag.OpenDay + bag.LastDays;
    }
}
