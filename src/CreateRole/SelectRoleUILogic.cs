using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the role model shown on the create-role screen.
/// </summary>
public class SelectRoleUILogic : ComponentBase
{
    /// <summary>
    /// Set while a model loads: the create button waits.
    /// </summary>
    public static bool ButtonLocked = false;

    public bool IsBloodAwaken { get; set; }
    public GameObject Model;

    /// <summary>
    /// Replaces the model by the one of the FB_CreatePlayer row (awakened or normal form) under
    /// parent (default this object), one frame later as a load would, then calls onLoaded.
    /// </summary>
    public void SetRoleBackground(int createPlayerId, int modelId, GameObject parent, bool isSelected, bool isBloodAwaken = false, Action onLoaded = null)
    {
        if (!isSelected)
            return;
        ButtonLocked = true;
        AddAndProcessCoroutine(LoadModel(modelId, parent != null ? parent : gameObject, isBloodAwaken, onLoaded));
    }

    private IEnumerator LoadModel(int modelId, GameObject parent, bool isBloodAwaken, Action onLoaded)
    {
        yield return null;
        if (Model != null)
            UnityEngine.Object.Destroy(Model);
        Model = new GameObject("Role_" + modelId + (isBloodAwaken ? "_Blood" : ""));
        Model.transform.SetParent(parent.transform, false);
        CheckAndAddComp<MeshControlHelper>(Model);
        ButtonLocked = false;
        if (onLoaded != null)
            onLoaded();
    }
}
