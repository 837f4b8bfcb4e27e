using UnityEngine;

/// <summary>The main screen's menus: the top-left and top-right game menus and the activity bar, on their regions.</summary>
public partial class NewMianUIControlLogic
{
	public const string TOP_LEFT_MENU_VIEW = "UI/MainUIControl/TopLeft/TopLeftMenu", TOP_RIGHT_MENU_VIEW = "UI/MainUIControl/TopRight/TopRightMenu";

	private void _OpenGameMenus()
	{
		GameObject left = NGUITools.AddChild(m_TopLeftRoot, ResourceManager.LoadPrefab(TOP_LEFT_MENU_VIEW), false);
		CheckAndAddComp<TopLeftGameMenuUILogic>(left.transform.Find("GameMenu").gameObject);
		GameObject right = NGUITools.AddChild(m_TopRightRoot, ResourceManager.LoadPrefab(TOP_RIGHT_MENU_VIEW), false);
		CheckAndAddComp<TopRightGameMenuUILogic>(right.transform.Find("GameMenu").gameObject);
		CheckAndAddComp<TopRightActivityMenuUILogic>(right.transform.Find("ActivityMenu").gameObject);
	}
}
