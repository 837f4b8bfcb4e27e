/*
 * Client-side record of the player's mounts and of the ShengLing units, kept alongside config
 * tables, the backpack and the network layer. Init() builds a starting state, and Init(SMDPetData)
 * loads a server snapshot. After that, small setters keep level, experience, owned-mount bits,
 * skill levels and expiry times current. Query methods combine this state with FB_ table rows and
 * backpack item counts to decide red points and whether a skill, mount, activation, level or step
 * upgrade is possible. FillShengLingData must run before CanPlaySkillEffect, because it builds the
 * per-part skill cache that the latter compares against. Static helpers choose a boss count and a
 * default copy-scene type, and they throttle soul-stone use requests through counters shared by
 * all instances.
 */
using System;
using System.Collections.Generic;
using hotfix.FB;
using Shark;
using Games.Item;

namespace Games.Pet
{
    public class PetData
    {
        //坐骑管理（包括坐骑列表，坐骑技能管理）
        //宠物管理（宠物列表，宠物技能列表）

        public int m_Level;
        /// <summary>
        /// Experience within the current level; CanShowLevelUpRedPoint subtracts it from the
        /// current level row's Exp to find how much is still needed.
        /// </summary>
        private int m_Exp;
        /// <summary>
        /// Bit flags of owned mounts, indexed by mount id through BitOperator. Null until one of
        /// the Init overloads runs, and IsActiveMount reports false while it is null.
        /// </summary>
        byte[] m_Mount;
        /// <summary>
        /// Written through the SelMountIdx property so that FittingManager is told about every
        /// change.
        /// </summary>
        private int m_SelMountIdx;
        /// <summary>
        /// Learned mount skills with their levels. Level 0 is a real learned level, and
        /// GetPetSkillLevel uses -1 to mean the id is absent.
        /// </summary>
        List<SMDPetSkillData> m_SkillList;
        /// <summary>
        /// Expiry records keyed by mount id. DelPetMount sets ExpireTime to -1 rather than removing
        /// the record.
        /// </summary>
        List<SMDPetExpireData> m_ExpireData;
        private bool m_bNotic;
        private bool m_bindYNotic;
        /// <summary>
        /// Skill ids gained since the last Init call. AddNewPetSkill appends to it and both Init
        /// overloads clear it.
        /// </summary>
        private List<int> m_UnLockSkillList;
        /// <summary>
        /// Id from the latest SetPetMount call, or -1 before any call. Neither Init overload resets
        /// it.
        /// </summary>
        public int m_NewMountId = -1;
        private bool m_bIsFirstClick;

        //神铸
        private List<SMDShengLingUnit> m_ShengLingList;
        public List<int> CacheShengLingSelectBossList = new List<int>();
        /// <summary>
        /// Static throttle state for SendBatchUseItemMsg's low-level path: the item id being
        /// clicked, the time the click window opened, and the number of single-batch sends made in
        /// that window.
        /// </summary>
        static int m_UseItemId = 0;
        static long m_UseItemTime = 0;
        static int m_UseItemCount = 0;

        /// <summary>
        /// Leaves m_Mount null, so no mount counts as owned until Init runs.
        /// CacheShengLingCopySceneType starts at -1, which makes GetDefaultLevel search the table
        /// instead of using a cached id.
        /// </summary>
        public PetData()
        {
            m_Level = 1;
            m_Exp = 0;
            m_Mount = null;
            m_SkillList = new List<SMDPetSkillData>();
            m_ExpireData = new List<SMDPetExpireData>();
            m_bNotic = true;
            m_bindYNotic = true;
            m_UnLockSkillList = new List<int>();
            m_bIsFirstClick = true;
            m_ShengLingList = new List<SMDShengLingUnit>();
            CacheShengLingSelectBossList.Clear();
            CacheShengLingCopySceneType = -1;
            m_CacheCurSkillDict = new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Builds a starting state for a player with no server data: a fresh 30-byte flag array
        /// with only mount 1 marked owned, plus that mount's battle skills at level 0. Each such
        /// skill is also recorded as newly unlocked. Selection and ShengLing data are left
        /// untouched.
        /// </summary>
        public void Init()
        {
            m_Level = 1;
            m_Exp = 0;
            m_Mount = new byte[30];
            BitOperator.SetBitFlag(m_Mount, 1, true);
            m_bNotic = true;
            m_bindYNotic = true;
            m_SkillList.Clear();
            m_ExpireData.Clear();
            m_UnLockSkillList.Clear();
            m_bIsFirstClick = true;
            //添加基础技能
            FB_PetMount baseMount = FB_PetMountProvider.Instance.GetDataById(1);
            // If the mount table has no row 1, the player starts owning mount 1 but with no
            // skills.
            if (baseMount != null)
            {
                for (int i = 0; i < baseMount.BattleSkillListLength; ++i)
                {
                    int skillId = baseMount.GetBattleSkillList(i);
                    // Negative entries in the battle-skill list are skipped, so they never reach
                    // the skill list.
                    if (skillId >= 0)
                    {
                        SMDPetSkillData data = new SMDPetSkillData();
                        data.Id = skillId;
                        data.Level = 0;
                        m_SkillList.Add(data);
                        m_UnLockSkillList.Add(skillId);
                    }
                }
            }  
        }

        /// <summary>
        /// Loads the server snapshot. The mount flag array is taken as the snapshot's PetMount
        /// value. The selection goes through the SelMountIdx property, so the fitting display
        /// updates as well.
        /// </summary>
        public void Init(SMDPetData data)
        {
            m_Level = data.Level;
            m_Exp = data.Exp;
            m_Mount = data.PetMount;
            SelMountIdx = data.SelMountId;
            m_bNotic = true;
            m_bindYNotic = true;
            // The skill and expiry lists are replaced by the server's; the new-skill list is reset.
            m_SkillList.Clear();
            m_ExpireData.Clear();
            m_SkillList.AddRange(data.MountSkill);
            m_ExpireData.AddRange(data.ExpireData);
            m_UnLockSkillList.Clear();
            m_bIsFirstClick = true;
        }

        public void UdpateExpireData(int id, long expireTime)
        {
            // An id already listed gets the new time; another id is added.
            for (int i = 0; i < m_ExpireData.Count; i++)
            {
                if (m_ExpireData[i].Id == id)
                {
                    // Only the first record with this id is updated before returning.
                    m_ExpireData[i].ExpireTime = expireTime;
                    return;
                }
            }
            SMDPetExpireData data = new SMDPetExpireData();
            data.Id = id;
            data.ExpireTime = expireTime;
            m_ExpireData.Add(data);
        }

        public int Level
        {
            get
            {
                return m_Level;
            }
        }

        public int Exp
        {
            get
            {
                return m_Exp;
            }
        }

        /// <summary>
        /// The setter forwards the index to FittingManager as the horseman equip id.
        /// Init(SMDPetData) and SetSelMountIndex both assign through here, so the displayed mount
        /// follows the stored selection.
        /// </summary>
        public int SelMountIdx
        {
            get
            {
                return m_SelMountIdx;
            }

            set
            {
                m_SelMountIdx = value;
                Singleton<FittingManager>.Instance.SetEquipId(EFittingType.EFT_Hourseman, m_SelMountIdx);
            }
        }

        public bool Notic
        {
            get
            {
                return m_bNotic;
            }
            set
            {
                m_bNotic = value;
            }
        }

        public bool BindNotic
        {
            get
            {
                return m_bindYNotic;
            }
            set
            {
                m_bindYNotic = value;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers show up here.
        /// </summary>
        public List<int> UnLockSkillList
        {
            get
            {
                return m_UnLockSkillList;
            }
        }

        public bool IsFirstClick
        {
            get 
            {
                return m_bIsFirstClick;
            }
            set 
            {
                m_bIsFirstClick = value;
            }
        }

        public void SetLevel(int nLevel)
        {
            m_Level = nLevel;
        }

        public void SetCurExp(int nExp)
        {
            m_Exp = nExp;
        }

        public void SetSelMountIndex(int nIndex)
        {
            SelMountIdx = nIndex;
        }

        /// <summary>
        /// Narrows the long base value to int. A null table row yields 0.
        /// </summary>
        public int GetPetAttrValueByIndex(int nIndex, FB_PetBase nData)
        {
            int nRet = 0;
            if (nData == null)
            {
                return nRet;
            }
            nRet = (int)GetPetAttrBaseValueByIndex(nIndex, nData);
            return nRet;
        }

        /// <summary>
        /// Index 0 to 3 picks HpMax, PMAttack, PMDefence or Speed, in that order; Speed is cast to
        /// int first. Any other index, or a null row, returns 0.
        /// </summary>
        public long GetPetAttrBaseValueByIndex(int nIndex, FB_PetBase nData)
        {
            long nRet = 0;
            if (nData == null)
            {
                return nRet;
            }

            switch (nIndex)
            {
                case 0:
                    nRet = nData.HpMax;
                    break;
                case 1:
                    nRet = nData.PMAttack;
                    break;
                case 2:
                    nRet = nData.PMDefence;
                    break;
                case 3:
                    nRet = (int)nData.Speed;
                    break;
            }

            return nRet;
        }

        /// <summary>
        /// Maps the same 0 to 3 attribute index used by GetPetAttrBaseValueByIndex to an attribute
        /// id; any other index gives -1.
        /// </summary>
        public int GetPetAttrId(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    return 0;
                case 1:
                    return 30; 
                case 2:
                    return 31;
                case 3:
                    return 13;
                default:
                    return -1;
            }
        }

        public bool IsActiveMount(int nId)
        {
            if (m_Mount == null)
            {
                return false;
            }
            return BitOperator.GetBitFlag(m_Mount, nId);
        }

        /// <summary>
        /// Returns -1 both for a mount that is not owned and for an owned mount with no expiry
        /// record. Example: mount 5 owned with a record of 12345 gives 12345, and after
        /// DelPetMount(5, ...) it gives -1 because the ownership bit is cleared.
        /// </summary>
        public long GetExpireTime(int nId)
        {
            if (!IsActiveMount(nId))
            {
                return -1;
            }
            for (int i = 0; i < m_ExpireData.Count; i++)
            {
                if (m_ExpireData[i].Id == nId)
                    return m_ExpireData[i].ExpireTime;
            }
            return -1;
        }

        /// <summary>
        /// Undoes ownership: every expiry record for the mount is set to -1, one skill entry is
        /// removed for each listed skill id, and the mount's bit is cleared. Listed ids with no
        /// entry are ignored. Because of the break, a duplicated skill entry loses only its first
        /// copy per listed id.
        /// </summary>
        public void DelPetMount(int nId, List<int> SkillId)
        {
            for (int i = 0; i < m_ExpireData.Count; i++)
            {
                if (m_ExpireData[i].Id == nId)
                    m_ExpireData[i].ExpireTime = -1;
            }

            for (int j = 0; j < SkillId.Count; j++)
            {
                for (int k = 0; k < m_SkillList.Count; k++)
                {
                    if (m_SkillList[k].Id == SkillId[j])
                    {
                        m_SkillList.RemoveAt(k);
                        break;
                    }
                }
            }
            BitOperator.SetBitFlag(m_Mount, nId, false);
        }

        /// <summary>
        /// Sets the ownership bit and remembers the id as the newest mount; it adds no skills and
        /// no expiry record.
        /// </summary>
        public void SetPetMount(int nId)
        {
            m_NewMountId = nId;
            BitOperator.SetBitFlag(m_Mount, nId, true);
        }

        // 获取宠物技能等级
        public int GetPetSkillLevel(int nSkillId)
        {
            for (int i = 0; i < m_SkillList.Count; i++)
            {
                if (m_SkillList[i].Id == nSkillId)
                {
                    return m_SkillList[i].Level;
                }
            }
            return -1;
        }

        /// <summary>
        /// Lazy reverse index from battle-skill id to the mount that lists it, built once on first
        /// use from the whole mount table. When two mounts list the same skill, the one earlier in
        /// table order wins.
        /// </summary>
        private Dictionary<int, FB_PetMount> petMountSkill = null;
        public FB_PetMount GetPetMountBySkillId(int nSkillId)
        {
            FB_PetMount data;
            if (petMountSkill == null)
            {
                petMountSkill = new Dictionary<int, FB_PetMount>();
                List<FB_PetMount> list = FB_PetMountProvider.Instance.ListData;
                for (int i = 0; i < list.Count; i++)
                {
                    List<int> skillList = FBTools.GetListInt(list[i].GetBattleSkillList, list[i].BattleSkillListLength);
                    for (int j = 0; j < skillList.Count; j++)
                    {
                        if (!petMountSkill.ContainsKey(skillList[j]))
                        {
                            petMountSkill.Add(skillList[j], list[i]);
                        }
                    }
                }
            }
            if (petMountSkill.TryGetValue(nSkillId, out data))
            {
                return data;
            }
            return null;
        }

        public int GetSkillCount()
        {
            return m_SkillList.Count;
        }

        /// <summary>
        /// Adds each id not yet learned at level 0 and records it as newly unlocked. An id repeated
        /// in the input is added once, because the second lookup finds it. The event fires even
        /// when nothing new was added.
        /// </summary>
        public void AddNewPetSkill(List<int> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                int skillId = list[i];

                //判断该技能是否已经存在
                int skillLevel = GetPetSkillLevel(skillId);
                if (skillLevel < 0)
                {
                    //添加
                    SMDPetSkillData data = new SMDPetSkillData();
                    data.Id = skillId;
                    data.Level = 0;
                    m_SkillList.Add(data);

                    //记录获得新技能
                    m_UnLockSkillList.Add(skillId);
                }
            }
            //通知获得新技能
            CEventManager.Instance.FireEvent(EEventType.Event_GetNewPetSkill, null);
        }

        //宠物技能升级
        public void PetSkillLevelUp(int nSkillId, int nLevel)
        {
            for (int i = 0; i < m_SkillList.Count; i++)
            {
                if (m_SkillList[i].Id == nSkillId)
                {
                    m_SkillList[i].Level = nLevel;
                    break;
                }
            }
        }

        // 是否能够学习宠物技能  满足坐骑解锁 物品足够  下级存在
        public bool CanLearnSkill(int nSkillId)
        {
            FB_PetMount petmount = GetPetMountBySkillId(nSkillId);
            if (petmount == null)
            {
                return false;
            }
            bool bActiveMount = IsActiveMount(petmount.Id);
            if (!bActiveMount)
            {
                return false;
            }
            int nLevel = GetPetSkillLevel(nSkillId);
            if (nLevel < 0)
            {
                return false;
            }
            // The current-level row supplies ItemId and ItemCount for the upgrade.
            FB_PetBattleSkill petSkill = FB_PetBattleSkillProvider.Instance.GetDataById(nSkillId + nLevel);
            if (petSkill == null)
            {
                return false;
            }
            // 不存在下级技能
            FB_PetBattleSkill petSkillNext = FB_PetBattleSkillProvider.Instance.GetDataById(nSkillId + nLevel + 1);
            if (petSkillNext == null)
            {
                return false;
            }
            //道具数量不足
            int itemCount=  GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(petSkill.ItemId);;
            if (itemCount < petSkill.ItemCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first mount that is shown on the UI, has unlock type 2 and is not
        /// owned, where the backpack holds at least UnLockParamSec of item UnLockParam.
        /// </summary>
        public bool CanUnlockAnyPetMount()
        {
            List<FB_PetMount> list = FB_PetMountProvider.Instance.ListData;
            for (int i = 0; i < list.Count; i++)
            {
                if(!list[i].IsShowOnUI) continue;
                if(list[i].UnLockType != 2) continue;
                if(IsActiveMount(list[i].Id))continue;

                int cnt = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(list[i].UnLockParam);
                if (cnt >= list[i].UnLockParamSec)
                { 
                    return true;
                }  
            }
            return false;
        }

        public bool CanShowTrainRedPoint()
        {
            return CanShowLevelUpRedPoint() || CanShowSkillLevelUpRedPoint();
        }

        /// <summary>
        /// The next level's row must exist, and so must the mount row whose id equals that level's
        /// Step. Below step 4, any count of the current level's item is enough. From step 4 on, the
        /// items' total UseParam must cover the remaining experience. Example: Exp 1000, m_Exp 400,
        /// UseParam 100 needs 600, so 6 items gives true and 5 gives false.
        /// </summary>
        public bool CanShowLevelUpRedPoint()
        {
            //PetConfig
            FB_PetBase nextLevel = FB_PetBaseProvider.Instance.GetDataById(m_Level + 1);
            if (nextLevel == null)
            {
                return false;
            }
            // The next level's Step is used as a mount id; if no mount row has that id, no red
            // point is shown.
            FB_PetMount level_limit = FB_PetMountProvider.Instance.GetDataById(nextLevel.Step);
            if (level_limit == null)
            {
                return false;
            }

            //C E(C)S  E(m_Level) S(m_exp)
            FB_PetBase data = FB_PetBaseProvider.Instance.GetDataById(m_Level);
            if (data == null)
            {
                return false;
            }
            FB_CommonItem itemData = FB_CommonItemProvider.Instance.GetDataById(data.ItemID);
            if (itemData == null)
            {
                return false;
            }
            int itemCount = GameManager.gameManager.PlayerDataPool.m_oBackPack.GetItemCountByDataId(data.ItemID);

            //阶数
            if (data.Step < 4)
            {
                return itemCount > 0;
            }
            int needExp = data.Exp - m_Exp;
            if (itemData.UseParam * itemCount >= needExp)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries CanLearnSkill on every battle-skill row id and stops at the first learnable one.
        /// Row ids that no mount lists fail at the mount lookup.
        /// </summary>
        public bool CanShowSkillLevelUpRedPoint()
        {
            List<FB_PetBattleSkill> list = FB_PetBattleSkillProvider.Instance.ListData;
            for (int i = 0; i < list.Count; i++)
            {
                if (CanLearnSkill(list[i].Id))
                {
                    return true;
                }
            }   
            return false;
        }

        //神铸
        public List<SMDShengLingUnit> ShengLingList
        {
            get
            {
                return m_ShengLingList;
            }
        }

        /// <summary>
        /// Replaces the list with the server's units, sorts them by ascending Id (comparing by
        /// subtraction), then rebuilds the skill cache from the new steps.
        /// </summary>
        public void FillShengLingData(List<SMDShengLingUnit> vList)
        {
            m_ShengLingList.Clear();
            m_ShengLingList.AddRange(vList);
            m_ShengLingList.Sort(delegate(SMDShengLingUnit left, SMDShengLingUnit right)
            {
                return left.Id - right.Id;
            });
            InitSkillDict();
        }

        //技能相关
        //key为部件ID,list为按部位的技能表（1，2，3对应中心物件的1.2.3）
        private Dictionary<int, List<int>> m_CacheCurSkillDict;

        /// <summary>
        /// Resets parts 8 to 10 to three zero flags each, then copies the current step row's flags
        /// for every unit with Id above 7. Step rows are keyed 200000 + Id*1000 + Step; a unit
        /// without a matching row keeps zeros.
        /// </summary>
        private void InitSkillDict()
        {
            m_CacheCurSkillDict.Clear();
            List<int> part8Skills = new List<int>();
            part8Skills.Add(0);
            part8Skills.Add(0);
            part8Skills.Add(0);
            m_CacheCurSkillDict.Add(8, part8Skills);
            List<int> part9Skills = new List<int>();
            part9Skills.Add(0);
            part9Skills.Add(0);
            part9Skills.Add(0);
            m_CacheCurSkillDict.Add(9, part9Skills);
            List<int> part10Skills = new List<int>();
            part10Skills.Add(0);
            part10Skills.Add(0);
            part10Skills.Add(0);
            m_CacheCurSkillDict.Add(10, part10Skills);
            
            for (int i = 0; i < m_ShengLingList.Count; i++)
            {
                SMDShengLingUnit unit = m_ShengLingList[i];
                if (unit.Id > 7)
                {
                    // Example: unit 9 at step 4 reads row 209004.
                    int dataId = 200000 + unit.Id * 1000 + unit.Step;
                    FB_ShengLingLevelUp data = FB_ShengLingLevelUpProvider.Instance.GetDataById(dataId);
                    if (data != null)
                    {
                        for (int j = 0; j < data.IsActiveListLength; ++j)
                        {
                            m_CacheCurSkillDict[unit.Id][j] = data.GetIsActiveList(j);
                        }
                    }
                }
            }
        }

        private void UpdateSkill(FB_ShengLingLevelUp vData, int nIndex)
        {
            int key = GetJieComponet(vData.Id);
            m_CacheCurSkillDict[key][nIndex] = vData.GetIsActiveList(nIndex);
        }

        /// <summary>
        /// Recovers the part id from a level-up row id by dropping the 100000s place and dividing
        /// by 1000. Example: 209004 gives 9004 and then 9; a level row 109012 also gives 9.
        /// </summary>
        private int GetJieComponet(int nId)
        {
            return (nId) % 100000 / 1000;
        }

        //查找对应部位的缓存解技能表，如果目标no0-中心跟外围十个
        // 目标行技能与缓存表进行对比，如果不相同则表示更新，则更新缓存表
        public bool CanPlaySkillEffect(FB_ShengLingLevelUp vData, int nIndex)
        {
            bool IsWake = false;
            int jieComponent = GetJieComponet(vData.Id);
            List<int> cacheComponent;
            if (!m_CacheCurSkillDict.TryGetValue(jieComponent, out cacheComponent))
            {
                return false;
            }

            if (cacheComponent[nIndex] != vData.GetIsActiveList(nIndex))
            {
                IsWake = true;
                UpdateSkill(vData, nIndex);
            }
            return IsWake;
        }

        /// <summary>
        /// Replaces every entry with a matching Id in place, so order is kept. An Id that is not in
        /// the list is not added, and the skill cache is not rebuilt.
        /// </summary>
        public void UpdateShengLing(SMDShengLingUnit vUnit)
        {
            //寻找结果，更新
            for (int i = 0; i < m_ShengLingList.Count; i++)
            {
                if (m_ShengLingList[i].Id == vUnit.Id)
                {
                    m_ShengLingList[i] = vUnit;
                }
            }
        }

        /// <summary>
        /// An Id already in the list is ignored. Otherwise the unit is appended and the list
        /// re-sorted by Id; the skill cache is not rebuilt.
        /// </summary>
        public void AddShengLing(SMDShengLingUnit vUnit)
        {
            bool add = true;
            for (int i = 0; i < m_ShengLingList.Count; i++)
            {
                if (m_ShengLingList[i].Id == vUnit.Id)
                {
                    add = false;
                    break;
                }
            }

            if (add)
            {
                m_ShengLingList.Add(vUnit);
                m_ShengLingList.Sort(delegate(SMDShengLingUnit left, SMDShengLingUnit right)
                {
                    return left.Id - right.Id;
                });
            }
        }

        /// <summary>
        /// Returns null when the unit is not owned; CanShengLingQH and CanShengLingJie treat null
        /// as nothing to upgrade.
        /// </summary>
        public SMDShengLingUnit GetShengLingItem(int nItemId)
        {
            for (int i = 0; i < m_ShengLingList.Count; i++)
            {
                if (m_ShengLingList[i].Id == nItemId)
                {
                    return m_ShengLingList[i];
                }
            }
            return null;
        }

        //计算能点亮的星星数
        public static int GetShengLingStarCount(SMDShengLingUnit vItem)
        {
            int vRetInt = 0;
            if (vItem.Step == 0)
            {
                return vRetInt;
            }
            if (vItem.Step % 5 == 0)
            {
                vRetInt = 5;
            }
            else
            {
                vRetInt = vItem.Step % 5;
            }

            return vRetInt;
        }

        /// <summary>
        /// Tier for a step. Steps 0 to 5 give 1, 6 to 10 give 2 and 11 to 15 give 3. A multiple of
        /// 5 stays in the tier it completes, which matches GetShengLingStarCount showing 5 stars at
        /// that step.
        /// </summary>
        public static int GetShengLingJieLvl(int Step)
        {
            int retInt = 0;
            if (Step / 5 > 0 && Step % 5 > 0)
            {
                retInt = Step / 5 + 1;
            }
            else if (Step / 5 > 0 && Step % 5 == 0)
            {
                if (Step / 5 - 1 == 0)
                {
                    retInt = 1;
                }
                else
                {
                    retInt = Step / 5;
                }
            }
            else
            {
                retInt = 1;
            }

            return retInt;
        }

        /// <summary>
        /// Nothing shows until the ShengLing function-open bit is set. Each base row is then
        /// checked for activation, level-up or step-up, stopping at the first one possible.
        /// </summary>
        public bool CheckShengLingRedPoint()
        {
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, (int)SystemFunctionManager.FunctionOpen.ShengLing))
            {
                return false;
            }
            bool result = false;
            List<FB_ShengLingBase> data = FB_ShengLingBaseProvider.Instance.ListData;
            for (int i = 0; i < data.Count; i++)
            {
                int oItemId = data[i].Id;
                if (CanShengLingJH(oItemId))
                {
                    result = true;
                    break;
                }

                if (CanShengLingQH(oItemId))
                {
                    result = true;
                    break;
                }

                if (CanShengLingJie(oItemId))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Activation applies only to units not yet owned, and needs the player level to reach
        /// UnlockLevel and the backpack to hold ItemCount of ItemId. A missing base row returns
        /// false.
        /// </summary>
        public bool CanShengLingJH(int nItemId)
        {
            bool bRet = false;
            FB_ShengLingBase data = FB_ShengLingBaseProvider.Instance.GetDataById(nItemId);
            if (data != null)
            {
                bool bNotOwned = true;
                for (int i = 0; i < m_ShengLingList.Count; i++)
                {
                    if (m_ShengLingList[i].Id == nItemId)
                    {
                        bNotOwned = false;
                        break;
                    }
                }
                if (bNotOwned)
                {
                    if (GameManager.gameManager.PlayerDataPool.AttrData.Level >= data.UnlockLevel)
                    {
                        //等于-1则等级满足就可激活
                        if (data.ItemId != -1)
                        {
                            int itemCnt = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(data.ItemId);
                            if (data.ItemCount <= itemCnt)
                            {
                                bRet = true;
                            }
                        }  
                        else
                        {
                            bRet = true;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Level rows are keyed 100000 + id*1000 + Level. Example: unit 3 at level 12 needs rows
        /// 103012 (cost) and 103013; a missing next row means no further level. Units that are not
        /// owned return false.
        /// </summary>
        public bool CanShengLingQH(int nItemId)
        {
            bool bRet = false;
            SMDShengLingUnit data = GetShengLingItem(nItemId);
            if (data != null)
            {
                FB_ShengLingLevelUp curLevelData = FB_ShengLingLevelUpProvider.Instance.GetDataById(100000 + nItemId * 1000 + data.Level);
                FB_ShengLingLevelUp nextLevelData = FB_ShengLingLevelUpProvider.Instance.GetDataById(100000 + nItemId * 1000 + data.Level + 1);
                if (curLevelData != null && nextLevelData != null)
                {
                    int itemCnt = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(curLevelData.ItemId);
                    if (itemCnt >= curLevelData.ItemCount)
                    {
                        bRet = true;
                    }
                }
            }
            return bRet;
        }

        //神铸
        public bool CanShengLingJie(int nItemId)
        {
            bool bRet = false;
            SMDShengLingUnit data = GetShengLingItem(nItemId);
            if (data != null)
            {
                FB_ShengLingLevelUp curStepData = FB_ShengLingLevelUpProvider.Instance.GetDataById(200000 + nItemId * 1000 + data.Step);
                FB_ShengLingLevelUp nextStepData = FB_ShengLingLevelUpProvider.Instance.GetDataById(200000 + nItemId * 1000 + data.Step + 1);
                if (curStepData != null && nextStepData != null)
                {
                    int itemCnt = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(curStepData.ItemId);
                    if (itemCnt >= curStepData.ItemCount)
                    {
                        bRet = true;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Sum of Level over every owned unit; GetDefaultLevel compares it for unlock type 2.
        /// </summary>
        public int GetAllShengLingEquipLvl()
        {
            int nRet = 0;
            for (int i = 0; i < m_ShengLingList.Count; i++)
            {
                nRet += m_ShengLingList[i].Level;
            }
            return nRet;
        }

        /// <summary>
        /// GetDefaultLevel compares this sum for unlock type 3.
        /// </summary>
        public int GetCenterShengLingLvl()
        {
            int nRet = 0;
            for (int i = 0; i < m_ShengLingList.Count; i++)
            {
                if (m_ShengLingList[i].Id > 7)//39需求变更为只计算中心锻造等级
                {
                    nRet += m_ShengLingList[i].Level;
                }
            }
            return nRet;
        }

        /// <summary>
        /// Returns 0 while the copy-scene function is closed. Active limit rows are walked in table
        /// order, and the walk stops at the first active row with an unmet condition. The result is
        /// therefore the BossCount of the last active row passed before that point. Example: active
        /// rows A, B, C where only C fails gives B's count, and a failure at A gives 0.
        /// </summary>
        public static int GetShengLingBossCount()
        {
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, (int)SystemFunctionManager.FunctionOpen.ShengLingCopyScene))
            {
                return 0;
            }
            int nCount = 0;
            FB_ShengLingCopySceneLimit oSelectedData = null;
            List<FB_ShengLingCopySceneLimit> oDataList = FB_ShengLingCopySceneLimitProvider.Instance.ListData;
            for (int i = 0; i < oDataList.Count; i++)
            {
                FB_ShengLingCopySceneLimit cd = oDataList[i];
                if (!cd.IsActive)
                {
                    continue;
                }
                bool bUnmet = false;
                for (int k = 0; k < cd.UnLockTypeListLength; k++)
                {
                    int type = cd.GetUnLockTypeList(k);
                    int value = cd.GetUnLockParamList(k);
                    // Condition slots with type -1 are skipped, and types outside 0 to 2 match no
                    // case and so count as met.
                    if (type == -1)
                    {
                        continue;
                    }
                    switch (type)
                    {
                        case 0:
                            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, value))
                            {
                                bUnmet = true;
                            }
                            break;
                        case 1:
                            if (GameManager.gameManager.PlayerDataPool.AttrData.Level < value)
                            {
                                bUnmet = true;
                            }
                            break;
                        case 2:
                            // Type 2 ignores its parameter and only checks that the last decimal
                            // digit of ChangeJobId is at least 3.
                            if (GameManager.gameManager.PlayerDataPool.ChangeJobId % 10 < 3)
                            {
                                bUnmet = true;
                            }
                            break;
                    }
                    if (bUnmet)
                    {
                        break;
                    }
                }
                if (bUnmet)
                {
                    break;
                }
                oSelectedData = cd;
            }
            if (oSelectedData == null)
            {
                nCount = 0;
            }
            else
            {
                nCount = oSelectedData.BossCount;
            }
            return nCount;
        }

        //获取神铸副本选中副本类型
        public static FB_ShengLingCopySceneType GetDefaultLevel()
        {
            FB_ShengLingCopySceneType oSelectedSceneType = null;
            // Reads the cache through the PetData held by GameManager's player data pool, since
            // this method is static.
            if (GameManager.gameManager.PlayerDataPool.PetData.CacheShengLingCopySceneType != -1)
            {
                return FB_ShengLingCopySceneTypeProvider.Instance.GetDataById(GameManager.gameManager.PlayerDataPool.PetData.CacheShengLingCopySceneType);
            }
            List<FB_ShengLingCopySceneType> oDataList = FB_ShengLingCopySceneTypeProvider.Instance.ListData;
            for (int i = 0; i < oDataList.Count; i++)
            {
                FB_ShengLingCopySceneType cd = oDataList[i];
                if (!cd.IsActive)
                {
                    continue;
                }
                bool bUnmet = false;
                for (int k = 0; k < cd.UnLockTypeListLength; k++)
                {
                    int type = cd.GetUnLockTypeList(k);
                    int value = cd.GetUnLockParamList(k);
                    if (type == -1)
                    {
                        continue;
                    }
                    switch (type)
                    {
                        case 1:
                            if (GameManager.gameManager.PlayerDataPool.AttrData.Level < value)
                            {
                                bUnmet = true;
                            }
                            break;
                        case 2:
                            if (GameManager.gameManager.PlayerDataPool.PetData.GetAllShengLingEquipLvl() < value)
                            {
                                bUnmet = true;
                            }
                            break;
                        case 3:
                            if (GameManager.gameManager.PlayerDataPool.PetData.GetCenterShengLingLvl() < value)
                            {
                                bUnmet = true;
                            }
                            break;
                    }
                    if (bUnmet)
                    {
                        break;
                    }
                }
                if (bUnmet)
                {
                    break;
                }
                oSelectedSceneType = cd;
            }

            //默认选择普通
            if (oSelectedSceneType == null)
            {
                oSelectedSceneType = FB_ShengLingCopySceneTypeProvider.Instance.ListData[1];
            }
            return oSelectedSceneType;
        }

        /// <summary>
        /// -1 means no cached choice; any other value makes GetDefaultLevel return that row
        /// directly.
        /// </summary>
        public int CacheShengLingCopySceneType { get; set; }
        
        /// <summary>
        /// The level threshold comes from client config 50001, defaulting to 300. At or above it,
        /// the method looks up the stone's item and, depending on config 1122 and the owned count,
        /// sends single or use-all requests, or asks with a dialog. Below it, clicks on the same id
        /// are counted so that only the fourth quick click opens the dialog.
        /// </summary>
        public static void SendBatchUseItemMsg(int id, QuickUseSoulStoneType useType)
        {
            int level = GameManager.gameManager.PlayerDataPool.AttrData.Level;
            int limitLevel = 300;
            FB_ClientConfig config = FB_ClientConfigProvider.Instance.GetDataById(50001);
            if (config != null)
            {
                limitLevel = config.Param;
            }

            bool TSAll = level >= limitLevel;
            // Shared sender for both stone types. Its argument is read as a bool for IsAll, so it
            // can be called directly with false or passed as the dialog's OK callback, which
            // supplies the choice.
            MessageBoxLogic.OnOKClickParam okAction = delegate(System.Object o)
            {
                if (useType == QuickUseSoulStoneType.ShenWen)
                {
                    CG_AddJieSoulStone_Ask Send = new CG_AddJieSoulStone_Ask();
                    Send.Id = id;
                    Send.IsAll = (Boolean)o;
                    NetworkSystem.Instance.SendMessage(Send);
                }
                else
                {
                    CG_AddPetSoulStone_Ask Send = new CG_AddPetSoulStone_Ask();
                    Send.Id = id;
                    Send.IsAll = (Boolean)o;
                    NetworkSystem.Instance.SendMessage(Send);
                }
            };
            if (TSAll)//级别够，逐次询问是否全使用
            {
                int TSItemID = -1;

                if (useType == QuickUseSoulStoneType.ShenWen)
                {
                    FB_JieSoulStone SS = FB_JieSoulStoneProvider.Instance.GetDataById(id);
                    TSItemID = SS.ItemID;
                }
                else
                {
                    FB_PetSoulStone SS = FB_PetSoulStoneProvider.Instance.GetDataById(id);
                    TSItemID = SS.ItemID;
                }
                    
                // An item id of -1 from the stone row ends the call without sending anything.
                if (TSItemID == -1)return;
                int TSCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(TSItemID);
                FB_ClientConfig oConfigData1122 = FB_ClientConfigProvider.Instance.GetDataById(1122);
                if (oConfigData1122 != null)
                {
                    // Param 1 skips the dialog: with none of the item owned it sends a single-use
                    // request, and otherwise a use-all request.
                    if (oConfigData1122.Param == 1)
                    {
                        if (TSCount < 1)
                        {
                            okAction.Invoke(false);
                        }
                        else
                        {
                            if (useType == QuickUseSoulStoneType.ShenWen)
                            {
                                CG_AddJieSoulStone_Ask Send = new CG_AddJieSoulStone_Ask();
                                Send.Id = id;
                                // TSAll is true in this branch, so this request asks to use all.
                                Send.IsAll = TSAll;
                                NetworkSystem.Instance.SendMessage(Send);
                            }
                            else
                            {
                                CG_AddPetSoulStone_Ask Send = new CG_AddPetSoulStone_Ask();
                                Send.Id = id;
                                Send.IsAll = TSAll;
                                NetworkSystem.Instance.SendMessage(Send);
                            }
                        } 
                    }
                    else
                    {
                        // With fewer than 6 items it sends a single-use request; with 6 or more it
                        // lets the player choose through the dialog.
                        if (TSCount < 6)
                        {
                            okAction.Invoke(false);
                        }
                        else
                        {
                            string text = StrDictionary.GetClientDictionaryString(36025);
                            MessageBoxLogic.OpenOKCancelBox(text, null, okAction, null, true, null, NGUIText.Alignment.Left, -1, -1, StrDictionary.GetClientDictionaryString(1990001), StrDictionary.GetClientDictionaryString(1990002));
                        }
                    }
                }
                else
                {
                    if (TSCount < 6)
                    {
                        okAction.Invoke(false);
                    }
                    else
                    {
                        string text = StrDictionary.GetClientDictionaryString(36025);
                        MessageBoxLogic.OpenOKCancelBox(text, null, okAction, null, true, null, NGUIText.Alignment.Left, -1, -1, StrDictionary.GetClientDictionaryString(1990001), StrDictionary.GetClientDictionaryString(1990002));
                    }
                }
            }
            else//级别不够，一批一批使用，一次最多三批，且需要点击三次，每次间隔不超过2秒
            {
                // A new window starts when the id changes or when more than 2000 has passed since
                // the window opened; clicks inside the window do not extend it. Example: clicks at
                // 0, 800 and 1500 send three single uses, and a click at 1900 opens the dialog.
                if (m_UseItemId != id || (ServerTimeHelper.CurServerTime - m_UseItemTime) > 2000)
                {
                    m_UseItemTime = ServerTimeHelper.CurServerTime;
                    m_UseItemCount = 0;
                    m_UseItemId = id;
                }

                // On the fourth click in a window, the counters are cleared and the id is set to
                // 0, so the next click always starts a new window.
                if (m_UseItemCount >= 3)
                {
                    m_UseItemCount = 0;
                    m_UseItemId = 0;
                    m_UseItemTime = ServerTimeHelper.CurServerTime;
                    string text = StrDictionary.GetClientDictionaryString(36025);
                    MessageBoxLogic.OpenOKCancelBox(text, null, okAction, null, true, null, NGUIText.Alignment.Left, -1, -1, StrDictionary.GetClientDictionaryString(1990001), StrDictionary.GetClientDictionaryString(1990002));
                }
                else
                {
                    okAction.Invoke(false);
                    m_UseItemCount++;
                }
            }
        }
    }
}
