/*
 * Builds talent table rows on demand and caches them by id string in a static dictionary, so
 * repeated getline calls with the same id return the same line object. Each column is read through
 * Instance(), which obtains the reader lazily from ConfigManager behind a double-checked lock.
 * NewInstance clears the cache and replaces the reader with one constructed directly, so later
 * getline calls rebuild rows from that reader.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CSV
{
    public class talent
    {

        /// <summary>
        /// Volatile so the unlocked null test in Instance sees an assignment made on another
        /// thread.
        /// </summary>
        private static volatile CSVReader _instance = null;
        /// <summary>
        /// Taken only while the reader is being created in Instance.
        /// </summary>
        private static readonly object lockHelper = new object();
        //读取出来的表格放在这
        private static Dictionary<string, talent.line> m_datadic = new Dictionary<string, talent.line>();

        //表头各种数据
        public const string _id = "id";
        /// <summary>
        /// Header keys passed to the reader's getintById and getstringById lookups.
        /// </summary>
        public const string _talentId = "talentId";
        public const string _name = "name";
        public const string _type = "type";
        public const string _desc = "desc";
        public const string _effectType = "effectType";
        public const string _effect_arg = "effect_arg";
        public const string _level_args = "level_args";
        public const string _levelUpDesc = "levelUpDesc";
        public const string _material = "material";
        public const string _icon = "icon";
        public const string _preTalent = "preTalent";
        public const string _uiSlot = "uiSlot";

        //行数据
        public class line
        {
            /// <summary>
            /// Int columns are filled via getintById and text columns via getstringById.
            /// </summary>
            public int id;
            public int talentId;
            public string name;
            public int type;
            public string desc;
            public int effectType;
            public string effect_arg;
            public string level_args;
            public string levelUpDesc;
            public string material;
            public string icon;
            public int preTalent;
            public int uiSlot;
        }//class end

        //抓取行数据
        public static line getline(string id)
        {
            // Cache hit: every caller shares this object, so edits to it persist for later
            // lookups.
            if (m_datadic.ContainsKey(id))
            {
                return m_datadic[id];
            }
            line _line = new line();
            _line.id = talent.Instance().getintById(id, talent._id);
            _line.talentId = talent.Instance().getintById(id, talent._talentId);
            _line.name = talent.Instance().getstringById(id, talent._name);
            _line.type = talent.Instance().getintById(id, talent._type);
            _line.desc = talent.Instance().getstringById(id, talent._desc);
            _line.effectType = talent.Instance().getintById(id, talent._effectType);
            _line.effect_arg = talent.Instance().getstringById(id, talent._effect_arg);
            _line.level_args = talent.Instance().getstringById(id, talent._level_args);
            _line.levelUpDesc = talent.Instance().getstringById(id, talent._levelUpDesc);
            _line.material = talent.Instance().getstringById(id, talent._material);
            _line.icon = talent.Instance().getstringById(id, talent._icon);
            _line.preTalent = talent.Instance().getintById(id, talent._preTalent);
            _line.uiSlot = talent.Instance().getintById(id, talent._uiSlot);
            // Dictionary.Add throws on an existing key; the check above means the id is absent
            // here.
            m_datadic.Add(id, _line);
            return _line;
        }//getline end


        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // Rechecked under the lock so two threads that both saw null fetch the reader
                    // only once.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("talent");
                    }

                }

            }
            return _instance;
        }

        public static CSVReader NewInstance()
        {
            // Cleared first so rows built from the old reader are not returned afterwards.
            m_datadic.Clear();
            // Created directly with the table name rather than through ConfigManager; later
            // Instance calls return this reader.
            _instance = new CSVReader("talent");
            return _instance;
        }

    }


}
