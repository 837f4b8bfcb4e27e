using ProtoBuf;

/// <summary>
/// Asks to clear a copy scene's cooldown for 50 bound gold (GameManager.DoClearCD).
/// </summary>
[ProtoContract]
public class CG_ClearCopySceneCD_Ask
{
    [ProtoMember(1)] public int CopySceneId { get; set; }
}
