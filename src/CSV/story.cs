/*
 * Supplies cached line objects for rows of the "story" table. getline returns the stored row for
 * an id string it has seen before. Otherwise it reads fifteen columns through Instance(), which
 * fetches the shared CSVReader from ConfigManager on first use under a double-checked lock.
 * NewInstance clears the cache and installs a reader built from the table name.
 */
namespace CSV
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// 剧情 行数据结构
    /// </summary>
    public class story
    {
      /// <summary>
      /// Column keys; eight are read as int and seven as string.
      /// </summary>
      public const string _id = "id";
      public const string _npcId = "npcId";
      public const string _content = "content";
      public const string _npcTalk = "npcTalk";
      public const string _portrait = "portrait";
      public const string _continueMark = "continueMark";
      public const string _endMark = "endMark";
      public const string _option = "option";
      public const string _next = "next";
      public const string _unlock = "unlock";
      public const string _finishEvent = "finishEvent";
      public const string _option1 = "option1";
      public const string _option1Arg = "option1Arg";
      public const string _option2 = "option2";
      public const string _option2Arg = "option2Arg";
      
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
                /// 被交谈对象
                /// </summary>
                public int npcId;
            /// <summary>
                /// 文本内容
                /// </summary>
                public string content;
            /// <summary>
                /// 交谈对象
                /// </summary>
                public int npcTalk;
            /// <summary>
                /// 立绘
                /// </summary>
                public string portrait;
            /// <summary>
                /// 中继标识
                /// </summary>
                public int continueMark;
            /// <summary>
                /// 结束标识
                /// </summary>
                public int endMark;
            /// <summary>
                /// 含有选项 0-无选项 1-有选项
                /// </summary>
                public int option;
            /// <summary>
                /// 下一句 0-隔离剧情
                /// </summary>
                public int next;
            /// <summary>
                /// 需完成剧情id 大于零时生效
                /// </summary>
                public int unlock;
            /// <summary>
                /// 剧情完成后执行的事件
                /// </summary>
                public string finishEvent;
            /// <summary>
                /// 选项1 按钮名
                /// </summary>
                public string option1;
            /// <summary>
                /// 选项1 跳转剧情
                /// </summary>
                public string option1Arg;
            /// <summary>
                /// 选项2 按钮名
                /// </summary>
                public string option2;
            /// <summary>
                /// 选项2 跳转对象
                /// </summary>
                public string option2Arg;
            
        }
        
        /// <summary>
        /// Null until Instance() or NewInstance() sets it; volatile for the unlocked read in
        /// Instance().
        /// </summary>
        static volatile private CSVReader _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Keyed by the lookup string. An int column such as next must be turned into a string
        /// before it is passed to getline; a value of 12 is looked up as getline("12").
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            // A null id throws ArgumentNullException at this lookup.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            // Each miss makes fifteen reads: id, npcId, npcTalk, continueMark, endMark, option,
            // next and unlock as int, and the rest as strings.
            line temp = new line();
            temp.id = Instance().getintById(id, _id);
            temp.npcId = Instance().getintById(id, _npcId);
            temp.content = Instance().getstringById(id, _content);
            temp.npcTalk = Instance().getintById(id, _npcTalk);
            temp.portrait = Instance().getstringById(id, _portrait);
            temp.continueMark = Instance().getintById(id, _continueMark);
            temp.endMark = Instance().getintById(id, _endMark);
            temp.option = Instance().getintById(id, _option);
            temp.next = Instance().getintById(id, _next);
            temp.unlock = Instance().getintById(id, _unlock);
            // finishEvent is kept as the raw string from the reader; nothing here interprets it.
            temp.finishEvent = Instance().getstringById(id, _finishEvent);
            temp.option1 = Instance().getstringById(id, _option1);
            // option1Arg and option2Arg are kept as strings, so unlike next they can be passed to
            // getline as they are.
            temp.option1Arg = Instance().getstringById(id, _option1Arg);
            temp.option2 = Instance().getstringById(id, _option2);
            temp.option2Arg = Instance().getstringById(id, _option2Arg);
            
            // Cached and returned as the same object, so callers share one line per id string.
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
                    // Rechecked because another thread may have stored the reader while this one
                    // waited for the lock.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("story");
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
            // Cleared before the swap so no row from the old reader is served afterwards.
            m_datadic.Clear();
            // Built from the table name rather than fetched from ConfigManager. Instance() returns
            // it while it stays set.
            _instance = new CSVReader("story");
            return _instance;
        }
    }
}
