/*
 * Reads rows of the "equip" table into typed line objects. getline serves repeat ids from a static
 * cache and otherwise pulls each column by header name from the shared CSVReader. Instance()
 * obtains that reader once through ConfigManager, and NewInstance() empties the cache and reloads
 * the file so that later getline calls see new values.
 */
using System.Collections.Generic;

namespace CSV
{
    public class equip
    {
		/// <summary>
		/// Every field defaults to -1 (or "-1" for strings) when its row, column or cell is missing
		/// or empty.
		/// </summary>
		public class line
		{
			public int id;
			public string name;
			public string desc;
			public string type_desc;
			public string icon;
			public int type;
			public int sub_type;
			/// <summary>
			/// Several columns, such as slot, are kept as raw strings; any '|' splitting or further
			/// parsing is left to callers.
			/// </summary>
			public string slot;
			public int quality;
			public float atk;
			public float def;
			public float hp;
			public float crtv;
			public float crtr;
			public float aspd;
			public float mspd;
			public float skill_CD;
			public float buff_dur;
			public string buff_immune;
			public int trap_immune;
			public string equipBundle;
			public int skill_hit;
			public int skill_attack;
			public int skill_special;
			public string effectID;
			public string blueprint;
			public string material_info;
		}
        public const string _id = "id";
        public const string _name = "name";
        public const string _desc = "desc";
        public const string _type_desc = "type_desc";
        public const string _icon = "icon";
        public const string _type = "type";
        public const string _sub_type = "sub_type";
        public const string _slot = "slot";
        public const string _quality = "quality";
        public const string _atk = "atk";
        public const string _def = "def";
        public const string _hp = "hp";
        public const string _crtv = "crtv";
        public const string _crtr = "crtr";
        public const string _aspd = "aspd";
        public const string _mspd = "mspd";
        public const string _skill_CD = "skill_CD";
        public const string _buff_dur = "buff_dur";
        public const string _buff_immune = "buff_immune";
        public const string _trap_immune = "trap_immune";
        public const string _equipBundle = "equipBundle";
        public const string _skill_hit = "skill_hit";
        public const string _skill_attack = "skill_attack";
        public const string _skill_special = "skill_special";
        public const string _effectID = "effectID";
        public const string _blueprint = "blueprint";
        public const string _material_info = "material_info";
				private static Dictionary<string,line> m_datadic = new Dictionary<string, line>();

		public static line getline(string id)
		{
			if(m_datadic.ContainsKey(id))
			{
				return m_datadic[id];
			}
			line infoTemp = new line();
			// The first column is parsed as int; an unknown id gives -1.
			infoTemp.id = Instance().getintById(id,_id);
			infoTemp.name = Instance().getstringById(id,_name);
			infoTemp.desc = Instance().getstringById(id,_desc);
			infoTemp.type_desc = Instance().getstringById(id,_type_desc);
			infoTemp.icon = Instance().getstringById(id,_icon);
			infoTemp.type = Instance().getintById(id,_type);
			infoTemp.sub_type = Instance().getintById(id,_sub_type);
			infoTemp.slot = Instance().getstringById(id,_slot);
			infoTemp.quality = Instance().getintById(id,_quality);
			// A cell that is not a valid invariant-culture float is logged as id, column and text,
			// then returns -1. A missing cell reads as "-1", which parses to -1 with no log.
			infoTemp.atk = Instance().getfloatById(id,_atk);
			infoTemp.def = Instance().getfloatById(id,_def);
			infoTemp.hp = Instance().getfloatById(id,_hp);
			infoTemp.crtv = Instance().getfloatById(id,_crtv);
			infoTemp.crtr = Instance().getfloatById(id,_crtr);
			infoTemp.aspd = Instance().getfloatById(id,_aspd);
			infoTemp.mspd = Instance().getfloatById(id,_mspd);
			infoTemp.skill_CD = Instance().getfloatById(id,_skill_CD);
			infoTemp.buff_dur = Instance().getfloatById(id,_buff_dur);
			infoTemp.buff_immune = Instance().getstringById(id,_buff_immune);
			// An int field, so a value like "1.0" fails int.Parse and gives -1 silently.
			infoTemp.trap_immune = Instance().getintById(id,_trap_immune);
			infoTemp.equipBundle = Instance().getstringById(id,_equipBundle);
			infoTemp.skill_hit = Instance().getintById(id,_skill_hit);
			infoTemp.skill_attack = Instance().getintById(id,_skill_attack);
			infoTemp.skill_special = Instance().getintById(id,_skill_special);
			infoTemp.effectID = Instance().getstringById(id,_effectID);
			infoTemp.blueprint = Instance().getstringById(id,_blueprint);
			infoTemp.material_info = Instance().getstringById(id,_material_info);
			// Stored even for ids absent from the table, so later lookups return this -1 filled
			// row.
			m_datadic.Add(id,infoTemp);
			return infoTemp;
      
		}
        
		private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();

         /// <summary>
         /// Double-checked lock around ConfigManager.GetCsvData, so the "equip" reader is fetched
         /// once and shared.
         /// </summary>
         public static CSVReader Instance()
         {
           if(_instance==null) {
               lock (lockHelper) {
                   if(_instance==null)
                       _instance = ConfigManager.GetCsvData("equip");
               }
           }
           return _instance;
         }

         public static CSVReader NewInstance()
         {
						 // Cleared before the swap so no row built from the old reader survives.
						 m_datadic.Clear();
           // Loaded straight from Resources; ConfigManager's cached "equip" reader is left as it
           // was.
           _instance = new CSVReader("equip");
           return _instance;
         }
    }
}
