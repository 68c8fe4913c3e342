/*
 * Turns rows of the "drop_group" table into cached line objects. The reader is shared through
 * ConfigManager, and NewInstance() clears the cache and reloads the table.
 */
using System.Collections.Generic;

namespace CSV
{
    public class drop_group
    {
				public class line
		  {
		  			public int id;
		  			public int dropId;
		  			public string bagGroup;
		  			public int drop_weight;
		  			public int bagGroupContentNum;
		  			public string remark;
		  }
        public const string _id = "id";
        public const string _dropId = "dropId";
        public const string _bagGroup = "bagGroup";
        public const string _drop_weight = "drop_weight";
        public const string _bagGroupContentNum = "bagGroupContentNum";
        public const string _remark = "remark";
				private static Dictionary<string,line> m_datadic = new Dictionary<string, line>();

		public static line getline(string id)
		{
			if(m_datadic.ContainsKey(id))
			{
				return m_datadic[id];
			}
			line infoTemp = new line();
			// Parsed from the first column. An id that is absent, or a cell that is not an
			// integer, gives -1.
			infoTemp.id = Instance().getintById(id,_id);
			infoTemp.dropId = Instance().getintById(id,_dropId);
			// Stored as raw text; an empty cell becomes "-1".
			infoTemp.bagGroup = Instance().getstringById(id,_bagGroup);
			infoTemp.drop_weight = Instance().getintById(id,_drop_weight);
			infoTemp.bagGroupContentNum = Instance().getintById(id,_bagGroupContentNum);
			infoTemp.remark = Instance().getstringById(id,_remark);
			// Cached under the lookup string, including lookups that found no row.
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
                       _instance = ConfigManager.GetCsvData("drop_group");
               }
           }
           return _instance;
         }

         public static CSVReader NewInstance()
         {
						 m_datadic.Clear();
           // This fresh reader replaces _instance only; ConfigManager keeps its own copy.
           _instance = new CSVReader("drop_group");
           return _instance;
         }
    }
}
