/*
 * Tells whether a scene id is a destiny copy scene.
 */
using Shark;

/// <summary>Destiny copy scenes: FB_SceneClass type 3.</summary>
public partial class DestinyManager
{
    public const int DESTINY_SCENE_TYPE = 3;
    /// <summary>
    /// An id missing from the table gives false.
    /// </summary>
    public bool IsDestinyCopyScene(int sceneId) { FB_SceneClass row = FB_SceneClassProvider.Instance.GetDataById(sceneId); return row != null && row.Type == DESTINY_SCENE_TYPE; }
}
