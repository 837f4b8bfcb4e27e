using UnityEngine;

/// <summary>
/// The login screen's tip labels.
/// </summary>
public class MessageTips : ComponentBase
{
    public void HideAllLabel()
    {
        foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>(true))
            label.gameObject.SetActive(false);
    }
}
