using System.Collections.Generic;
using Shark;
using UnityEngine;

/// <summary>The bottom menu's "other" red dots (UpAndRedPointManager.AddOtherRedPoint).</summary>
public enum ETopLeftRedPointType
{
    Type_MaiDianGZLY,
    Type_MaiDianStarSoul,
    Type_RongYaoAwake,
    Type_CollectSuit,
    Type_DestinyBlood,
    Type_LongHun,
}

/// <summary>The badges UpAndRedPointManager finds due (UpAndRedPointList).</summary>
public enum EUpRedPointType
{
    XinWuDuiHuan, BlackCard, Pray, ZaDan, ZaDanApple, JuBao, BaiWanJiJie, BaiWanJiJie2, VipHaoLi, ChongJiGift, NewFirstRecharge, YuanBaoInvest, Wing,
}

/// <summary>
/// The update part of the red-point manager: Update runs every check once a second (and at once on
/// Event_CheckAllRedPoint), keeps the bottom menu's dots and the list of badges due, and fires
/// Event_UpdateActivityMenuRedPoint when that list changes.
/// </summary>
public partial class UpAndRedPointManager
{
    private const float CHECK_INTERVAL = 1f;
    /// <summary>Mission data slot: the mask of ingot-investment tasks taken (bit = task).</summary>
    private const int MD_YUANBAO_INVEST_TAKEN = 1018;

    private Dictionary<int, int> m_suitItemsDict;
    private readonly List<ETopLeftRedPointType> m_OtherRedPoints = new List<ETopLeftRedPointType>();
    private readonly List<EUpRedPointType> m_UpAndRedPointList = new List<EUpRedPointType>();
    private float m_NextCheckTime = -1;

    public UpAndRedPointManager()
    {
        // GameManager makes a new manager on Reset: the handler is static, so it is registered once.
        CEventManager.Instance.RegisterEvent(EEventType.Event_CheckAllRedPoint, OnCheckAllRedPoint);
    }

    private static void OnCheckAllRedPoint() { if (GameManager.gameManager != null && GameManager.gameManager.UpAndRedPointManager != null) GameManager.gameManager.UpAndRedPointManager.CheckAll(); }

    public List<ETopLeftRedPointType> OtherRedPointList { get { return m_OtherRedPoints; } }
    public List<EUpRedPointType> UpAndRedPointList { get { return m_UpAndRedPointList; } }
    public bool HasOtherRedPoint(ETopLeftRedPointType type) { return m_OtherRedPoints.Contains(type); }

    public void AddOtherRedPoint(ETopLeftRedPointType type) { if (!m_OtherRedPoints.Contains(type)) m_OtherRedPoints.Add(type); }
    public void DelOtherRedPoint(ETopLeftRedPointType type) { m_OtherRedPoints.Remove(type); }

    public int GetMissionMD(EMissionDataId id) { return GameManager.gameManager.MissionManager.Missions.GetMissionDataById(id); }

    /// <summary>Investment task taskId of the player's type is not taken yet.</summary>
    public bool GetYuanBaoInvest(int taskId)
    {
        return (GetMissionMD((EMissionDataId)MD_YUANBAO_INVEST_TAKEN) & (1 << taskId)) == 0;
    }

    /// <summary>The open-server ranking stays in the menu while its reward waits (the server's flag).</summary>
    public bool CheckKaiFuPaiHang()
    {
        return GameManager.gameManager.PlayerDataPool.RedPointFlags.KaiFuPaiHang;
    }

    public void Update()
    {
        if (Time.time < m_NextCheckTime) return;
        m_NextCheckTime = Time.time + CHECK_INTERVAL;
        CheckAll();
    }

    private void CheckAll()
    {
        if (GameManager.gameManager == null || GameManager.gameManager.PlayerDataPool == null) return;
        CheckGZLYRedPoint();
        CheckMaiDianStarSoul();
        CheckRongYaoAwake();
        CheckCollectSuit();
        CheckDestinyBloodRedPoint();
        CheckLongHunRedPoint();

        List<EUpRedPointType> due = new List<EUpRedPointType>();
        if (CheckXinWuDuiHuanShop()) due.Add(EUpRedPointType.XinWuDuiHuan);
        if (CheckBlackCard()) due.Add(EUpRedPointType.BlackCard);
        if (CheckActivityPrayRedPoint()) due.Add(EUpRedPointType.Pray);
        if (CheckActivityZaDanRedPoint()) due.Add(EUpRedPointType.ZaDan);
        if (CheckActivityAppleRedPoint()) due.Add(EUpRedPointType.ZaDanApple);
        if (JuBaoRedPoint()) due.Add(EUpRedPointType.JuBao);
        if (BaiWanJiJieRedPoint()) due.Add(EUpRedPointType.BaiWanJiJie);
        if (BaiWanJiJieRedPoint2()) due.Add(EUpRedPointType.BaiWanJiJie2);
        if (CheckVIPHaoLiRedPoint()) due.Add(EUpRedPointType.VipHaoLi);
        if (ChongJiGiftRedPoint()) due.Add(EUpRedPointType.ChongJiGift);
        if (NewFirstRedPoimt()) due.Add(EUpRedPointType.NewFirstRecharge);
        if (IsYuanBaoInvestOpen2(true) && !CheckYuanBaoTouZiAllTaken()) due.Add(EUpRedPointType.YuanBaoInvest);
        if (WingRedPoint) due.Add(EUpRedPointType.Wing);
        if (due.Count == m_UpAndRedPointList.Count && due.TrueForAll(m_UpAndRedPointList.Contains)) return;
        m_UpAndRedPointList.Clear();
        m_UpAndRedPointList.AddRange(due);
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateActivityMenuRedPoint);
    }
}
