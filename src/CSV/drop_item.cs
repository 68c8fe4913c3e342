/*
 * Turns "drop_item" rows into typed line objects, cached by id. Instance() loads the table lazily
 * through ConfigManager, and NewInstance() clears the cache and reloads the table directly.
 */
using System.Collections.Generic;

namespace CSV
{
    public class drop_item
    {
				public class line
		  {
		  			/// <summary>
		  			/// The id is a string here, so no numeric parse happens. A missing row yields
		  			/// "-1".
		  			/// </summary>
		  			public string id;
		  			public int itemID;
		  			public int dropWeight;
		  			public int dropType;
		  			public int minNum;
		  			public int maxNum;
		  			public string remark;
		  }
        public const string _id = "id";
        public const string _itemID = "itemID";
        public const string _dropWeight = "dropWeight";
        public const string _dropType = "dropType";
        public const string _minNum = "minNum";
        public const string _maxNum = "maxNum";
        public const string _remark = "remark";
				private static Dictionary<string,line> m_datadic = new Dictionary<string, line>();

		public static line getline(string id)
		{
			if(m_datadic.ContainsKey(id))
			{
				return m_datadic[id];
			}
			line infoTemp = new line();
			infoTemp.id = Instance().getstringById(id,_id);
			infoTemp.itemID = Instance().getintById(id,_itemID);
			infoTemp.dropWeight = Instance().getintById(id,_dropWeight);
			infoTemp.dropType = Instance().getintById(id,_dropType);
			// minNum and maxNum are both -1 when the row or cell is missing, and their order is
			// not checked.
			infoTemp.minNum = Instance().getintById(id,_minNum);
			infoTemp.maxNum = Instance().getintById(id,_maxNum);
			infoTemp.remark = Instance().getstringById(id,_remark);
			// Cached even when the id was not found, so the reader is consulted once per id.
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
                       _instance = ConfigManager.GetCsvData("drop_item");
               }
           }
           return _instance;
         }

         public static CSVReader NewInstance()
         {
						 m_datadic.Clear();
           // Reloads the table without updating ConfigManager's cached reader for "drop_item".
           _instance = new CSVReader("drop_item");
           return _instance;
         }
    }
}
