/*
 * Keeps the client-side state of a star-map racing activity: ticket counts, scores, star data,
 * ranks, missions and rewards, each replaced by the handler of a different server message and read
 * through getter-only properties. SetXingYuData also rebuilds the list of lit star IDs that
 * GetSuccessStarNumByType counts. The Get…Dic methods build new dictionaries keyed by ID on every
 * call. Other helpers join this state with config tables to count stars, find center cities,
 * filter missions by type and decide red points. GetStarCraftGroupID picks the player's group from
 * server config, the message group or a default of 1.
 */
using System;
using System.Collections.Generic;
using Shark;

public class XingYuRacingManager
{
    /// <summary>
    /// Values are cast to int and compared with the Type column of the map config rows.
    /// </summary>
    public enum StarType
    {
        InitialStar = 0,    //初始城市
        level1 = 1,         //1级城市
        level2 = 2,         //2级城市
        level3 = 3,         //3级城市
        buff = 8,           //buff城市
        center = 9,         //中心城市
    }

    public bool OpenXingYuTuPanelFirst = true; 
    private int menPiaoNum;
    public int MenPiaoNum { get => menPiaoNum; }
    private int menPiaoRate;
    public int MenPiaoRate { get => menPiaoRate; }
    private int userScore;
    public int UserScore { get => userScore; }
    private int leftScore;
    public int LeftScore { get => leftScore; }

    private string serverName;
    public string ServerName { get => serverName; }

    /// <summary>
    /// Starts as an empty list, but SetXingYuData replaces it with the message's list, which may be
    /// null.
    /// </summary>
    private List<SMDStarCraftStarUnit> starData = new List<SMDStarCraftStarUnit>();
    public List<SMDStarCraftStarUnit> StarData { get => starData; }

    private string curRacingProgress;
    public string CurRacingProgress { get => curRacingProgress; }

    private int curRacingRank;
    public int CurRacingRank { get => curRacingRank; }

    private float curXingTuProgress;
    public float CurXingTuProgress { get => curXingTuProgress; }

    private int curXingTuRank;
    public int CurXingTuRank { get => curXingTuRank; }

    private long seasonStartDate;
    public long SeasonStartDate { get => seasonStartDate; }

    private int groupId;
    public int GroupId { get => groupId; }

    private SMDStarCraftJiJieInfo jiJieInfo;
    public SMDStarCraftJiJieInfo JiJieInfo { get => jiJieInfo; }

    private List<SMDStarCraftServerRankUnit> allServerRankUnits;
    public List<SMDStarCraftServerRankUnit> AllServerRankUnits { get => allServerRankUnits; }

    private SMDStarCraftServerRankUnit myServerRankUnit;
    public SMDStarCraftServerRankUnit MyServerRankUnit { get => myServerRankUnit; }

    private List<SMDStarCraftUserRankUnit> allUserRankUnits;
    public List<SMDStarCraftUserRankUnit> AllUserRankUnits { get => allUserRankUnits; }
    private SMDStarCraftUserRankUnit myRankUnit;
    public SMDStarCraftUserRankUnit MyRankUnit { get => myRankUnit; }


    /// <summary>
    /// Star IDs whose RewardStatus is 1 or 2, rebuilt by SetXingYuData; it stays null until a
    /// message with star data arrives, and counts then return 0.
    /// </summary>
    private List<int> successIDList;

    private SMDStarCraftUserReward sMDStarCraftUserReward;
    public SMDStarCraftUserReward StarCraftUserReward { get => sMDStarCraftUserReward; }

    private List<SMDStarCraftMissionData> sMDStarCraftMissionDatas;
    public List<SMDStarCraftMissionData> SMDStarCraftMissionDatas { get => sMDStarCraftMissionDatas; }

    #region 数据管理


    /// <summary>
    /// -1 marks ranks and group as unknown; GetStarCraftGroupID treats a group of 0 or below as
    /// unset.
    /// </summary>
    public XingYuRacingManager()
    {
        menPiaoNum = 0;
        menPiaoRate = 0;
        userScore = 0;
        curRacingProgress = "";
        curRacingRank = -1;
        curXingTuProgress = 0;
        curXingTuRank = -1;
        groupId = -1;
        allServerRankUnits = null;
        myServerRankUnit = null;
        allUserRankUnits = null;
        myRankUnit = null;
        successIDList = null;
    }

    /// <summary>
    /// Sets only season, ticket, score, mission and reward fields; star data, ranks and group keep
    /// their values. The lists are kept by reference, not copied.
    /// </summary>
    public void InitXingYuData(SMDStarCraftUserData sMDStarCraftUserData)
    {
        seasonStartDate = sMDStarCraftUserData.SeasonStartDate;
        menPiaoNum = sMDStarCraftUserData.MenPiao;
        menPiaoRate = sMDStarCraftUserData.MenPiaoRate;
        userScore = sMDStarCraftUserData.UserScore;
        leftScore = sMDStarCraftUserData.LeftScore;
        sMDStarCraftMissionDatas = sMDStarCraftUserData.MissionList;
        sMDStarCraftUserReward = sMDStarCraftUserData.RewardInfo;
    }

    public void SetXingYuData(GC_XingYuData_Ret vMsg) 
    {
        groupId = vMsg.GroupID;
        menPiaoNum = vMsg.MenPiao;
        menPiaoRate = vMsg.MenPiaoRate;
        userScore = vMsg.UserScore;
        curRacingProgress = vMsg.JingSuProgress;
        curRacingRank = vMsg.JingSuRank;
        curXingTuProgress = vMsg.AllMapProgress;
        curXingTuRank = vMsg.AllMapRank;
        starData = vMsg.StarData;
        jiJieInfo = vMsg.JiJieInfo;
        sMDStarCraftMissionDatas = vMsg.MissionList;
        sMDStarCraftUserReward = vMsg.RewardInfo;

        // The list is cleared before refilling, so it reflects only the stars in this message.
        if (starData != null)
        {
            if (successIDList == null)
            {
                successIDList = new List<int>();
            }
            else
            {
                successIDList.Clear();
            }
            for (int i = 0; i < starData.Count; i++)
            {
                //可点亮 和 已点亮
                if (starData[i].RewardStatus == 1 || starData[i].RewardStatus == 2)
                {
                    successIDList.Add(starData[i].StarID);
                }
            }
        }
    }

    public void UpdateJiJieInfo(SMDStarCraftJiJieInfo info) {
        jiJieInfo = info;
    }


    /// <summary>
    /// Updates the same fields as InitXingYuData, taken from an update message; group, ranks and
    /// star data are left unchanged.
    /// </summary>
    public void UpdateXingYuData(GC_UpdateXingYuData_Ret vMsg) 
    {
        seasonStartDate = vMsg.SeasonStartDate;
        menPiaoNum = vMsg.MenPiao;
        menPiaoRate = vMsg.MenPiaoRate;
        userScore = vMsg.UserScore;
        leftScore = vMsg.LeftScore;
        sMDStarCraftMissionDatas = vMsg.MissionList;
        sMDStarCraftUserReward = vMsg.RewardInfo;
    }

    /// <summary>
    /// The first call adopts the caller's list itself; later calls clear that same list and copy
    /// the new contents into it, so the first list passed keeps changing. After the first call, a
    /// null list makes AddRange throw.
    /// </summary>
    public void SetServerRankData(List<SMDStarCraftServerRankUnit> allServerRankUnit, SMDStarCraftServerRankUnit ourServerRankUnit)
    {
        if (allServerRankUnits != null)
        {
            allServerRankUnits.Clear();
            allServerRankUnits.AddRange(allServerRankUnit);
        }
        else
        {
            allServerRankUnits = allServerRankUnit;
        }
        myServerRankUnit = ourServerRankUnit;
    }

    /// <summary>
    /// Same adopt-then-copy rule as SetServerRankData, for the player ranks.
    /// </summary>
    public void SetUserRankData(List<SMDStarCraftUserRankUnit> allUserRankUnit, SMDStarCraftUserRankUnit selfRankUnit)
    {
        if (allUserRankUnits != null)
        {
            allUserRankUnits.Clear();
            allUserRankUnits.AddRange(allUserRankUnit);
        }
        else
        {
            allUserRankUnits = allUserRankUnit;
        }
        myRankUnit = selfRankUnit;
    }

    /// <summary>
    /// A new dictionary on each call; when star IDs repeat, the first entry is kept, and null star
    /// data gives an empty dictionary.
    /// </summary>
    public Dictionary<int, SMDStarCraftStarUnit> GetStarDataDic() {
        Dictionary<int, SMDStarCraftStarUnit> dic = new Dictionary<int, SMDStarCraftStarUnit>();
        if (StarData == null)
        {
            return dic;
        }
        for (int i = 0; i < StarData.Count; i++)
        {
            if (!dic.ContainsKey(StarData[i].StarID))
            {
                dic.Add(StarData[i].StarID, StarData[i]);
            }
        }
        return dic;

    }

    /// <summary>
    /// StarStatus must be non-null whenever reward info exists; repeated StarIDs keep their first
    /// entry.
    /// </summary>
    public Dictionary<int, SMDStarCraftStarStatus> GetStarCraftUserRewardDic() {

        Dictionary<int, SMDStarCraftStarStatus> dic = new Dictionary<int, SMDStarCraftStarStatus>();
        if (StarCraftUserReward == null)
        {
            return dic;
        }
        for (int i = 0; i < StarCraftUserReward.StarStatus.Count; i++)
        {
            if (!dic.ContainsKey(StarCraftUserReward.StarStatus[i].StarID))
            {
                dic.Add(StarCraftUserReward.StarStatus[i].StarID, StarCraftUserReward.StarStatus[i]);
            }
        }
        return dic;
    }

    /// <summary>
    /// Logs the missing list only in development or editor builds, and returns an empty dictionary
    /// in either case.
    /// </summary>
    public Dictionary<int, SMDStarCraftMissionData> GetStarCraftMissionDataDic() {

        Dictionary<int, SMDStarCraftMissionData> dic = new Dictionary<int, SMDStarCraftMissionData>();
        if (SMDStarCraftMissionDatas == null)
        {
            if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
            {
                LogModule.DebugLog("SMDStarCraftMissionDatas Is Null");
            }
            return dic;
        }
        for (int i = 0; i < SMDStarCraftMissionDatas.Count; i++)
        {
            if (!dic.ContainsKey(SMDStarCraftMissionDatas[i].StarCraftMissionId))
            {
                dic.Add(SMDStarCraftMissionDatas[i].StarCraftMissionId, SMDStarCraftMissionDatas[i]);
            }
        }
        return dic;
    }
    #endregion

    #region 数据处理

    /// <summary>
    /// 获取玩家点亮 初始、一、二、三等级的数量
    /// </summary>
    /// <param name="type">初始、一、二、三</param>
    /// <returns>某个等级城市的数量</returns>
    public int GetSuccessStarNumByType(StarType type)
    {
        if (successIDList == null || successIDList.Count == 0)
        {
            return 0;
        }
        int ret = 0;

        for (int i = 0; i < successIDList.Count; i++)
        {
            FB_StarCraftMap sdBStarCraftMap = FB_StarCraftMapProvider.Instance.GetDataById(successIDList[i]);
            if (null == sdBStarCraftMap)
            {
                continue;
            }
            if (sdBStarCraftMap.Type == (int)type)
            {
                ret++;
            }
        }
        return ret;
    }
    /// <summary>
    /// 是否点亮了中心城市
    /// </summary>
    public bool IsSuccessCenterCity(SMDStarCraftServerRankUnit sMDStarCraftServerRankUnit)
    {
        if (sMDStarCraftServerRankUnit == null || sMDStarCraftServerRankUnit.SuccessIDList == null || sMDStarCraftServerRankUnit.SuccessIDList.Count == 0)
        {
            return false;
        }
        FB_StarCraftMap sDStarCraftMap;
        for (int i = 0; i < sMDStarCraftServerRankUnit.SuccessIDList.Count; i++)
        {
            sDStarCraftMap = FB_StarCraftMapProvider.Instance.GetDataById(sMDStarCraftServerRankUnit.SuccessIDList[i]);
            if (null == sDStarCraftMap)
            {
                continue;
            }
            if (sDStarCraftMap.Type == (int)StarType.center)
            {
                return true;
            }
        }
        return false;
    }
    public int GetCenterStarScore()
    {
        // Scans every map config row and returns the score of the first center row found in the
        // player's group, or 0 when there is none.
        Dictionary<int, FB_StarCraftMap> dic = FB_StarCraftMapProvider.Instance.GetData();

        int SelfGroup = GetStarCraftGroupID();

        foreach (var item in dic.Values)
        {
            if(item.Group == SelfGroup && item.Type == (int)StarType.center)
            {
                return item.Score;
            }
        }
        return 0;
    }

    public List<SMDStarCraftMissionData> GetCurTaskByType(int btnType)
    {
        // Keeps the server order of missions whose config Type matches; missions with no config
        // row are left out.
        List<SMDStarCraftMissionData> results = new List<SMDStarCraftMissionData>();

        FB_XingYuTicketMission missionCfg;
        if (sMDStarCraftMissionDatas == null)
        {
            return results;
        }
        for (int i = 0; i < sMDStarCraftMissionDatas.Count; i++)
        {
            missionCfg = FB_XingYuTicketMissionProvider.Instance.GetDataById(sMDStarCraftMissionDatas[i].StarCraftMissionId);
            if (null == missionCfg)
            {
                continue;
            }
            if (missionCfg.Type == btnType)
            {
                results.Add(sMDStarCraftMissionDatas[i]);
            }
        }
        return results;
    }
    /// <summary>
    /// 0 when no reward info has been received yet.
    /// </summary>
    public int DayGetMenPiao()
    {
        if(sMDStarCraftUserReward != null)
        {
            return sMDStarCraftUserReward.DayGetMenPiao;
        }else
            return 0;
    }
    /// <summary>
    /// Linear search through the claimed bonus IDs; false when reward info is missing.
    /// </summary>
    public bool IsGetMenPiaoRewardById(int id)
    {
        if(sMDStarCraftUserReward != null)
        {
            for(int i = 0; i < sMDStarCraftUserReward.TicketBonusReward.Count; i++)
            {
                if(id == sMDStarCraftUserReward.TicketBonusReward[i])
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The count of claimed stages is used as an index for GetStageList. Example: 2 claimed of 3,
    /// GetStageList(2) returning 100 and progress 120 give a red point. Missions with every stage
    /// claimed, or unknown to the player, are skipped.
    /// </summary>
    public bool GetTaskRedPointByType(int type)
    {
        bool isRedPoint = false;

        Dictionary<int, FB_XingYuTicketMission> missionList = FB_XingYuTicketMissionProvider.Instance.GetData();
        Dictionary<int, SMDStarCraftMissionData> userMissionData =  GetStarCraftMissionDataDic();

        int curProgress = 0;
        int needProgress = 0;

        foreach (var item in missionList.Values)
        {
            if (item.Type != type)
            {
                continue;
            }
            if (!userMissionData.ContainsKey(item.ID))
            {
                continue;
            }
            if(userMissionData[item.ID].RewardStageIDs.Count >= item.StageListLength)
            {
                continue;
            }
            curProgress = userMissionData[item.ID].CurProgress;
            needProgress = item.GetStageList(userMissionData[item.ID].RewardStageIDs.Count) ;

            if (curProgress >= needProgress)
            {
                isRedPoint = true;
                break;
            }
        }
        return isRedPoint;
    }

    /// <summary>
    /// Returns true when the activity is closed, meaning the global switch is off or the time is
    /// outside the window, and false when it is open. Tips are shown only if requested.
    /// </summary>
    public bool CheckFuncOpenTime(bool isShowTips = true)
    {
        ServerConfig serverConfig = GameManager.gameManager.ServerCfg;
        if (!serverConfig.IsShenYuOpen)
        {
            if (isShowTips)
            {
                MessageTipManager.ShowTips(1662973); //没开放全局开关
            }
            return true;
        }
        // Server time scaled by 10000 into ticks; the window includes the start time but not the
        // end time.
        DateTime nowTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (nowTime < serverConfig.StarCraftStartTime || nowTime >= serverConfig.StarCraftEndTime)
        {
            if (isShowTips)
            {
                MessageTipManager.ShowTips(1662972);    //活动已结束
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 如果GroupId等特殊服务器，就使用SysServerConfig.StarCraftGroup  反之就使用GroupId来判断阵营
    /// </summary>
    /// <returns></returns>
    public int GetStarCraftGroupID()
    {
        // Example: config group 0 and groupId still -1 from the constructor fall through to the
        // default group 1.
        if(GameManager.gameManager.ServerCfg.StarCraftGroup > 0)
        {
            return GameManager.gameManager.ServerCfg.StarCraftGroup;
        }
        else if (GroupId > 0)
        {
            return GroupId;
        }
        return 1;
    }

    #endregion
}
