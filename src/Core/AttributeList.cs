using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view's positional lists, filled from the prefab (view JSON); logic reads them by index.
/// </summary>
public class AttributeList : MonoBehaviour
{
    public List<GameObject> m_lstGameObj = new List<GameObject>();
    public List<UILabel> m_lstLabel = new List<UILabel>();
    public List<UIButton> m_lstUIButton = new List<UIButton>();
    public List<Font> m_lstFont = new List<Font>();
}
