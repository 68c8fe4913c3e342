/*
 * Turns rows of the "equip_effect" table into typed line objects and caches them by the id string
 * a caller passes in. getline returns a cached row when there is one. On a miss it reads each
 * column through Instance(), which fetches the shared CSVReader from ConfigManager once, under a
 * double-checked lock. NewInstance empties the cache and replaces the reader with one it
 * constructs directly, so rows built after that call come from the new reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 装备效果 行数据结构
    /// </summary>
    public class equip_effect
    {
      /// <summary>
      /// Column keys handed to the reader. Each value is the name of the line field it fills,
      /// without the leading underscore.
      /// </summary>
      public const string _id = "id";
      public const string _name = "name";
      public const string _des = "des";
      public const string _cd = "cd";
      public const string _trigger_type = "trigger_type";
      public const string _trigger_args = "trigger_args";
      public const string _effect_type = "effect_type";
      public const string _effect_args = "effect_args";
      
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
                /// name
                /// </summary>
                public string name;
            /// <summary>
                /// des
                /// </summary>
                public string des;
            /// <summary>
                /// cd
                /// </summary>
                public float cd;
            /// <summary>
                /// trigger_type
                /// </summary>
                public int trigger_type;
            /// <summary>
                /// trigger_args
                /// </summary>
                public string trigger_args;
            /// <summary>
                /// effect_type
                /// </summary>
                public int effect_type;
            /// <summary>
                /// effect_args
                /// </summary>
                public string effect_args;
            
        }
        
        /// <summary>
        /// Volatile, so a reader that one thread publishes inside Instance() is visible to other
        /// threads that skip the lock.
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed by the exact string passed to getline, compared ordinally. So "7" and "07" make
        /// two entries even if the reader maps both to one row.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // A miss reads eight columns: id, trigger_type and effect_type as int, cd as float,
            // and name, des, trigger_args and effect_args as strings.
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.name = Instance().getstringById(id, _name);
            temp.des = Instance().getstringById(id, _des);
            temp.cd = Instance().getfloatById(id, _cd);
            temp.trigger_type = Instance().getintById(id, _trigger_type);
            temp.trigger_args = Instance().getstringById(id, _trigger_args);
            temp.effect_type = Instance().getintById(id, _effect_type);
            temp.effect_args = Instance().getstringById(id, _effect_args);
            
            // The stored object is also the one returned, so changing its fields changes what
            // later getline calls for this id return.
            m_datadic.Add(id, temp);
            return temp;
        }

        /// <summary>
        /// 实例化CSVReader对象 并赋值 挂载
        /// </summary>
        /// <returns></returns>
        public static CSVReader Instance()
        {
           // The outer check lets calls after the first skip the lock. This matters because
           // getline calls Instance() once per column.
           if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("equip_effect");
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
            // Cleared before the swap so rows built from the old reader stop being served. Line
            // objects that callers already hold keep their old values.
            m_datadic.Clear();
            _instance = new CSVReader("equip_effect");
            return _instance;
        }
    }
}
