/*
 * Reads rows of the "map" table into cached line objects with one int column and five string
 * columns. The reads use a CSVReader that Instance() fetches from ConfigManager once. NewInstance
 * clears the cache and builds a new reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 地图 行数据结构
    /// </summary>
    public class map
    {
      /// <summary>
      /// Column keys; only id is read as int, and the rest are read as strings.
      /// </summary>
      public const string _id = "id";
      public const string _prefab = "prefab";
      public const string _name = "name";
      public const string _chapterName = "chapterName";
      public const string _type = "type";
      public const string _effectName = "effectName";
      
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
                /// 预设点名
                /// </summary>
                public string prefab;
            /// <summary>
                /// 显示名字
                /// </summary>
                public string name;
            /// <summary>
                /// 章节名
                /// </summary>
                public string chapterName;
            /// <summary>
                /// 地图类型
                /// </summary>
                public string type;
            /// <summary>
                /// 特效类型
                /// </summary>
                public string effectName;
            
        }
        
        /// <summary>
        /// Volatile, so the unlocked null check in Instance() sees a reader stored by another
        /// thread.
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed by the caller's exact string, so "4" and "04" are cached separately.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes six reads, each through Instance().
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.prefab = Instance().getstringById(id, _prefab);
            temp.name = Instance().getstringById(id, _name);
            temp.chapterName = Instance().getstringById(id, _chapterName);
            // type is read as a string here, while the item, magics, monster, scenario, skill and
            // sprite tables read their type column as int.
            temp.type = Instance().getstringById(id, _type);
            temp.effectName = Instance().getstringById(id, _effectName);
            
            // The cached line is the one returned, so callers share it.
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
                    if (_instance == null)
                    {
                        // A null result leaves the field null, and the fetch repeats on the next
                        // call.
                        _instance = ConfigManager.GetCsvData("map");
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
            // Cleared before the swap so no row from the old reader is served afterwards.
            m_datadic.Clear();
            _instance = new CSVReader("map");
            return _instance;
        }
    }
}
