/*
 * Defines the row types of the activity table, the two main-screen menu tables and several small
 * activity tables. Each row's Load wraps the line in an FBRow and fills its fields by consecutive
 * reads, so the order of the statements has to match the table's column order. List columns are
 * kept private and reached through index getters, some with a Length property. Each row type is
 * paired with an empty Provider subclass of DataInstance, which keys the rows by GetId.
 */
using System.Collections.Generic;

namespace Shark
{
    /// <summary>
    /// An activity: its bar button (Icon, Name, UIInfo the button opens), its kind (ActivityType 2
    /// daily time-limited, 9 other world), daily windows (OpenTimeList/EndTimeList read through
    /// OpenTimeType; weekday*10000+HHMM for type 2), order, fold behaviour, function bit, level and
    /// the members of a drop-down root (8000-8004); TargetNpc* is where its NPC stands.
    /// </summary>
    public class FB_ActivityBase : IDataUnit
    {
        /// <summary>
        /// TargetNpcSceneID with TargetNpcPosX and TargetNpcPosZ gives the NPC's scene and ground
        /// position; no Y coordinate is read.
        /// </summary>
        public int ID, ActivityType, OpenTimeType, SortWeight, FunctionBaseID, ShowLevel, TargetNpcSceneID, UIInfo;
        public string Name, Icon;
        public bool IsStillShow;
        public float TargetNpcPosX, TargetNpcPosZ;
        /// <summary>
        /// These lists are set only in Load. Their getters do no bounds check, so an index must
        /// stay below the matching Length. EndTimeList has no Length of its own, so a loop over
        /// OpenTimeListLength reads it with the same index and needs it to be at least as long.
        /// </summary>
        private List<int> m_OpenTimeList, m_EndTimeList, m_DropBtnIDList;
        public int OpenTimeListLength { get { return m_OpenTimeList.Count; } }
        public int GetOpenTimeList(int i) { return m_OpenTimeList[i]; }
        public int GetEndTimeList(int i) { return m_EndTimeList[i]; }
        public int DropBtnIDListLength { get { return m_DropBtnIDList.Count; } }
        public int GetDropBtnIDList(int i) { return m_DropBtnIDList[i]; }
        /// <summary>
        /// Reads 16 columns. UIInfo comes fourth, before ActivityType, although it is declared
        /// last; only the order of the reads decides which column fills which field.
        /// </summary>
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            // Example for ActivityType 2: an OpenTimeList entry of 30930 gives 30930 / 10000 = 3
            // for the weekday and 30930 % 10000 = 930, that is 09:30.
            ID = r.Int(); Name = r.Str(); Icon = r.Str(); UIInfo = r.Int(); ActivityType = r.Int(); OpenTimeType = r.Int();
            m_OpenTimeList = r.Ints(); m_EndTimeList = r.Ints(); SortWeight = r.Int(); IsStillShow = r.Bool();
            FunctionBaseID = r.Int(); ShowLevel = r.Int(); m_DropBtnIDList = r.Ints();
            TargetNpcSceneID = r.Int(); TargetNpcPosX = r.Float(); TargetNpcPosZ = r.Float();
        }
        public int GetId() { return ID; }
    }
    public class FB_ActivityBaseProvider : DataInstance<FB_ActivityBase> { }

    /// <summary>A main-screen menu button: Type -1 the fold button, 0 opens UI ParamList[0] (top right) or UIInfo (top left); ParamList[1] 0: effect on; ParamList[2]: bubble text id.</summary>
    public class MenuRow : IDataUnit
    {
        public int ID, Type, UIInfo, FunctionBaseID;
        public string Name, Icon, NameLabel;
        private List<int> m_ParamList;
        /// <summary>
        /// Any index past the end gives -1 instead of throwing, so a row may leave out trailing
        /// parameters. For example, with ParamList 12|0, GetParamList(1) is 0 and GetParamList(2)
        /// is -1.
        /// </summary>
        public int GetParamList(int i) { return i < m_ParamList.Count ? m_ParamList[i] : -1; }
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            // Both menu tables must share this column order: ID, Name, Type, Icon, NameLabel,
            // UIInfo, FunctionBaseID, ParamList.
            ID = r.Int(); Name = r.Str(); Type = r.Int(); Icon = r.Str(); NameLabel = r.Str(); UIInfo = r.Int(); FunctionBaseID = r.Int(); m_ParamList = r.Ints();
        }
        public int GetId() { return ID; }
    }
    /// <summary>
    /// These empty subclasses give each menu its own singleton and its own file, because
    /// DataInstance loads Tables/ plus the row type's name. This one loads Tables/FB_TopLeftMenu,
    /// while the parsing stays in MenuRow.
    /// </summary>
    public class FB_TopLeftMenu : MenuRow { }
    public class FB_TopLeftMenuProvider : DataInstance<FB_TopLeftMenu> { }
    public class FB_TopRightMenu : MenuRow { }
    public class FB_TopRightMenuProvider : DataInstance<FB_TopRightMenu> { }

    public class FB_LimitActivityBroadcast : IDataUnit
    {
        public int ID, ActivityID;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); ActivityID = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_LimitActivityBroadcastProvider : DataInstance<FB_LimitActivityBroadcast> { }

    /// <summary>A wedding slot, HHMMSS.</summary>
    public class FB_MarrySceneInfo : IDataUnit
    {
        /// <summary>
        /// Example: StartTime 193000 and EndTime 200000 mark a slot from 19:30:00 to 20:00:00.
        /// </summary>
        public int ID, StartTime, EndTime;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); StartTime = r.Int(); EndTime = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_MarrySceneInfoProvider : DataInstance<FB_MarrySceneInfo> { }

    public class FB_TaiGuRelicShopItem : IDataUnit
    {
        public int ID, LimitBuyNum;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); LimitBuyNum = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_TaiGuRelicShopItemProvider : DataInstance<FB_TaiGuRelicShopItem> { }

    public class FB_QianKunDuoBaoBase : IDataUnit
    {
        public int ID;
        private List<int> m_RewItemListList;
        /// <summary>
        /// Only the number of reward entries is exposed; the entries themselves can't be read
        /// through this class.
        /// </summary>
        public int RewItemListListLength { get { return m_RewItemListList.Count; } }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); m_RewItemListList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_QianKunDuoBaoBaseProvider : DataInstance<FB_QianKunDuoBaoBase> { }

    /// <summary>Rows with only an id: the activity exists when its row does.</summary>
    public class IdRow : IDataUnit
    {
        public int ID;
        /// <summary>
        /// Only the first column is read; any further columns of the line are left unread.
        /// </summary>
        public void Load(string row) { ID = new FBRow(row).Int(); }
        public int GetId() { return ID; }
    }
    /// <summary>
    /// Because the row types are classes, GetDataById returns null for an id with no row. A test
    /// against null therefore tells whether the row, and so the activity, exists.
    /// </summary>
    public class FB_LevelCompensate : IdRow { }
    public class FB_LevelCompensateProvider : DataInstance<FB_LevelCompensate> { }
    public class FB_SYHNiuDanJi : IdRow { }
    public class FB_SYHNiuDanJiProvider : DataInstance<FB_SYHNiuDanJi> { }

    public class FB_SYHJianBaoGe : IDataUnit
    {
        public int ID, LevelLimit;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); LevelLimit = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_SYHJianBaoGeProvider : DataInstance<FB_SYHJianBaoGe> { }

    /// <summary>A limited special-discount bag, on sale from server-open day OpenDay for LastDays days.</summary>
    public class FB_TimeLimitBag : IDataUnit
    {
        /// <summary>
        /// Example: OpenDay 3 with LastDays 2 puts the bag on sale for two days, starting on
        /// server-open day 3.
        /// </summary>
        public int ID, OpenDay, LastDays;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); OpenDay = r.Int(); LastDays = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_TimeLimitBagProvider : DataInstance<FB_TimeLimitBag> { }

    public class FB_MondayLuckDrawItem : IDataUnit
    {
        public int ID, ShowNewMDId, UnlockLevel;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); ShowNewMDId = r.Int(); UnlockLevel = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_MondayLuckDrawItemProvider : DataInstance<FB_MondayLuckDrawItem> { }

    public class FB_ShenQiRenZhuType : IDataUnit
    {
        /// <summary>
        /// Four integer columns read in declared order: ID, GoalType, GoalNum, Param.
        /// </summary>
        public int ID, GoalType, GoalNum, Param;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); GoalType = r.Int(); GoalNum = r.Int(); Param = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_ShenQiRenZhuTypeProvider : DataInstance<FB_ShenQiRenZhuType> { }

    // FB_OperationActivityList/Gift: in RedPayTables.cs.
}
