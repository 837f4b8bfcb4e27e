using UnityEngine;

// The logic classes of the main screen's widgets and sub-panels (NewMianUIControlLogic binds them);
// each is a whole panel in the game, here only what the main screen calls.

/// <summary>The auto-equip tip in the bottom-right notice panel.</summary>
public class AutoEquipLogic : ComponentBase
{
    public void ShowEffect() { SetEffect(true); }
    public void HideEffect() { SetEffect(false); }

    private void SetEffect(bool show)
    {
        Transform effect = gameObject.transform.Find("Effect");
        if (effect != null) effect.gameObject.SetActive(show);
    }
}

public class GroupPointCollectLogic : ComponentBase { }
public class EventQueueUILogic : ComponentBase { }
public class ProgressBarLogic : ComponentBase { }
public class MissionBottomDesc : ComponentBase { }
public class StroyPaoPaoLogic : ComponentBase { }
public class PassiveSkillPanelLogic : ComponentBase { }
public class KuaFuActivityUILogic : ComponentBase { }
public class ChatWindow : ComponentBase { }
public partial class MissionCSStage : ComponentBase { }
public class FreeVipTipUI : ComponentBase { }
public class FindExpBallBtn : ComponentBase { }
public class PlayerExpLogic : ComponentBase { }
public class SystemNoticeLogic : ComponentBase { }
public class AutoFindWayLogic : ComponentBase { }
public class ShowExpLogic : ComponentBase { }
public class GuildZhaoJiLogic : ComponentBase { }
public class LimitActivityLogic : ComponentBase { }
public class BossFirstKillLike : ComponentBase { }
public class CenterMarryUI : ComponentBase { }
public class RideUILogic : ComponentBase { }
public class FlyTakeOffLogic : ComponentBase { }
public class PhoneInfoLogic : ComponentBase { }
public class FlyRootLogic : ComponentBase { }
public class SkillBarLogic : ComponentBase { }
public class WorldBossAttentionUILogic : ComponentBase { }
public class TargetInfoBoardLogic_Other : ComponentBase { }
