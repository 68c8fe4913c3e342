/*
 * Exposes the "buffs" table as typed rows. getline checks a static row cache and, on a miss, reads
 * each column for the id through the reader from Instance(), converts it to int, float, string or
 * Vector3, and caches the result. Instance() fetches the reader once from ConfigManager.
 * NewInstance() empties the row cache and swaps in a freshly loaded reader, so later getline calls
 * read the new data. The underscore constants are the header names used as column keys.
 */
using System.Collections.Generic;

namespace CSV
{
    public class buffs
    {
		/// <summary>
		/// One parsed row. A missing row, a missing column or an empty cell leaves int and float
		/// fields at -1 and string fields at "-1".
		/// </summary>
		public class line
		{
			public int id;
			public string name;
			public int type;
			public int pileType;
			public int sign;
			public string immue_sign;
			public string tags;
			public int limitPileRate;
			public string effectName;
			/// <summary>
			/// Read from a cell of three '|'-separated floats: "0|1.5|0" gives (0, 1.5, 0). Any
			/// other count of parts, or a missing cell, gives Vector3.zero.
			/// </summary>
			public UnityEngine.Vector3 effectOffsetPos;
			public int layer;
			public float zoom;
			public float duration;
			public float interval;
			public float cur_hp;
			public float hp;
			public float atk;
			public float def;
			public float matk;
			public float mdef;
			public float aspd;
			public float mspd;
			public float crtv;
			public float crtr;
			public float weight;
			public float fsuck;
			public float msuck;
			public float ksuck;
			public float dmgadd;
			public float dmgderate;
			public string props_change_percentage;
		}
        public const string _id = "id";
        public const string _name = "name";
        public const string _type = "type";
        public const string _pileType = "pileType";
        public const string _sign = "sign";
        public const string _immue_sign = "immue_sign";
        public const string _tags = "tags";
        public const string _limitPileRate = "limitPileRate";
        public const string _effectName = "effectName";
        public const string _effectOffsetPos = "effectOffsetPos";
        public const string _layer = "layer";
        public const string _zoom = "zoom";
        public const string _duration = "duration";
        public const string _interval = "interval";
        public const string _cur_hp = "cur_hp";
        public const string _hp = "hp";
        public const string _atk = "atk";
        public const string _def = "def";
        public const string _matk = "matk";
        public const string _mdef = "mdef";
        public const string _aspd = "aspd";
        public const string _mspd = "mspd";
        public const string _crtv = "crtv";
        public const string _crtr = "crtr";
        public const string _weight = "weight";
        public const string _fsuck = "fsuck";
        public const string _msuck = "msuck";
        public const string _ksuck = "ksuck";
        public const string _dmgadd = "dmgadd";
        public const string _dmgderate = "dmgderate";
        public const string _props_change_percentage = "props_change_percentage";
				/// <summary>
				/// Keyed by the exact id string passed to getline. It also holds rows built for ids
				/// that are not in the table.
				/// </summary>
				private static Dictionary<string,line> m_datadic = new Dictionary<string, line>();

		public static line getline(string id)
		{
			if(m_datadic.ContainsKey(id))
			{
				return m_datadic[id];
			}
			// Each field comes from the reader row whose first column equals id. An unknown id
			// still yields a row, with every field at its -1 default.
			line infoTemp = new line();
			infoTemp.id = Instance().getintById(id,_id);
			infoTemp.name = Instance().getstringById(id,_name);
			infoTemp.type = Instance().getintById(id,_type);
			infoTemp.pileType = Instance().getintById(id,_pileType);
			infoTemp.sign = Instance().getintById(id,_sign);
			infoTemp.immue_sign = Instance().getstringById(id,_immue_sign);
			infoTemp.tags = Instance().getstringById(id,_tags);
			infoTemp.limitPileRate = Instance().getintById(id,_limitPileRate);
			infoTemp.effectName = Instance().getstringById(id,_effectName);
			infoTemp.effectOffsetPos = Instance().getVector3ById(id,_effectOffsetPos);
			infoTemp.layer = Instance().getintById(id,_layer);
			infoTemp.zoom = Instance().getfloatById(id,_zoom);
			infoTemp.duration = Instance().getfloatById(id,_duration);
			infoTemp.interval = Instance().getfloatById(id,_interval);
			infoTemp.cur_hp = Instance().getfloatById(id,_cur_hp);
			infoTemp.hp = Instance().getfloatById(id,_hp);
			infoTemp.atk = Instance().getfloatById(id,_atk);
			infoTemp.def = Instance().getfloatById(id,_def);
			infoTemp.matk = Instance().getfloatById(id,_matk);
			infoTemp.mdef = Instance().getfloatById(id,_mdef);
			infoTemp.aspd = Instance().getfloatById(id,_aspd);
			infoTemp.mspd = Instance().getfloatById(id,_mspd);
			infoTemp.crtv = Instance().getfloatById(id,_crtv);
			infoTemp.crtr = Instance().getfloatById(id,_crtr);
			infoTemp.weight = Instance().getfloatById(id,_weight);
			infoTemp.fsuck = Instance().getfloatById(id,_fsuck);
			infoTemp.msuck = Instance().getfloatById(id,_msuck);
			infoTemp.ksuck = Instance().getfloatById(id,_ksuck);
			infoTemp.dmgadd = Instance().getfloatById(id,_dmgadd);
			infoTemp.dmgderate = Instance().getfloatById(id,_dmgderate);
			infoTemp.props_change_percentage = Instance().getstringById(id,_props_change_percentage);
			// The row is cached even when every field is -1, so repeat calls for the id skip the
			// reader. The ContainsKey check above means the key is new at this point.
			m_datadic.Add(id,infoTemp);
			return infoTemp;
      
		}
        
		/// <summary>
		/// volatile so that the null check in Instance(), made outside the lock, sees a reader
		/// published by another thread.
		/// </summary>
		private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();

         /// <summary>
         /// Only a caller that finds _instance null takes the lock, and it checks again inside. The
         /// reader is the one ConfigManager shares with any other caller asking for "buffs".
         /// </summary>
         public static CSVReader Instance()
         {
           if(_instance==null) {
               lock (lockHelper) {
                   if(_instance==null)
                       _instance = ConfigManager.GetCsvData("buffs");
               }
           }
           return _instance;
         }

         public static CSVReader NewInstance()
         {
						 // Cleared first so rows parsed from the old reader are not returned after
						 // the swap.
						 m_datadic.Clear();
           // Built directly instead of through ConfigManager, so the reader cached there under
           // "buffs" stays as it was.
           _instance = new CSVReader("buffs");
           return _instance;
         }
    }
}
