/*
 * Caches rows of the "prefab" table as line objects keyed by the string passed to getline. Nine
 * columns are read per new row through a CSVReader that Instance() obtains from ConfigManager
 * once. NewInstance clears the cache and replaces the reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 资源 行数据结构
    /// </summary>
    public class prefab
    {
      /// <summary>
      /// This table's key list has no id entry; the first column read is model, as a string.
      /// </summary>
      public const string _model = "model";
      public const string _preLoadNum = "preLoadNum";
      public const string _cullAbove = "cullAbove";
      public const string _cullDelay = "cullDelay";
      public const string _folder = "folder";
      public const string _useAb = "useAb";
      public const string _assetBundleName = "assetBundleName";
      public const string _nameRemark = "nameRemark";
      public const string _typeRemark = "typeRemark";
      
        /// <summary>
        /// 一行
        /// </summary>
        public class line
        {
            /// <summary>
                /// model
                /// </summary>
                public string model;
            /// <summary>
                /// 最大预加载数目
                /// </summary>
                public int preLoadNum;
            /// <summary>
                /// 最大剔除数目
                /// </summary>
                public int cullAbove;
            /// <summary>
                /// 剔除延迟
                /// </summary>
                public int cullDelay;
            /// <summary>
                /// folder
                /// </summary>
                public string folder;
            /// <summary>
                /// 1-AB / 0-Res
                /// </summary>
                public int useAb;
            /// <summary>
                /// assetBundleName
                /// </summary>
                public string assetBundleName;
            /// <summary>
                /// nameRemark
                /// </summary>
                public string nameRemark;
            /// <summary>
                /// typeRemark
                /// </summary>
                public string typeRemark;
            
        }
        
        /// <summary>
        /// Volatile, so a reader stored under the lock in Instance() is seen by callers that skip
        /// the lock.
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// The lookup string serves only as the cache key; the line itself keeps just the nine
        /// column values.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException here, because Dictionary does not accept null
            // keys.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Five string columns (model, folder, assetBundleName, nameRemark, typeRemark) and
            // four int columns.
            line temp = new line();
            temp.model = Instance().getstringById(id, _model);
            temp.preLoadNum = Instance().getintById(id, _preLoadNum);
            temp.cullAbove = Instance().getintById(id, _cullAbove);
            temp.cullDelay = Instance().getintById(id, _cullDelay);
            temp.folder = Instance().getstringById(id, _folder);
            temp.useAb = Instance().getintById(id, _useAb);
            temp.assetBundleName = Instance().getstringById(id, _assetBundleName);
            temp.nameRemark = Instance().getstringById(id, _nameRemark);
            temp.typeRemark = Instance().getstringById(id, _typeRemark);
            
            // The same object goes into the cache and back to the caller. A change to, say,
            // preLoadNum is seen by later lookups of this key.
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
                // The lock is taken only while the reader is unset.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // If this yields null, the field stays null and the next call fetches
                        // again.
                        _instance = ConfigManager.GetCsvData("prefab");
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
            // Cleared before the swap so no row read from the old reader is handed out afterwards.
            m_datadic.Clear();
            // Built directly from the table name. Instance() returns it from now on without asking
            // ConfigManager.
            _instance = new CSVReader("prefab");
            return _instance;
        }
    }
}
