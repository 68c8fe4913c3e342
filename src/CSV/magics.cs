/*
 * Caches typed rows of the "magics" table by lookup string, reading eighteen columns per new row.
 * The reads go through a shared CSVReader that Instance() fetches lazily from ConfigManager.
 * NewInstance empties the cache and installs a newly constructed reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 魔法表 行数据结构
    /// </summary>
    public class magics
    {
      /// <summary>
      /// Keys for the reader's getters, one per field of line.
      /// </summary>
      public const string _id = "id";
      public const string _name = "name";
      public const string _describe = "describe";
      public const string _type = "type";
      public const string _atlas = "atlas";
      public const string _popIcon = "popIcon";
      public const string _effectOffsetPos = "effectOffsetPos";
      public const string _layer = "layer";
      public const string _zoom = "zoom";
      public const string _hp = "hp";
      public const string _atk = "atk";
      public const string _def = "def";
      public const string _crtv = "crtv";
      public const string _aspd = "aspd";
      public const string _mspd = "mspd";
      public const string _skill_CD = "skill_CD";
      public const string _buff_dur = "buff_dur";
      public const string _debuff = "debuff";
      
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
                /// 名字
                /// </summary>
                public string name;
            /// <summary>
                /// 描述
                /// </summary>
                public string describe;
            /// <summary>
                /// 类型
                /// </summary>
                public int type;
            /// <summary>
                /// 图集
                /// </summary>
                public string atlas;
            /// <summary>
                /// 模型图标
                /// </summary>
                public string popIcon;
            /// <summary>
                /// 特效偏移
                /// </summary>
                public Vector3 effectOffsetPos;
            /// <summary>
                /// 层级
                /// </summary>
                public int layer;
            /// <summary>
                /// 缩放
                /// </summary>
                public float zoom;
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
            /// <summary>
                /// 攻速
                /// </summary>
                public float aspd;
            /// <summary>
                /// 移速
                /// </summary>
                public float mspd;
            /// <summary>
                /// 技能CD
                /// </summary>
                public float skill_CD;
            /// <summary>
                /// 增益持续时间
                /// </summary>
                public float buff_dur;
            /// <summary>
                /// 减益持续时间
                /// </summary>
                public string debuff;
            
        }
        
        /// <summary>
        /// Shared by the three static methods; volatile for the lock-free read in Instance().
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Holds one line per distinct id string. A cached row is not re-read until NewInstance
        /// clears the dictionary.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException here because Dictionary rejects null keys.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Three columns are int (id, type, layer), nine are float, five are strings and
            // effectOffsetPos is a Vector3, eighteen in all.
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.name = Instance().getstringById(id, _name);
            temp.describe = Instance().getstringById(id, _describe);
            temp.type = Instance().getintById(id, _type);
            temp.atlas = Instance().getstringById(id, _atlas);
            temp.popIcon = Instance().getstringById(id, _popIcon);
            // The only column read with getVector3ById. Vector3 is a struct, so the line keeps its
            // own copy of the value.
            temp.effectOffsetPos = Instance().getVector3ById(id, _effectOffsetPos);
            temp.layer = Instance().getintById(id, _layer);
            temp.zoom = Instance().getfloatById(id, _zoom);
            temp.hp = Instance().getfloatById(id, _hp);
            temp.atk = Instance().getfloatById(id, _atk);
            temp.def = Instance().getfloatById(id, _def);
            temp.crtv = Instance().getfloatById(id, _crtv);
            temp.aspd = Instance().getfloatById(id, _aspd);
            temp.mspd = Instance().getfloatById(id, _mspd);
            temp.skill_CD = Instance().getfloatById(id, _skill_CD);
            temp.buff_dur = Instance().getfloatById(id, _buff_dur);
            // debuff is read as a string, unlike buff_dur just above, which is a float.
            temp.debuff = Instance().getstringById(id, _debuff);
            
            // The returned object and the cached object are the same reference, so edits by one
            // caller are seen by later lookups of that id.
            m_datadic.Add(id, temp);
            return temp;
        }

        /// <summary>
        /// 实例化CSVReader对象 并赋值 挂载
        /// </summary>
        /// <returns></returns>
        public static CSVReader Instance()
        {
           // Fast path: when the reader is already set, this returns it without locking.
           if (_instance == null)
            {
                lock (lockHelper)
                {
                    // The second check inside the lock stops two threads that both saw null from
                    // fetching twice.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("magics");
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
            // Cleared first; otherwise lookups after the swap would keep returning rows read from
            // the previous reader.
            m_datadic.Clear();
            // Constructed directly from the table name. ConfigManager is not asked again while
            // this reader is set.
            _instance = new CSVReader("magics");
            return _instance;
        }
    }
}
