/*
 * Each non-null part of a GC_SyncRedPointData packet replaces the matching PlayerData field whole,
 * and a part the packet leaves null keeps the value from an earlier packet. The small holder
 * classes and extension methods keep no state of their own. On every call they read PlayerData
 * through GameManager.gameManager, so a dot reflects the latest packet as soon as Execute has
 * stored it. RedPointFlags and CollectSuitData start as empty objects, while BlackCardData and
 * VipHaoliData stay null until a packet carries them.
 */
using System.Collections.Generic;
using Games.LogicObj;
using Games.Player;
using ProtoBuf;

// The red-dot data UpAndRedPointManager reads: the server sends it at enter game and on
// change (GC_SyncRedPointData); each holder answers its dot from what the server sent.

[ProtoContract] public class SMDFestivalShopInfo
{
    [ProtoMember(1)] public int ConsumItemId;
    [ProtoMember(2)] public int CanBuyNum;
    [ProtoMember(3)] public int ItemIndex;
    [ProtoMember(4)] public int ConsumNum;
}

[ProtoContract] public class SMDStatusUnit { [ProtoMember(1)] public int Status; }

/// <summary>Black-diamond card: ticket bonuses (Status 1 claimable), the VIP card, the free and paid daily bonuses taken and the login days.</summary>
[ProtoContract] public class BlackCardData
{
    /// <summary>
    /// Each entry's Status is read per ticket bonus, and Status 1 means that bonus can be claimed.
    /// </summary>
    [ProtoMember(1)] public List<SMDStatusUnit> TicketBonus = new List<SMDStatusUnit>();
    [ProtoMember(2)] public bool VipCard;
    [ProtoMember(3)] public List<int> FreeBonus = new List<int>();
    [ProtoMember(4)] public List<int> PayBonus = new List<int>();
    [ProtoMember(5)] public List<int> LoginDays = new List<int>();
}

/// <summary>A VIP privilege stage: its tasks (Status 1 claimable, 2 claimed) and whether the stage reward is taken.</summary>
[ProtoContract] public class VipHaoliStage
{
    [ProtoMember(1)] public List<SMDStatusUnit> TaskList = new List<SMDStatusUnit>();
    [ProtoMember(2)] public bool Reward;
}

[ProtoContract] public class VipHaoliData
{
    [ProtoMember(1)] public int CurrentStage;
    /// <summary>
    /// Data copies this list into a new array of length Max(CurrentStage, Stages.Count), and any
    /// slot past the sent stages is null. For example, with CurrentStage 3 and two stages sent,
    /// Data has length 3 and Data[2] is null.
    /// </summary>
    [ProtoMember(2)] public List<VipHaoliStage> Stages = new List<VipHaoliStage>();
    /// <summary>Stage i, or null past the stages sent.</summary>
    public VipHaoliStage[] Data { get { VipHaoliStage[] stages = new VipHaoliStage[System.Math.Max(CurrentStage, Stages.Count)]; Stages.CopyTo(stages); return stages; } }
}

/// <summary>A collected suit: its base id and the tier reached (SuitID, -1 none).</summary>
[ProtoContract] public class CollectSuitUnit
{
    [ProtoMember(1)] public int BaseID;
    /// <summary>
    /// The -1 initializer marks "no tier reached" for a suit that has been built locally or never
    /// filled.
    /// </summary>
    [ProtoMember(2)] public int SuitID = -1;
}

[ProtoContract] public class CollectSuitData
{
    [ProtoMember(1)] public List<CollectSuitUnit> Suits = new List<CollectSuitUnit>();
    /// <summary>The suit pieces (item ids) the player has unlocked.</summary>
    [ProtoMember(2)] public List<int> UnlockedItems = new List<int>();
}

/// <summary>Dots the server decides for the features whose screens are not in this client: set while a reward waits.</summary>
[ProtoContract] public class RedPointFlagData
{
    [ProtoMember(1)] public bool Pray;
    [ProtoMember(2)] public bool GuiZeLingYu;
    [ProtoMember(3)] public bool StarSoul;
    [ProtoMember(4)] public bool RongYaoAwake;
    [ProtoMember(5)] public bool LongHun;
    [ProtoMember(6)] public bool DestinyBlood;
    [ProtoMember(7)] public bool ZaDanEgg;
    [ProtoMember(8)] public bool ZaDanApple;
    [ProtoMember(9)] public bool JuBaoPen;
    [ProtoMember(10)] public bool JuBaoFuDai;
    [ProtoMember(11)] public bool KaiFuPaiHang;
    /// <summary>
    /// NewRechargeData answers a base id's dot by searching this list with Contains.
    /// </summary>
    [ProtoMember(12)] public List<int> NewRechargeIds = new List<int>();
}

[ProtoContract] public class GC_SyncRedPointData
{
    /// <summary>
    /// A member left null here means "unchanged": Execute then skips that part and the old
    /// PlayerData value stays.
    /// </summary>
    [ProtoMember(1)] public List<SMDFestivalShopInfo> FestivalShopInfo6;
    [ProtoMember(2)] public BlackCardData BlackCard;
    [ProtoMember(3)] public VipHaoliData VipHaoli;
    [ProtoMember(4)] public CollectSuitData CollectSuit;
    [ProtoMember(5)] public RedPointFlagData Flags;
}

public static class GC_SyncRedPointDataHandler
{
    public static void Execute(GC_SyncRedPointData p)
    {
        // PlayerDataPool is read once, so all five assignments land on the same PlayerData.
        PlayerData pd = GameManager.gameManager.PlayerDataPool;
        // Each part is stored by reference, replacing the whole previous object rather than
        // merging into it. A packet that carries Flags therefore resets every flag it leaves
        // false.
        if (p.FestivalShopInfo6 != null) pd.FestivalShopInfo6 = p.FestivalShopInfo6;
        if (p.BlackCard != null) pd.BlackCardData = p.BlackCard;
        if (p.VipHaoli != null) pd.VipHaoliData = p.VipHaoli;
        if (p.CollectSuit != null) pd.CollectSuitData = p.CollectSuit;
        // Only non-null values are ever assigned here and the field starts with a new object, so
        // RedPointFlags is never null. The holder classes below rely on that.
        if (p.Flags != null) pd.RedPointFlags = p.Flags;
    }
}

/// <summary>
/// PlayerDataPool is looked up on each call, so the answer always follows the latest Flags packet.
/// </summary>
public class ActivityPrayData { public bool CheckChangeShopRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.Pray; } }
public class GuiZeLingYuData { public bool CanShowGuiZeLingYuRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.GuiZeLingYu; } }
public class MaiDianStarSoulPanelData { public bool CheckMaiDianStarSoulRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.StarSoul; } }
public class LongHunData { public bool CanShowLongHunRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.LongHun; } }
/// <summary>
/// The dot is on only for base ids the server listed in the last Flags packet it sent.
/// </summary>
public class NewRechargeData { public bool NewRechargeRedPoint(int baseId) { return GameManager.gameManager.PlayerDataPool.RedPointFlags.NewRechargeIds.Contains(baseId); } }
public class ActivityZaDanData
{
    public bool CheckActivityEggRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.ZaDanEgg; }
    public bool CheckActivityAppleRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.ZaDanApple; }
}
public class JubaoData
{
    public bool IsPenRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.JuBaoPen; }
    public bool IsFuDaiRedPoint() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.JuBaoFuDai; }
}

public static class RedPointDataExtensions
{
    public static bool CheckRongYaoAwakeRedPoint(this AvatarData avatar) { return GameManager.gameManager.PlayerDataPool.RedPointFlags.RongYaoAwake; }
    /// <summary>A direct-purchase pack is open and not yet bought.</summary>
    public static bool CheckActivityRedPointByBaseId(this ActivityDaZhiGouData d, int baseId) { return d.IsOpenActivityByBaseId(baseId) && !d.IsBought(baseId); }
    /// <summary>
    /// Unlike the direct-purchase check above, the merge-rank dot depends only on the activity
    /// being open for that base id.
    /// </summary>
    public static bool CheckMergeRankRedPoint(this MergeConsumeRankData d, int baseId) { return d.IsOpenActivityByBaseId(baseId); }
}

/// <summary>The suit collection screen's statics the dots use.</summary>
public class CollectSuitUILogic
{
    /// <summary>The player's class index (MenPai 10, 20, ... gives 0, 1, ...).</summary>
    public static int GetTabDataIndexByMenPai() { return System.Math.Max(0, GameManager.gameManager.PlayerDataPool.AttrData.MenPai / 10 - 1); }
    /// <summary>
    /// CollectSuitData begins as an empty object and is only replaced by a non-null one, so this
    /// reads false until a packet lists the item.
    /// </summary>
    public static bool IsUnlock(int itemId, int slot) { return GameManager.gameManager.PlayerDataPool.CollectSuitData.UnlockedItems.Contains(itemId); }
}

public class DestinyUI_Blood
{
    public static bool IsMeetCondition() { return GameManager.gameManager.PlayerDataPool.RedPointFlags.DestinyBlood; }
}

public partial class PlayerData
{
    public List<SMDFestivalShopInfo> FestivalShopInfo6 = new List<SMDFestivalShopInfo>();
    /// <summary>
    /// Starts null and stays null until a GC_SyncRedPointData packet carries a BlackCard part, so
    /// readers must check for null first.
    /// </summary>
    public BlackCardData BlackCardData;
    /// <summary>
    /// Like BlackCardData, this stays null until a packet carries a VipHaoli part.
    /// </summary>
    public VipHaoliData VipHaoliData;
    public CollectSuitData CollectSuitData = new CollectSuitData();
    public RedPointFlagData RedPointFlags = new RedPointFlagData();
    public ActivityPrayData ActivityPrayData = new ActivityPrayData();
    public GuiZeLingYuData GuiZeLingYuData = new GuiZeLingYuData();
    public MaiDianStarSoulPanelData MaiDianStarSoulPanelData = new MaiDianStarSoulPanelData();
    public LongHunData LongHunData = new LongHunData();
    public NewRechargeData NewRechargeDate = new NewRechargeData();
    public ActivityZaDanData ActivityZaDanData = new ActivityZaDanData();
    public JubaoData JubaoData = new JubaoData();
    /// <summary>
    /// Another name for AvatarData, so both names read the same storage.
    /// </summary>
    public AvatarData m_AvatarData { get { return AvatarData; } }
}

public partial class ObjManager
{
    /// <summary>
    /// Returns the instance that Singleton&lt;ObjManager&gt; holds, so every caller shares one
    /// ObjManager.
    /// </summary>
    public static ObjManager Instance { get { return Singleton<ObjManager>.Instance; } }
}
