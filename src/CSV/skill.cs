/*
 * Turns rows of the "skill" table into cached line objects keyed by the caller's id string. On a
 * miss, getline reads twenty columns one after another through Instance(). Instance() obtains the
 * shared CSVReader from ConfigManager the first time and then returns it without locking.
 * NewInstance clears the cache and swaps in a reader constructed from the table name. Rows cached
 * after that call come from the new reader, while objects already handed out keep their values.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 技能表 行数据结构
    /// </summary>
    public class skill
    {
      /// <summary>
      /// Reader column keys; each constant's value equals the line field it fills.
      /// </summary>
      public const string _id = "id";
      public const string _name = "name";
      public const string _desc = "desc";
      public const string _type = "type";
      public const string _blueprint = "blueprint";
      public const string _activeMaterial = "activeMaterial";
      public const string _display = "display";
      public const string _cd = "cd";
      public const string _damageRate = "damageRate";
      public const string _damageAdd = "damageAdd";
      public const string _hp = "hp";
      public const string _atk = "atk";
      public const string _def = "def";
      public const string _crtv = "crtv";
      public const string _crtr = "crtr";
      public const string _weight = "weight";
      public const string _ksuck = "ksuck";
      public const string _dmgadd = "dmgadd";
      public const string _dmgderate = "dmgderate";
      public const string _buffs = "buffs";
      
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
                /// desc
                /// </summary>
                public string desc;
            /// <summary>
                /// 技能类型
                /// </summary>
                public int type;
            /// <summary>
                /// 图纸名
                /// </summary>
                public string blueprint;
            /// <summary>
                /// 激活材料
                /// </summary>
                public string activeMaterial;
            /// <summary>
                /// 是否展示在天赋面板
                /// </summary>
                public int display;
            /// <summary>
                /// 技能CD
                /// </summary>
                public float cd;
            /// <summary>
                /// 伤害比率(实际攻击力)
                /// </summary>
                public float damageRate;
            /// <summary>
                /// 伤害增加(固定数值+)
                /// </summary>
                public int damageAdd;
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
                /// 暴伤
                /// </summary>
                public float crtr;
            /// <summary>
                /// 权重
                /// </summary>
                public float weight;
            /// <summary>
                /// 击杀吸血
                /// </summary>
                public float ksuck;
            /// <summary>
                /// 伤害增加
                /// </summary>
                public float dmgadd;
            /// <summary>
                /// 伤害减少
                /// </summary>
                public float dmgderate;
            /// <summary>
                /// 添加的buff
                /// </summary>
                public string buffs;
            
        }
        
        /// <summary>
        /// Volatile, so the reference written under the lock in Instance() is seen by threads that
        /// read it without the lock.
        /// </summary>
        static volatile private CSVReader _instance = null;

        /// <summary>
        /// Readonly and static, so all callers of Instance() lock the same object.
        /// </summary>
        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed ordinally by the exact lookup string.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException here, as Dictionary forbids null keys.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes twenty reads: four int columns (id, type, display, damageAdd),
            // eleven float columns and five string columns (name, desc, blueprint, activeMaterial,
            // buffs).
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.name = Instance().getstringById(id, _name);
            temp.desc = Instance().getstringById(id, _desc);
            temp.type = Instance().getintById(id, _type);
            temp.blueprint = Instance().getstringById(id, _blueprint);
            temp.activeMaterial = Instance().getstringById(id, _activeMaterial);
            temp.display = Instance().getintById(id, _display);
            temp.cd = Instance().getfloatById(id, _cd);
            // damageRate is read as float, while damageAdd on the next line is read as int.
            temp.damageRate = Instance().getfloatById(id, _damageRate);
            temp.damageAdd = Instance().getintById(id, _damageAdd);
            temp.hp = Instance().getfloatById(id, _hp);
            temp.atk = Instance().getfloatById(id, _atk);
            temp.def = Instance().getfloatById(id, _def);
            temp.crtv = Instance().getfloatById(id, _crtv);
            temp.crtr = Instance().getfloatById(id, _crtr);
            // weight is a float here, whereas the goods and monster tables read their weight
            // column as int.
            temp.weight = Instance().getfloatById(id, _weight);
            temp.ksuck = Instance().getfloatById(id, _ksuck);
            temp.dmgadd = Instance().getfloatById(id, _dmgadd);
            temp.dmgderate = Instance().getfloatById(id, _dmgderate);
            // buffs is kept as the raw string from the reader; nothing here splits it.
            temp.buffs = Instance().getstringById(id, _buffs);
            
            // Cached and returned as one object. An edit to, for example, cd by one caller reaches
            // later lookups of this id.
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
                // Entered only while no reader is set.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // A null result leaves the field null, so the fetch is tried again on the
                        // next call.
                        _instance = ConfigManager.GetCsvData("skill");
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
            // Cleared before the swap; without it, lookups would keep returning rows read from the
            // previous reader.
            m_datadic.Clear();
            // Built directly from the table name. Instance() returns it from now on without
            // calling ConfigManager.
            _instance = new CSVReader("skill");
            return _instance;
        }
    }
}
