/*
 * Provides cached, typed access to rows of the "level" table. getline looks the id string up in
 * m_datadic. On a miss it fills a new line with seventeen columns fetched through Instance(),
 * which obtains the shared CSVReader from ConfigManager on first use under a double-checked lock.
 * NewInstance empties the cache before replacing the reader with one it constructs directly, so
 * rows cached after that call come from the new reader.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 关卡 行数据结构
    /// </summary>
    public class level
    {
      /// <summary>
      /// Keys the reader uses to pick each column, named after the line field they fill.
      /// </summary>
      public const string _id = "id";
      public const string _chapter = "chapter";
      public const string _minRoomNum = "minRoomNum";
      public const string _maxRoomNum = "maxRoomNum";
      public const string _fixedRoom = "fixedRoom";
      public const string _randomRoom = "randomRoom";
      public const string _minBonusNum = "minBonusNum";
      public const string _maxBonusNum = "maxBonusNum";
      public const string _sectionMin = "sectionMin";
      public const string _sectionMax = "sectionMax";
      public const string _fixedBonusRoom = "fixedBonusRoom";
      public const string _randomBonusRoom = "randomBonusRoom";
      public const string _puzzleNum = "puzzleNum";
      public const string _fixedPuzzleRoom = "fixedPuzzleRoom";
      public const string _randomPuzzleRoom = "randomPuzzleRoom";
      public const string _randomFinalRoom = "randomFinalRoom";
      public const string _restRoom = "restRoom";
      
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
                /// 章节
                /// </summary>
                public int chapter;
            /// <summary>
                /// 最小房间数
                /// </summary>
                public int minRoomNum;
            /// <summary>
                /// 最大房间数
                /// </summary>
                public int maxRoomNum;
            /// <summary>
                /// 固定房间
                /// </summary>
                public string fixedRoom;
            /// <summary>
                /// 随机房间
                /// </summary>
                public string randomRoom;
            /// <summary>
                /// 最小宝箱数
                /// </summary>
                public int minBonusNum;
            /// <summary>
                /// 最大宝箱数
                /// </summary>
                public int maxBonusNum;
            /// <summary>
                /// 最小区间
                /// </summary>
                public int sectionMin;
            /// <summary>
                /// 最大区间
                /// </summary>
                public int sectionMax;
            /// <summary>
                /// 固定宝箱房
                /// </summary>
                public string fixedBonusRoom;
            /// <summary>
                /// 随机宝箱房
                /// </summary>
                public string randomBonusRoom;
            /// <summary>
                /// 几个关卡可生成谜题房
                /// </summary>
                public int puzzleNum;
            /// <summary>
                /// 固定谜题房
                /// </summary>
                public string fixedPuzzleRoom;
            /// <summary>
                /// 随机谜题房
                /// </summary>
                public string randomPuzzleRoom;
            /// <summary>
                /// 随机BOSS房
                /// </summary>
                public string randomFinalRoom;
            /// <summary>
                /// 休息房
                /// </summary>
                public string restRoom;
            
        }
        
        /// <summary>
        /// Null until Instance() or NewInstance() assigns it. Volatile, so the unlocked read in
        /// Instance() sees a reader stored by another thread.
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed by the caller's string with ordinal comparison, so a different spelling of the
        /// same number builds and stores another line.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes seventeen reads: nine int columns and eight string columns, namely
            // the ones whose names end in Room.
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.chapter = Instance().getintById(id, _chapter);
            // minRoomNum and maxRoomNum are read independently, as are the bonus and section pairs
            // below. Nothing here checks that the minimum is not above the maximum.
            temp.minRoomNum = Instance().getintById(id, _minRoomNum);
            temp.maxRoomNum = Instance().getintById(id, _maxRoomNum);
            // Room columns are stored as the raw strings from the reader; no parsing happens here.
            temp.fixedRoom = Instance().getstringById(id, _fixedRoom);
            temp.randomRoom = Instance().getstringById(id, _randomRoom);
            temp.minBonusNum = Instance().getintById(id, _minBonusNum);
            temp.maxBonusNum = Instance().getintById(id, _maxBonusNum);
            temp.sectionMin = Instance().getintById(id, _sectionMin);
            temp.sectionMax = Instance().getintById(id, _sectionMax);
            temp.fixedBonusRoom = Instance().getstringById(id, _fixedBonusRoom);
            temp.randomBonusRoom = Instance().getstringById(id, _randomBonusRoom);
            temp.puzzleNum = Instance().getintById(id, _puzzleNum);
            temp.fixedPuzzleRoom = Instance().getstringById(id, _fixedPuzzleRoom);
            temp.randomPuzzleRoom = Instance().getstringById(id, _randomPuzzleRoom);
            temp.randomFinalRoom = Instance().getstringById(id, _randomFinalRoom);
            temp.restRoom = Instance().getstringById(id, _restRoom);
            
            // The stored line is the returned one. A caller that edits, say, maxRoomNum changes
            // the value that later lookups of this id receive.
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
                // The lock is entered only while no reader is set, so calls after that do not
                // contend on it.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // If this returns null, the field stays null and the fetch is retried on
                        // the next call.
                        _instance = ConfigManager.GetCsvData("level");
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
            // Cleared before the swap so rows read from the old reader are dropped. References
            // that callers still hold remain objects with the old values.
            m_datadic.Clear();
            // Built directly from the table name. From here on Instance() returns this reader
            // without consulting ConfigManager.
            _instance = new CSVReader("level");
            return _instance;
        }
    }
}
