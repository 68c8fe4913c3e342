/*
 * Caches rows of the "scenario" table, each with an int id, an int type and a string content. The
 * rows are read through a CSVReader that Instance() fetches once from ConfigManager. NewInstance
 * clears the cache and replaces the reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 剧本 行数据结构
    /// </summary>
    public class scenario
    {
      public const string _id = "id";
      public const string _type = "type";
      public const string _content = "content";
      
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
                /// 类型
                /// </summary>
                public int type;
            /// <summary>
                /// 内容
                /// </summary>
                public string content;
            
        }
        
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Holds one entry per distinct id string, so "2" and "02" are cached apart.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException at this lookup.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.type = Instance().getintById(id, _type);
            temp.content = Instance().getstringById(id, _content);
            
            // Stored and returned as the same object, so callers share one line per id string.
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
                    // Rechecked under the lock so two threads that both saw null do not both
                    // fetch.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("scenario");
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
            // Cleared before the swap so rows from the old reader are not served again.
            m_datadic.Clear();
            _instance = new CSVReader("scenario");
            return _instance;
        }
    }
}
