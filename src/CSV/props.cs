/*
 * Caches rows of the "props" table, each with one int id and four float columns. The rows are read
 * through a lazily fetched shared CSVReader, and NewInstance drops the cache and builds a new
 * reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 城堡强化 行数据结构
    /// </summary>
    public class props
    {
      /// <summary>
      /// Column keys; hp, atk, def and crtv are read as float here.
      /// </summary>
      public const string _id = "id";
      public const string _hp = "hp";
      public const string _atk = "atk";
      public const string _def = "def";
      public const string _crtv = "crtv";
      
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
                /// 生命值
                /// </summary>
                public float hp;
            /// <summary>
                /// 攻击
                /// </summary>
                public float atk;
            /// <summary>
                /// 防御
                /// </summary>
                public float def;
            /// <summary>
                /// 暴击
                /// </summary>
                public float crtv;
            
        }
        
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed by the caller's string, compared ordinally.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes five reads, each through Instance().
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.hp = Instance().getfloatById(id, _hp);
            temp.atk = Instance().getfloatById(id, _atk);
            temp.def = Instance().getfloatById(id, _def);
            temp.crtv = Instance().getfloatById(id, _crtv);
            
            // The cached line is the returned one, so edits to its fields persist for later
            // lookups of this id.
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
                // Entered only while no reader is set. The inner check then prevents a second
                // fetch by a thread that was waiting.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // A null result leaves the field null, and the next call retries.
                        _instance = ConfigManager.GetCsvData("props");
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
            // Cleared first so later lookups rebuild their rows from the new reader.
            m_datadic.Clear();
            _instance = new CSVReader("props");
            return _instance;
        }
    }
}
