using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's state: the server sends it whole right after enter game, and later with only the
/// parts that changed (the bag after a soul-stone use, ...). A null part is left as it is.
/// </summary>
[ProtoContract]
public class GC_SyncPlayerState
{
    [ProtoMember(1)] public SMDPlayerAttr Attr;
    [ProtoMember(2)] public SMDItemPack BackPack;
    [ProtoMember(3)] public SMDItemPack EquipPack;
    [ProtoMember(4)] public SMDWarPetBaseData WarPet;
    [ProtoMember(5)] public SMDPetData Pet;
    [ProtoMember(6)] public SMDShengLingData ShengLing;
    [ProtoMember(7)] public SMDArtifactData Artifact;
    [ProtoMember(8)] public SMDWingData Wing;
    [ProtoMember(9)] public SMDTianFuData TianFu;
    [ProtoMember(10)] public SMDTreasureHuntData TreasureHunt;
    [ProtoMember(11)] public SMDVIPInvestData VIPInvest;
    [ProtoMember(12)] public SMDStarCraftUserData StarCraft;
    [ProtoMember(13)] public List<SMDMissionDataSlot> MissionData = new List<SMDMissionDataSlot>();
    [ProtoMember(20)] public SMDActivityPart Activities;
}

public static class GC_SyncPlayerStateHandler
{
    public static void Execute(GC_SyncPlayerState packet)
    {
        GameManager.gameManager.PlayerDataPool.ApplyState(packet);
        if (packet.StarCraft != null) GameManager.gameManager.XingYuRacingManager.InitXingYuData(packet.StarCraft);
        foreach (SMDMissionDataSlot slot in packet.MissionData) GameManager.gameManager.MissionManager.Missions.SetMissionDataById(slot.Id, slot.Value);
        if (packet.MissionData.Count > 0) CEventManager.Instance.FireEvent(EEventType.Event_MissionChange);
        if (packet.Attr != null) CEventManager.Instance.FireEvent(EEventType.Event_UpdateYuanBao);
        // The function bits came: the main screen lays itself out by them (bit 57: the full layout).
        if (packet.Attr != null && packet.Attr.FunctionOpen != null) CEventManager.Instance.FireEvent(EEventType.Event_OpenFuncInit);
    }
}
