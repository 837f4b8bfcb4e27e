using System.Collections.Generic;
using UnityEngine;

namespace Shark
{
    /// <summary>
    /// One row of a table: filled from a tab-separated line, keyed by its id.
    /// </summary>
    public interface IDataUnit
    {
        void Load(string dataRow);
        int GetId();
    }

    /// <summary>
    /// A table of rows of T. The shipped tables load on first use from Resources "Tables/&lt;T&gt;"
    /// (first line names the columns); downloaded text is handed to Load.
    /// </summary>
    public class DataInstance<T> where T : IDataUnit, new()
    {
        private static DataInstance<T> m_sInstance;
        private Dictionary<int, T> m_Data = new Dictionary<int, T>();
        private List<T> m_ListData = new List<T>();

        public static DataInstance<T> Instance
        {
            get
            {
                if (m_sInstance == null)
                {
                    m_sInstance = new DataInstance<T>();
                    TextAsset asset = Resources.Load<TextAsset>("Tables/" + typeof(T).Name);
                    if (asset != null)
                        m_sInstance.Load(asset.text);
                }
                return m_sInstance;
            }
        }

        public List<T> ListData { get { return m_ListData; } }

        public Dictionary<int, T> GetData()
        {
            return m_Data;
        }

        public T GetDataById(int id)
        {
            T data;
            m_Data.TryGetValue(id, out data);
            return data;
        }

        /// <summary>
        /// Replaces the rows with those of the text: the first line names the columns, blank lines
        /// are skipped and a line's trailing '\r' is dropped.
        /// </summary>
        public void Load(string text)
        {
            m_Data.Clear();
            m_ListData.Clear();
            string[] lines = text.TrimStart('\uFEFF').Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0)
                    continue;
                T row = new T();
                row.Load(line);
                m_Data[row.GetId()] = row;
                m_ListData.Add(row);
            }
        }
    }
}
