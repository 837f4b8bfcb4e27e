/*
 * ServerConfig stores the activity windows, base ids and open date that the menu code reads, and
 * Apply fills it from a GC_ServerConfig packet. Apply matches each named value to a public field
 * by reflection. It turns the raw long into DateTime ticks, a bool (nonzero is true) or an int,
 * depending on the field's type. It then replaces the recharge list, the treasure-bowl window and
 * the closed ids, and sets Received. ActivityUtils.ServerOpenDay reads ServerOpenDate, and
 * GameMenuUILogicBase.Awake reads Received.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;

/// <summary>
/// The activity windows and ids the server configures for the main screen's menus. Sent at enter
/// game and on change (GC_ServerConfig); a window not sent stays closed (DateTime.MinValue).
/// </summary>
public partial class ServerConfig
{
    /// <summary>
    /// Apply never resets these fields, so one keeps its last value until a packet names it again.
    /// A field never sent stays DateTime.MinValue; for ServerOpenDate that makes ServerOpenDay
    /// return 0.
    /// </summary>
    public DateTime
        AcRedBagEnd, AcRedBagStart, AcWGQiBaoEndTime, AcWGQiBaoStartTime, ActivityAllPeopleEnd, ActivityAllPeopleStart,
        ActivityAppleEndTime, ActivityAppleStartTime, ActivityEggEndTime, ActivityEggStartTime, ActivityFireWorksEnd, ActivityFireWorksStart,
        ActivityPrayEndTime, ActivityPrayStartTime, ActivityRankEnd, ActivityRankStart, ActivityRechargeEnd, ActivityRechargeStart,
        ActivityTreasureHuntEnd, ActivityTreasureHuntStart, BaiWanJiJieEndTime, BaiWanJiJieEndTime2, BaiWanJiJieStartTime, BaiWanJiJieStartTime2,
        BlackCardBonusEndTime, BlackCardBonusStartTime, BlackCardTicketEndTime, BlackCardTicketStartTime, CardRankActivityContinueTime, CardRankActivityStartTime,
        CardTreasureHuntEndTime, CardTreasureHuntStartTime, ChickenLittleEndTime, ChickenLittleStartTime, DailyRechargeEnd, DailyRechargeStart,
        ExpAddEndTime, ExpAddEndTime2, ExpAddStartTime, ExpAddStartTime2, FesCarnivalEndTime, FesCarnivalStartTime,
        FesRandomShopEndTime, FesRandomShopStartTime, FestivalDropEnd, FestivalDropEnd2, FestivalDropEnd3, FestivalDropStart,
        FestivalDropStart2, FestivalDropStart3, FestivalMonsterEnd, FestivalMonsterStart, FestivalShopEnd, FestivalShopEnd2,
        FestivalShopEnd3, FestivalShopStart, FestivalShopStart2, FestivalShopStart3, FestivalSignInEnd, FestivalSignInEnd2,
        FestivalSignInStart, FestivalSignInStart2, GreetingCardEndTime, GreetingCardStartTime, IapGiftEndTime, JianBaoGeEndTime,
        JianBaoGeStartTime, JuBaoPenEndTime, JuBaoPenStartTime, LevelRewardEnd, LevelRewardStart, LingYuanGouEnd,
        LingYuanGouStart, LuckyRollEndTime, LuckyRollStartTime, MarryPerfectLoverEnd, MarryPerfectLoverStart, MergeExpAddStartTime,
        MergeReChargeEndTime, MergeReChargeStartTime, MergeSignInEndTime, MergeSignInStartTime, MergeTotalRechargeEndTime, MergeTotalRechargeStartTime,
        MergeTouZiEndTime, MergeTouZiStartTime, MergeXianShiQiangGouEndTime, MergeXianShiQiangGouStartTime, NewIapGiftEndTime, NiuDanJiEndTime,
        NiuDanJiStartTime, OneConsumeEndTime, OneConsumeStartTime, OneRechargeEndTime, OneRechargeStartTime, PetExpCriticalEndTime,
        PetExpCriticalStartTime, QiYuanBaoGeEndTime, QiYuanBaoGeStartTime, ServerOpenDate, StarWishEndTime, StarWishStartTime,
        TianXingBaoGeEndTime, TianXingBaoGeStartTime, TotalConsumeEndTime, TotalConsumeStartTime, TotalRechargeEndTime, TotalRechargeStartTime,
        TreasureHuntEndTime, TreasureHuntStartTime, TreasurePlaceEndTime, TreasurePlaceStartTime, WorldCupBeginTime, WorldCupEndTime,
        WorldCupNotActiveTime, XianShiQiangGouEndTime, XianShiQiangGouOpenTime, YunGouEndTime, YunGouStartTime, ZhuTianBaoLunEndTime,
        ZhuTianBaoLunStartTime, MergeExpAddEndTime, ChongJiGiftStartTime, ChongJiGiftEndTime;
    /// <summary>
    /// These stay 0 until a packet names them, and like the times they keep their last value
    /// between packets.
    /// </summary>
    public int
        AcRedBagId, AcWGQiBaoBaseId, ActivityTreasureHuntId, AllPeopleActivityBaseId, ChickenLittleId, ExpAddActivityId,
        ExpAddActivityId2, FesCarnicalActBaseId, FesDropActivityBaseId, FesDropActivityBaseId2, FesDropActivityBaseId3, FesMonsterActivityBaseId,
        FesRandomShopActivityBaseId, FesShopActivityBaseId, FesShopActivityBaseId2, FesShopActivityBaseId3, FireWorkActivityBaseId, GreetingCardId,
        JianActivityBaseId, JiuTianActivityBaseId, JuBaoPenId, NiuDanJiActivityBaseId, OneConsumeActivityBaseId, OneRechargeActivityBaseId,
        RankActivityBaseId, RechargeActivityBaseId, SignInActivityBaseId, SignInActivityBaseId2, StarWishId, TianXingActivityBaseId,
        TotalConsumeActivityBaseId, TotalRechargeActivityBaseId, XianShiActivityBaseId;
    /// <summary>New-recharge activities; StartTime/EndTime in ticks.</summary>
    public List<SMDNewRechargeActivity> NewRechargeActivities;
    /// <summary>The treasure-bowl window in ticks; null when none.</summary>
    public SMDNewRechargeActivity JuBaoPen;
    /// <summary>Activity ids switched off by the server (Utils.IsActCanOpen).</summary>
    public List<int> ClosedActivityIds = new List<int>();
    /// <summary>The server has sent its configuration.</summary>
    public bool Received;

    /// <summary>Takes the packet's values: times (ticks) and numbers by field name.</summary>
    public void Apply(GC_ServerConfig packet)
    {
        // Values are applied in packet order, so if one name comes twice, the later value wins.
        foreach (SMDConfigValue v in packet.Values)
        {
            // The lookup needs the exact, case-sensitive name of a public field. For example,
            // "ServerOpenDate" matches, while a lowercase spelling or a property name finds
            // nothing.
            FieldInfo f = typeof(ServerConfig).GetField(v.Name);
            // An unknown name is logged and skipped, and the rest of the packet is still applied.
            if (f == null) { LogModule.ErrorLog("ServerConfig: no field " + v.Name); continue; }
            // The long is read as ticks, so a value of 0 becomes DateTime.MinValue, which callers
            // treat as a closed or unset window.
            if (f.FieldType == typeof(DateTime)) f.SetValue(this, new DateTime(v.Value));
            else if (f.FieldType == typeof(bool)) f.SetValue(this, v.Value != 0);
            else f.SetValue(this, (int)v.Value);
        }
        // Assigned by reference on every Apply rather than merged, so whatever the packet carries,
        // null included, becomes the new value.
        NewRechargeActivities = packet.NewRechargeActivities;
        JuBaoPen = packet.JuBaoPen;
        // This replaces the initial empty list with the packet's list, which Utils.IsActCanOpen
        // then consults.
        ClosedActivityIds = packet.ClosedActivityIds;
        // Set only after every field is written. GameMenuUILogicBase.Awake copies this flag, and a
        // menu built before it is true treats its first Refresh as recording the "new" flags
        // without playing first-show tweens.
        Received = true;
    }
}
