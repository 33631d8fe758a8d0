/*
 * Models one quote with an author, text and weekly order as a row of tbl_Quote, loaded through
 * LoadFromResult and shared through the BarBackQuote flyweight. Unlike quantities it has no stored
 * tag: its Tag is built from the ID.
 */
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Common.Interface;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackModel
{
	[DebuggerDisplay ("{Tag} ({ID})")]
	public class BarBackQuote : IBarBackModel, IDatabaseRecordWithTag
	{
		private static string DB_TABLE_NAME = "tbl_Quote";
		private static string DB_COLUMN_NAME_PREFIX = "quo_";
		private static string DB_COLUMN_NAME_PKEY = $"{DB_COLUMN_NAME_PREFIX}id_pkey";
		private static string DB_COLUMN_NAME_AUTHOR = $"{DB_COLUMN_NAME_PREFIX}author";
		private static string DB_COLUMN_NAME_TEXT = $"{DB_COLUMN_NAME_PREFIX}text";
		private static string DB_COLUMN_NAME_WEEKLY_ORDER = $"{DB_COLUMN_NAME_PREFIX}weekly_order";
		

		public static string TAG_PREFIX = "QUOTE_";

		public string Author
		{
			get;
			private set;
		}

		public string Text
		{
			get;
			private set;
		}

		public int WeeklyOrder
		{
			get;
			private set;
		}

		public BarBackQuote()
		{
			ID = -1;
			WeeklyOrder = -1;
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so ID is -1 and only WeeklyOrder is set;
		/// new BarBackQuote(3) therefore yields just {quo_weekly_order: 3} from QuerySelectValues.
		/// </summary>
		public BarBackQuote(int weeklyOrder) : this()
		{
			WeeklyOrder = weeklyOrder;
		}

		public int ID
		{
			get;
			private set;
		}

		public string Name
		{
			get => Author;
		}

		/// <summary>
		/// Derived from ID rather than stored, e.g. ID 12 gives "QUOTE_12" and an unloaded instance
		/// gives "QUOTE_-1"; the flyweight indexes by this value only once ID is 0 or more.
		/// </summary>
		public string Tag
		{
			get => TAG_PREFIX + ID.ToString();
		}

		public string AltName
		{
			get => Author;
		}

		public string[] AltNames
		{
			get => new string[] { Author };
		}

		public IFlyweight GetFlyweight()
		{
			return FlyweightManager.GetBarBackFlyweight<BarBackQuote>();
		}

		#region Database

		DatabaseSource IDatabaseRecord.DatabaseSource
		{
			get => DatabaseSource.Main;
		}

		string IDatabaseRecord.DatabaseTableName
		{
			get => DB_TABLE_NAME;
		}

		string IDatabaseRecord.DatabaseTablePKeyColumnName
		{
			get => DB_COLUMN_NAME_PKEY;
		}

		/// <summary>
		/// Null because tbl_Quote has no tag column; there is no column to match a tag against in
		/// the database.
		/// </summary>
		string IDatabaseRecordWithTag.DatabaseTableTagColumnName
		{
			get => null;
		}

		string IDatabaseRecord.DatabaseTableColumnPrefix
		{
			get => DB_COLUMN_NAME_PREFIX;
		}

		List<string> IDatabaseRecord.QuerySelectColumns
		{
			get => new List<string>
			{
				DB_COLUMN_NAME_PKEY, DB_COLUMN_NAME_AUTHOR, DB_COLUMN_NAME_TEXT, DB_COLUMN_NAME_WEEKLY_ORDER
			};
		}

		Dictionary<string, object> IDatabaseRecord.QuerySelectValues
		{
			get
			{
				Dictionary<string, object> results = new Dictionary<string, object>();
				if (ID >= 0) results.Add(DB_COLUMN_NAME_PKEY, ID);
				if (Author != null) results.Add(DB_COLUMN_NAME_AUTHOR, Author);
				if (Text != null) results.Add(DB_COLUMN_NAME_TEXT, Text);
				// Strictly greater than zero, unlike ID, so both the -1 default and a weekly order
				// of 0 are left out.
				if (WeeklyOrder > 0) results.Add(DB_COLUMN_NAME_WEEKLY_ORDER, WeeklyOrder);
				return results;
			}
		}

		void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
		{
			if (r == null) return;
			//Begin load.
			ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
			Author = r.ReadString(DB_COLUMN_NAME_AUTHOR);
			Text = r.ReadString(DB_COLUMN_NAME_TEXT);
			WeeklyOrder = r.ReadInt(DB_COLUMN_NAME_WEEKLY_ORDER);
		}

		#endregion 
	}
}
