/*
 * Caches rows of the "goods" table as line objects keyed by the string a caller gives to getline.
 * A row is filled on first request from a CSVReader that Instance() obtains once from
 * ConfigManager. NewInstance clears that cache and installs a freshly constructed reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 商品表 行数据结构
    /// </summary>
    public class goods
    {
      /// <summary>
      /// Each constant names one column and matches the line field without its underscore. getline
      /// reads all ten of them in declaration order.
      /// </summary>
      public const string _id = "id";
      public const string _skin = "skin";
      public const string _costItemId = "costItemId";
      public const string _discount = "discount";
      public const string _count = "count";
      public const string _goodsId = "goodsId";
      public const string _weight = "weight";
      public const string _goodsType = "goodsType";
      public const string _itemId = "itemId";
      public const string _remark = "remark";
      
        /// <summary>
        /// 一行
        /// </summary>
        public class line
        {
            /// <summary>
                /// 商品key
                /// </summary>
                public string id;
            /// <summary>
                /// 皮肤
                /// </summary>
                public string skin;
            /// <summary>
                /// 商品花费货币id
                /// </summary>
                public int costItemId;
            /// <summary>
                /// 商品折扣
                /// </summary>
                public float discount;
            /// <summary>
                /// 商品数量
                /// </summary>
                public int count;
            /// <summary>
                /// 商品id
                /// </summary>
                public int goodsId;
            /// <summary>
                /// 商品权重
                /// </summary>
                public int weight;
            /// <summary>
                /// 商品类型
                /// </summary>
                public int goodsType;
            /// <summary>
                /// 物品id
                /// </summary>
                public int itemId;
            /// <summary>
                /// 备注
                /// </summary>
                public int remark;
            
        }
        
        /// <summary>
        /// Shared by getline, Instance and NewInstance. It stays null until the first Instance()
        /// call or a NewInstance call.
        /// </summary>
        static volatile private CSVReader _instance = null;

        /// <summary>
        /// Used only to serialize the first fetch from ConfigManager in Instance().
        /// </summary>
        private static readonly object lockHelper = new object();

        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException at this lookup, because Dictionary does not
            // accept null keys.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            line temp = new line();
            // The other tables here read id as int, but this table reads its id column as a
            // string. The field keeps whatever text the reader returns.
            temp.id = Instance().getstringById(id, _id);
            temp.skin = Instance().getstringById(id, _skin);
            temp.costItemId = Instance().getintById(id, _costItemId);
            // discount is the only float column in this row. Apart from id and skin, which are
            // strings, the other columns are read as int, remark included.
            temp.discount = Instance().getfloatById(id, _discount);
            temp.count = Instance().getintById(id, _count);
            temp.goodsId = Instance().getintById(id, _goodsId);
            temp.weight = Instance().getintById(id, _weight);
            temp.goodsType = Instance().getintById(id, _goodsType);
            temp.itemId = Instance().getintById(id, _itemId);
            temp.remark = Instance().getintById(id, _remark);
            
            // Add throws on a duplicate key. The ContainsKey check above means a repeat request
            // for the same id returns the cached row instead of reaching this line.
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
                        // If ConfigManager returns null, _instance stays null and the next
                        // Instance() call tries the fetch again.
                        _instance = ConfigManager.GetCsvData("goods");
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
            m_datadic.Clear();
            // Built with the CSVReader constructor from the table name rather than through
            // ConfigManager. Later Instance() calls return it because the field is no longer null.
            _instance = new CSVReader("goods");
            return _instance;
        }
    }
}
