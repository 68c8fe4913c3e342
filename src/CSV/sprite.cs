/*
 * Caches rows of the "sprite" table, keyed by the lookup string, as line objects with three int
 * and seven string columns read through a shared CSVReader. Instance() fetches that reader from
 * ConfigManager once under a double-checked lock. NewInstance clears the cache and installs a
 * newly built reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 妖精花瓶 行数据结构
    /// </summary>
    public class sprite
    {
      /// <summary>
      /// Column keys passed to the reader's getters.
      /// </summary>
      public const string _id = "id";
      public const string _type = "type";
      public const string _level = "level";
      public const string _skillId = "skillId";
      public const string _skillName = "skillName";
      public const string _skin = "skin";
      public const string _name = "name";
      public const string _describe = "describe";
      public const string _atlas = "atlas";
      public const string _icon = "icon";
      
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
                /// 等级
                /// </summary>
                public int level;
            /// <summary>
                /// 技能Id
                /// </summary>
                public string skillId;
            /// <summary>
                /// 技能名字
                /// </summary>
                public string skillName;
            /// <summary>
                /// 皮肤
                /// </summary>
                public string skin;
            /// <summary>
                /// name
                /// </summary>
                public string name;
            /// <summary>
                /// describe
                /// </summary>
                public string describe;
            /// <summary>
                /// atlas
                /// </summary>
                public string atlas;
            /// <summary>
                /// 图标
                /// </summary>
                public string icon;
            
        }
        
        /// <summary>
        /// Volatile, to pair with the unlocked check in Instance().
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed by the exact string, so "8" and "08" make two entries.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes ten reads, each via Instance().
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.type = Instance().getintById(id, _type);
            temp.level = Instance().getintById(id, _level);
            // skillId is read as a string, unlike the int id, type and level columns.
            temp.skillId = Instance().getstringById(id, _skillId);
            temp.skillName = Instance().getstringById(id, _skillName);
            temp.skin = Instance().getstringById(id, _skin);
            temp.name = Instance().getstringById(id, _name);
            temp.describe = Instance().getstringById(id, _describe);
            temp.atlas = Instance().getstringById(id, _atlas);
            temp.icon = Instance().getstringById(id, _icon);
            
            // The cached line and the returned line are one object, so callers share it.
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
                // Taken only while no reader is set; later calls return through the outer check.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // A null result keeps the field null, and the next call retries the fetch.
                        _instance = ConfigManager.GetCsvData("sprite");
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
            // Cleared first so rows from the old reader are rebuilt from the new one on their next
            // lookup.
            m_datadic.Clear();
            // Constructed from the table name rather than fetched from ConfigManager.
            _instance = new CSVReader("sprite");
            return _instance;
        }
    }
}
