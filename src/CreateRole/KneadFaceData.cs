using System.Collections.Generic;

/// <summary>
/// The face being made for a new role (PlayerData.KneadFaceData).
/// </summary>
public class KneadFaceData
{
    public bool m_IsKneadFace;
    public int CurCreatePlayerId = -1;
    public int PrefabValue;
    public int EyeBrowId;
    public int EyeId;
    public int TattoId;
    public int PupilColor;
    public int LipId;
    public int HairId;
    private readonly List<SMDKneadFaceFinalData> m_KneadFaceMeshList = new List<SMDKneadFaceFinalData>();

    /// <summary>
    /// The faces saved on the knead-face screen (none until that screen saves one).
    /// </summary>
    public List<SMDKneadFaceFinalData> GetKneadFaceMeshList { get { return m_KneadFaceMeshList; } }

    public SMDKneadFaceFinalData ToFinalData()
    {
        return new SMDKneadFaceFinalData { PrefabValue = PrefabValue, EyeBrowId = EyeBrowId, EyeId = EyeId, TattoId = TattoId, PupilColor = PupilColor, LipId = LipId, HairId = HairId };
    }
}
