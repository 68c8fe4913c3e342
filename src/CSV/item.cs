/*
 * Builds and caches line objects for rows of the "item" table. getline serves a row from m_datadic
 * when the same id string was requested before. Otherwise it reads twenty-one columns through
 * Instance(), which fetches the shared CSVReader from ConfigManager the first time it is needed,
 * guarded by a double-checked lock. NewInstance clears m_datadic and points _instance at a newly
 * constructed reader. Later misses read from that reader, while line objects already handed out
 * are left untouched.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 物品品级 行数据结构
    /// </summary>
    public class item
    {
      /// <summary>
      /// Column names passed to the reader's getters. The value of each constant equals the field
      /// it fills, minus the underscore.
      /// </summary>
      public const string _id = "id";
      public const string _name = "name";
      public const string _describe = "describe";
      public const string _type = "type";
      public const string _reservedType = "reservedType";
      public const string _showInTreasure = "showInTreasure";
      public const string _atlas = "atlas";
      public const string _icon = "icon";
      public const string _extraArgs = "extraArgs";
      public const string _currencyRange = "currencyRange";
      public const string _quality = "quality";
      public const string _autoPickup = "autoPickup";
      public const string _dropIcon = "dropIcon";
      public const string _dropPrefab = "dropPrefab";
      public const string _dropShowName = "dropShowName";
      public const string _suck = "suck";
      public const string _isStack = "isStack";
      public const string _maxStack = "maxStack";
      public const string _buffID = "buffID";
      public const string _price = "price";
      public const string _isSpriteGet = "isSpriteGet";
      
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
                /// describe
                /// </summary>
                public string describe;
            /// <summary>
                /// type
                /// </summary>
                public int type;
            /// <summary>
                /// reservedType
                /// </summary>
                public int reservedType;
            /// <summary>
                /// showInTreasure
                /// </summary>
                public int showInTreasure;
            /// <summary>
                /// atlas
                /// </summary>
                public string atlas;
            /// <summary>
                /// icon
                /// </summary>
                public string icon;
            /// <summary>
                /// extraArgs
                /// </summary>
                public string extraArgs;
            /// <summary>
                /// currencyRange
                /// </summary>
                public string currencyRange;
            /// <summary>
                /// quality
                /// </summary>
                public int quality;
            /// <summary>
                /// autoPickup
                /// </summary>
                public int autoPickup;
            /// <summary>
                /// dropIcon
                /// </summary>
                public string dropIcon;
            /// <summary>
                /// dropPrefab
                /// </summary>
                public string dropPrefab;
            /// <summary>
                /// dropShowName
                /// </summary>
                public int dropShowName;
            /// <summary>
                /// suck
                /// </summary>
                public int suck;
            /// <summary>
                /// isStack
                /// </summary>
                public int isStack;
            /// <summary>
                /// maxStack
                /// </summary>
                public int maxStack;
            /// <summary>
                /// buffID
                /// </summary>
                public int buffID;
            /// <summary>
                /// price
                /// </summary>
                public int price;
            /// <summary>
                /// isSpriteGet
                /// </summary>
                public int isSpriteGet;
            
        }
        
        /// <summary>
        /// Volatile, so a reader stored under the lock is seen by threads that read this field
        /// without locking.
        /// </summary>
        static volatile private CSVReader _instance = null;

        /// <summary>
        /// Readonly, so every thread locks the same object.
        /// </summary>
        private static readonly object lockHelper = new object();

        /// <summary>
        /// Entries are added only in getline and removed only by NewInstance's Clear.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A cache hit returns the earlier object without asking the reader again.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // A miss costs twenty-one getter calls. Each is preceded by an Instance() call, which
            // is just a volatile read and a null check once the reader exists.
            line temp = new line();
            // Eight columns are strings (name, describe, atlas, icon, extraArgs, currencyRange,
            // dropIcon, dropPrefab); the other thirteen are int.
            temp.id = Instance().getintById(id, _id);
            temp.name = Instance().getstringById(id, _name);
            temp.describe = Instance().getstringById(id, _describe);
            temp.type = Instance().getintById(id, _type);
            temp.reservedType = Instance().getintById(id, _reservedType);
            temp.showInTreasure = Instance().getintById(id, _showInTreasure);
            temp.atlas = Instance().getstringById(id, _atlas);
            temp.icon = Instance().getstringById(id, _icon);
            // extraArgs and currencyRange are kept as the strings the reader returns; nothing here
            // splits or parses them.
            temp.extraArgs = Instance().getstringById(id, _extraArgs);
            temp.currencyRange = Instance().getstringById(id, _currencyRange);
            temp.quality = Instance().getintById(id, _quality);
            temp.autoPickup = Instance().getintById(id, _autoPickup);
            temp.dropIcon = Instance().getstringById(id, _dropIcon);
            temp.dropPrefab = Instance().getstringById(id, _dropPrefab);
            temp.dropShowName = Instance().getintById(id, _dropShowName);
            temp.suck = Instance().getintById(id, _suck);
            // Flag-like columns such as isStack and autoPickup are read as int, not bool.
            temp.isStack = Instance().getintById(id, _isStack);
            temp.maxStack = Instance().getintById(id, _maxStack);
            temp.buffID = Instance().getintById(id, _buffID);
            temp.price = Instance().getintById(id, _price);
            temp.isSpriteGet = Instance().getintById(id, _isSpriteGet);
            
            // Stored under the caller's string, not under the parsed id. So getline("12") and
            // getline("012") keep two separate objects even when both carry id 12.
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
                // Only the first fetch takes the lock. Once _instance is set, the outer check
                // returns without locking.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // A null result from ConfigManager leaves the field null, so the next call
                        // repeats the fetch.
                        _instance = ConfigManager.GetCsvData("item");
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
            // Runs before the swap so that no row built from the previous reader is served
            // afterwards.
            m_datadic.Clear();
            // Constructed directly from the table name instead of through ConfigManager. From now
            // on Instance() returns this object, because the field is non-null.
            _instance = new CSVReader("item");
            return _instance;
        }
    }
}
