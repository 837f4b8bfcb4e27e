using System.Collections.Generic;
using Shark;

namespace Games.Item
{
    /// <summary>An item stack: table id, count, star count, the equip component it goes on and its
    /// active (expiry) time in server milliseconds.</summary>
    public partial class CItem
    {
        public int ItemId = -1;
        public int ItemCount;
        public int StartCount;
        public int Component = -1;
        public long ActiveTime;

        public FB_CommonItem GetCommonItemTab { get { return FB_CommonItemProvider.Instance.GetDataById(ItemId); } }

        public int GetQuality()
        {
            FB_CommonItem tab = GetCommonItemTab;
            return tab != null ? tab.Quality : 0;
        }
    }

    /// <summary>An item container: the backpack or the worn equipment.</summary>
    public partial class ItemPack
    {
        private readonly List<CItem> m_Items = new List<CItem>();

        public List<CItem> GetList() { return m_Items; }

        public void SetItems(List<SMDItem> items)
        {
            m_Items.Clear();
            foreach (SMDItem smdItem in items)
                m_Items.Add(new CItem { ItemId = smdItem.ItemId, ItemCount = smdItem.Count, StartCount = smdItem.StarCount, Component = smdItem.Component, ActiveTime = smdItem.ActiveTime });
        }

        public int GetItemCountByDataId(int dataId)
        {
            int count = 0;
            foreach (CItem item in m_Items) if (item.ItemId == dataId) count += item.ItemCount;
            return count;
        }

        public CItem GetItemByItemId(int dataId) { return m_Items.Find(i => i.ItemId == dataId); }

        /// <summary>The items for an equip component, in a list from MyListPool (the caller recycles it).</summary>
        public List<CItem> GetEquipedListByComponent(int component)
        {
            List<CItem> list = MyListPool<CItem>.Get();
            foreach (CItem item in m_Items) if (item.Component == component) list.Add(item);
            return list;
        }

        public CItem GetEquipedItemByComponent(int component) { return m_Items.Find(i => i.Component == component); }

        public int GetEquipStarCount()
        {
            int stars = 0;
            foreach (CItem item in m_Items) stars += item.StartCount;
            return stars;
        }
    }
}
