using System.Collections.Generic;

// Tables of the red points, weather, first recharge and flash sale.
namespace Shark
{
    /// <summary>A suit: four shared pieces and, per class, the hair, clothes and weapon (-1 none).</summary>
    public class FB_TaoZhuangBase : IDataUnit
    {
        public int ID;
        private List<int> m_ItemIdList, m_MenPaiHairList, m_MenPaiClothesList, m_MenPaiWeaponList;
        public int GetItemIdList(int i) { return i < m_ItemIdList.Count ? m_ItemIdList[i] : -1; }
        public int GetMenPaiHairList(int i) { return i < m_MenPaiHairList.Count ? m_MenPaiHairList[i] : -1; }
        public int GetMenPaiClothesList(int i) { return i < m_MenPaiClothesList.Count ? m_MenPaiClothesList[i] : -1; }
        public int GetMenPaiWeaponList(int i) { return i < m_MenPaiWeaponList.Count ? m_MenPaiWeaponList[i] : -1; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); m_ItemIdList = r.Ints(); m_MenPaiHairList = r.Ints(); m_MenPaiClothesList = r.Ints(); m_MenPaiWeaponList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_TaoZhuangBaseProvider : DataInstance<FB_TaoZhuangBase> { }

    /// <summary>A suit tier (BaseID*100+tier): the pieces it needs.</summary>
    public class FB_TaoZhuangAttr : IDataUnit
    {
        public int ID, Quantity;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Quantity = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_TaoZhuangAttrProvider : DataInstance<FB_TaoZhuangAttr> { }

    /// <summary>A level-rush (ChongJi) gift: its bit in the claimed mask (MD 2803) and its RMB pack (0 or less: free).</summary>
    public class FB_ChongJiGift : IDataUnit
    {
        public int ID, MDIndex, RmbId;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); MDIndex = r.Int(); RmbId = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_ChongJiGiftProvider : DataInstance<FB_ChongJiGift> { }

    /// <summary>A pack sold for money: Price in hundredths of a yuan, MDId the slot counting purchases, its items.</summary>
    public class FB_RMB : IDataUnit
    {
        public int ID, Price, MDId, ShopId;
        public string Name, PlatformProductId;
        private List<int> m_ItemIdList, m_ItemCountList;
        public int ItemIdListLength { get { return m_ItemIdList.Count; } }
        public int GetItemIdList(int i) { return m_ItemIdList[i]; }
        public int GetItemCountList(int i) { return m_ItemCountList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Name = r.Str(); Price = r.Int(); MDId = r.Int(); ShopId = r.Int(); PlatformProductId = r.Str(); m_ItemIdList = r.Ints(); m_ItemCountList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_RMBProvider : DataInstance<FB_RMB> { }

    public class FB_OperationActivityList : IDataUnit
    {
        public int ID, OpenLevel, GiftType;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); OpenLevel = r.Int(); GiftType = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_OperationActivityListProvider : DataInstance<FB_OperationActivityList> { }

    /// <summary>
    /// An operation gift: Type (the list's GiftType), Param (a level, or for first-recharge tiers 700-702 the
    /// recharge total needed), NumLimit (-1 unlimited), a per-class gift and the shared gifts.
    /// </summary>
    public class FB_OperationActivityGift : IDataUnit
    {
        public int ID, Type, Param, NumLimit, GiftJobNum;
        private List<int> m_GiftJobIDList, m_GiftIDList, m_GiftNumList;
        public int GetGiftJobIDList(int i) { return m_GiftJobIDList[i]; }
        public int GiftIDListLength { get { return m_GiftIDList.Count; } }
        public int GetGiftIDList(int i) { return m_GiftIDList[i]; }
        public int GetGiftNumList(int i) { return m_GiftNumList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); Type = r.Int(); Param = r.Int(); NumLimit = r.Int(); GiftJobNum = r.Int(); m_GiftJobIDList = r.Ints(); m_GiftIDList = r.Ints(); m_GiftNumList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_OperationActivityGiftProvider : DataInstance<FB_OperationActivityGift> { }

    public class FB_SYHYuanBaoInvestType : IDataUnit
    {
        public int ID;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_SYHYuanBaoInvestTypeProvider : DataInstance<FB_SYHYuanBaoInvestType> { }

    /// <summary>An ingot-investment task (type*100+task): the level that makes its reward claimable.</summary>
    public class FB_SYHYuanBaoInvest : IDataUnit
    {
        public int ID, NeedLevel;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); NeedLevel = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_SYHYuanBaoInvestProvider : DataInstance<FB_SYHYuanBaoInvest> { }

    /// <summary>A scene's shader values (WeatherManager); colours packed 0xRRGGBB.</summary>
    public class FB_SceneShaderParam : IDataUnit
    {
        public int ID;
        public bool IsWeather;
        public float FirstDiffusePower, SecondDiffusePower, FakeLightDirX, FakeLightDirY, FakeLightDirZ, FirstShadowFactor, FirstFinalPower,
            SecondShadowFactor, SecondFinalPower, FogStart, FogEnd, FogHightPower, FogLowLimit, FogPowerLimit;
        public int Ambient, PBRAmbientColorDay, PBRLightColorDay, PBRBackLightColorDay, PBRAmbientColorNight, PBRLightColorNight, PBRBackLightColorNight;
        public void Load(string row)
        {
            FBRow r = new FBRow(row);
            ID = r.Int(); IsWeather = r.Bool();
            FirstDiffusePower = r.Float(); SecondDiffusePower = r.Float(); FakeLightDirX = r.Float(); FakeLightDirY = r.Float(); FakeLightDirZ = r.Float();
            FirstShadowFactor = r.Float(); FirstFinalPower = r.Float(); SecondShadowFactor = r.Float(); SecondFinalPower = r.Float();
            FogStart = r.Float(); FogEnd = r.Float(); FogHightPower = r.Float(); FogLowLimit = r.Float(); FogPowerLimit = r.Float();
            Ambient = Hex(r); PBRAmbientColorDay = Hex(r); PBRLightColorDay = Hex(r); PBRBackLightColorDay = Hex(r);
            PBRAmbientColorNight = Hex(r); PBRLightColorNight = Hex(r); PBRBackLightColorNight = Hex(r);
        }
        public int GetId() { return ID; }
        public static int Hex(FBRow r) { string s = r.Str(); return s.Length == 0 ? 0 : System.Convert.ToInt32(s, 16); }
    }
    public class FB_SceneShaderParamProvider : DataInstance<FB_SceneShaderParam> { }

    /// <summary>A flash-sale gift: the direct-purchase activity id (IapId), its kind (Type) and its RMB packs.</summary>
    public class FB_IapGift2 : IDataUnit
    {
        public int ID, IapId, Type;
        private List<int> m_RmbIdList;
        public int GetRmbIdList(int i) { return m_RmbIdList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); IapId = r.Int(); Type = r.Int(); m_RmbIdList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_IapGift2Provider : DataInstance<FB_IapGift2> { }

    /// <summary>A flash-sale pack by RMB id: the purchase limit per RefreshType (1 day, 2 month, 3 week, 4 ever; -1 none) and its items.</summary>
    public class FB_IapGiftReward2 : IDataUnit
    {
        public int ID, RefreshType, LimitValue;
        private List<int> m_ItemIdList, m_ItemCountList;
        public int ItemIdListLength { get { return m_ItemIdList.Count; } }
        public int GetItemIdList(int i) { return m_ItemIdList[i]; }
        public int GetItemCountList(int i) { return m_ItemCountList[i]; }
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); RefreshType = r.Int(); LimitValue = r.Int(); m_ItemIdList = r.Ints(); m_ItemCountList = r.Ints(); }
        public int GetId() { return ID; }
    }
    public class FB_IapGiftReward2Provider : DataInstance<FB_IapGiftReward2> { }
}
