/*
 * Provides line objects for rows of the "monster" table, caching each one by the id string used to
 * request it. A miss in getline reads seventeen columns through Instance(), which fetches the
 * shared CSVReader from ConfigManager on first use under a double-checked lock. NewInstance resets
 * the cache and swaps in a reader built directly from the table name, so later misses read from
 * that reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 怪物等级 行数据结构
    /// </summary>
    public class monster
    {
      /// <summary>
      /// Keys passed to the reader. The value of _Icon is "Icon" with a capital I, the same as the
      /// field it fills.
      /// </summary>
      public const string _id = "id";
      public const string _monster = "monster";
      public const string _model = "model";
      public const string _type = "type";
      public const string _level = "level";
      public const string _hp = "hp";
      public const string _atk = "atk";
      public const string _def = "def";
      public const string _aspd = "aspd";
      public const string _mspd = "mspd";
      public const string _crtv = "crtv";
      public const string _crtr = "crtr";
      public const string _exp = "exp";
      public const string _weight = "weight";
      public const string _dropId = "dropId";
      public const string _immue_sign = "immue_sign";
      public const string _Icon = "Icon";
      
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
                /// 怪物
                /// </summary>
                public string monster;
            /// <summary>
                /// 模型
                /// </summary>
                public string model;
            /// <summary>
                /// 类型
                /// </summary>
                public int type;
            /// <summary>
                /// 等级
                /// </summary>
                public int level;
            /// <summary>
                /// 生命值
                /// </summary>
                public int hp;
            /// <summary>
                /// 攻击
                /// </summary>
                public int atk;
            /// <summary>
                /// 防御
                /// </summary>
                public int def;
            /// <summary>
                /// 攻击间隔
                /// </summary>
                public float aspd;
            /// <summary>
                /// 移速
                /// </summary>
                public float mspd;
            /// <summary>
                /// 暴击率
                /// </summary>
                public float crtv;
            /// <summary>
                /// 暴伤
                /// </summary>
                public float crtr;
            /// <summary>
                /// 杀敌奖励
                /// </summary>
                public int exp;
            /// <summary>
                /// 掉落权重
                /// </summary>
                public int weight;
            /// <summary>
                /// 掉落物ID
                /// </summary>
                public int dropId;
            /// <summary>
                /// 技能免陷阱
                /// </summary>
                public string immue_sign;
            /// <summary>
                /// 图标
                /// </summary>
                public string Icon;
            
        }
        
        /// <summary>
        /// Null until first assigned by Instance() or NewInstance(); volatile for the unlocked
        /// check in Instance().
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed ordinally by the caller's string, so "101" and "0101" would be two entries.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException at this lookup.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes seventeen reads: nine int columns, four float columns (aspd, mspd,
            // crtv, crtr) and four string columns.
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.monster = Instance().getstringById(id, _monster);
            temp.model = Instance().getstringById(id, _model);
            temp.type = Instance().getintById(id, _type);
            temp.level = Instance().getintById(id, _level);
            // hp, atk and def are read as int here, while the magics, props and skill tables read
            // their columns of the same names as float.
            temp.hp = Instance().getintById(id, _hp);
            temp.atk = Instance().getintById(id, _atk);
            temp.def = Instance().getintById(id, _def);
            temp.aspd = Instance().getfloatById(id, _aspd);
            temp.mspd = Instance().getfloatById(id, _mspd);
            temp.crtv = Instance().getfloatById(id, _crtv);
            temp.crtr = Instance().getfloatById(id, _crtr);
            temp.exp = Instance().getintById(id, _exp);
            temp.weight = Instance().getintById(id, _weight);
            temp.dropId = Instance().getintById(id, _dropId);
            temp.immue_sign = Instance().getstringById(id, _immue_sign);
            temp.Icon = Instance().getstringById(id, _Icon);
            
            // Stored and returned as one object. An edit to, for example, hp by one caller is what
            // later lookups of this id get.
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
                // Entered only while no reader is set. Once it is set, the outer check returns
                // without locking.
                lock (lockHelper)
                {
                    // Rechecked because another thread may have stored the reader while this one
                    // waited for the lock.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("monster");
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
            // Cleared first so that rows built from the old reader are rebuilt from the new one on
            // their next lookup.
            m_datadic.Clear();
            // Built from the table name without ConfigManager. Instance() hands out this reader
            // until NewInstance runs again.
            _instance = new CSVReader("monster");
            return _instance;
        }
    }
}
