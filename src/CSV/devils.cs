/*
 * Gives typed, cached access to rows of the "devils" table. getline returns a cached row or builds
 * one from the shared CSVReader, column by column. Instance() loads that reader lazily through
 * ConfigManager, and NewInstance() drops cached rows and reloads the table.
 */
using System.Collections.Generic;

namespace CSV
{
    public class devils
    {
				public class line
		  {
		  			/// <summary>
		  			/// Kept as text, so the first-column cell comes back exactly as written, or as
		  			/// "-1" when the row is missing.
		  			/// </summary>
		  			public string id;
		  			public string name;
		  			public string describe;
		  			/// <summary>
		  			/// Like every int field here, this is -1 when the cell is missing or is not a
		  			/// whole number: "abc" or "2.5" both give -1, with nothing logged.
		  			/// </summary>
		  			public int cost;
		  			public int type;
		  			public int studyBase;
		  			public int resetBase;
		  			public string icon;
		  			public int unlock;
		  			public string triggerArg;
		  			public int triggerType;
		  			public int talentType;
		  }
        public const string _id = "id";
        public const string _name = "name";
        public const string _describe = "describe";
        public const string _cost = "cost";
        public const string _type = "type";
        public const string _studyBase = "studyBase";
        public const string _resetBase = "resetBase";
        public const string _icon = "icon";
        public const string _unlock = "unlock";
        public const string _triggerArg = "triggerArg";
        public const string _triggerType = "triggerType";
        public const string _talentType = "talentType";
				private static Dictionary<string,line> m_datadic = new Dictionary<string, line>();

		public static line getline(string id)
		{
			if(m_datadic.ContainsKey(id))
			{
				return m_datadic[id];
			}
			line infoTemp = new line();
			infoTemp.id = Instance().getstringById(id,_id);
			infoTemp.name = Instance().getstringById(id,_name);
			infoTemp.describe = Instance().getstringById(id,_describe);
			infoTemp.cost = Instance().getintById(id,_cost);
			infoTemp.type = Instance().getintById(id,_type);
			infoTemp.studyBase = Instance().getintById(id,_studyBase);
			infoTemp.resetBase = Instance().getintById(id,_resetBase);
			infoTemp.icon = Instance().getstringById(id,_icon);
			infoTemp.unlock = Instance().getintById(id,_unlock);
			infoTemp.triggerArg = Instance().getstringById(id,_triggerArg);
			infoTemp.triggerType = Instance().getintById(id,_triggerType);
			infoTemp.talentType = Instance().getintById(id,_talentType);
			// The row is cached even for unknown ids, so later lookups of that id return the same
			// -1 filled object.
			m_datadic.Add(id,infoTemp);
			return infoTemp;
      
		}
        
		private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();

         public static CSVReader Instance()
         {
           if(_instance==null) {
               lock (lockHelper) {
                   if(_instance==null)
                       _instance = ConfigManager.GetCsvData("devils");
               }
           }
           return _instance;
         }

         public static CSVReader NewInstance()
         {
						 m_datadic.Clear();
           // This reload bypasses ConfigManager's cache, which keeps its earlier reader for
           // "devils".
           _instance = new CSVReader("devils");
           return _instance;
         }
    }
}
