/*
 * Caches rows of the "hero" table, keyed by the lookup string, as line objects with four int
 * columns. The columns are read through a lazily fetched shared CSVReader, and NewInstance drops
 * the cache and installs a new reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 英雄等级 行数据结构
    /// </summary>
    public class hero
    {
      /// <summary>
      /// Column keys for the reader; getline reads all four as int.
      /// </summary>
      public const string _id = "id";
      public const string _level = "level";
      public const string _exp = "exp";
      public const string _combat = "combat";
      
        /// <summary>
        /// 一行
        /// </summary>
        public class line
        {
            /// <summary>
                /// id
                /// </summary>
                public int id;
            /// <summary>
                /// 等级
                /// </summary>
                public int level;
            /// <summary>
                /// 经验上限
                /// </summary>
                public int exp;
            /// <summary>
                /// 每级战力
                /// </summary>
                public int combat;
            
        }
        
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Holds one entry per distinct id string, so getline("3") and getline("03") create
        /// separate entries.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes four reads, each through Instance(). If no reader has been set yet,
            // the first of these reads triggers the ConfigManager fetch.
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.level = Instance().getintById(id, _level);
            temp.exp = Instance().getintById(id, _exp);
            temp.combat = Instance().getintById(id, _combat);
            
            // The cache holds the same object that is returned, so callers share one line per id
            // string.
            m_datadic.Add(id, temp);
            return temp;
        }

        /// <summary>
        /// 实例化CSVReader对象 并赋值 挂载
        /// </summary>
        /// <returns></returns>
        public static CSVReader Instance()
        {
           if (_instance == null)
            {
                lock (lockHelper)
                {
                    // Rechecked after taking the lock because another thread may have stored the
                    // reader while this one waited.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("hero");
                    }
                }
            }
            return _instance;;
        }

        /// <summary>
        /// 获取实例化对象 并赋值
        /// </summary>
        /// <returns></returns>
        public static CSVReader NewInstance()
        {
            // Cleared first so that lookups after the swap rebuild their rows from the new reader.
            m_datadic.Clear();
            _instance = new CSVReader("hero");
            return _instance;
        }
    }
}
