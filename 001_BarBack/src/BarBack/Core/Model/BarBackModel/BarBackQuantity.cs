/*
 * Models a named amount, such as a dash, a shot, a teaspoon or a number of ounces, as a row of
 * tbl_Quantity. Its properties are filled only by LoadFromResult from a query result.
 * QuerySelectValues turns whichever properties are set back into column/value pairs, with -1 and
 * null marking unset values. The static TAG_ constants name the known tags, and the Tags... groups
 * bundle them for membership checks. GetFlyweight hands out the shared BarBackFlyweight that loads
 * and caches instances by tag.
 */
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Common.Interface;
using BarBack.Storage.Database;
using BarBack.Storage.Database.Query;
using BarBack.Storage.Database.Record;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BarBack.Core.Model.BarBackModel
{
	/// <summary>
	/// The debugger shows an instance as its tag followed by its ID in parentheses, e.g. an
	/// unloaded one ends in "(-1)".
	/// </summary>
	[DebuggerDisplay ("{Tag} ({ID})")]
	public class BarBackQuantity : IBarBackModel, IDatabaseRecordWithTag
	{
		private static string DB_TABLE_NAME = "tbl_Quantity";
		private static string DB_COLUMN_NAME_PREFIX = "qnt_";
		/// <summary>
		/// Static initializers run in textual order, so the prefix must stay declared above the
		/// names built from it: "qnt_" + "id_pkey" gives "qnt_id_pkey", while moving the prefix
		/// below would leave it null here and yield plain "id_pkey".
		/// </summary>
		private static string DB_COLUMN_NAME_PKEY = $"{DB_COLUMN_NAME_PREFIX}id_pkey";
		private static string DB_COLUMN_NAME_TAG = $"{DB_COLUMN_NAME_PREFIX}tag";
		private static string DB_COLUMN_NAME_DESC = $"{DB_COLUMN_NAME_PREFIX}desc";
		private static string DB_COLUMN_NAME_SIZE_OUNCES = $"{DB_COLUMN_NAME_PREFIX}size_ounces";
		private static string DB_COLUMN_NAME_INSTRUCTION_TEXT_IMPERIAL = $"{DB_COLUMN_NAME_PREFIX}instruction_text_imperial";
		private static string DB_COLUMN_NAME_INSTRUCTION_TEXT_METRIC = $"{DB_COLUMN_NAME_PREFIX}instruction_text_metric";

		public static String TAG_PREFIX = "QUANTITY_";

		/// <summary>
		/// The same ordering rule holds for TAG_PREFIX, e.g. TAG_SHOT becomes "QUANTITY_SHOT";
		/// these strings are what BarBackFlyweight.GetByTag matches against the tag column.
		/// </summary>
		public static string TAG_NONE = $"{TAG_PREFIX}NONE";
		public static string TAG_INTO = $"{TAG_PREFIX}INTO";
		public static string TAG_GARNISH = $"{TAG_PREFIX}GARNISH";
		public static string TAG_MIXING_ICE = $"{TAG_PREFIX}MIXING_ICE";
		public static string TAG_WHISPER = $"{TAG_PREFIX}WHISPER";
		public static string TAG_FILL = $"{TAG_PREFIX}FILL";
		public static string TAG_FILL_ICE = $"{TAG_PREFIX}FILL_ICE";
		public static string TAG_HALFWAY_FILL = $"{TAG_PREFIX}HALFWAY_FILL";
		public static string TAG_1t2_DROPS = $"{TAG_PREFIX}1-2_DROPS";
		public static string TAG_2t4_DROPS = $"{TAG_PREFIX}2-4_DROPS";
		public static string TAG_4t6_DROPS = $"{TAG_PREFIX}4-6_DROPS";
		public static string TAG_6t8_DROPS = $"{TAG_PREFIX}6-8_DROPS";
		public static string TAG_HALF_SMALL = $"{TAG_PREFIX}HALF_SMALL";
		public static string TAG_ONE_SMALL = $"{TAG_PREFIX}ONE_SMALL";
		public static string TAG_HALF_MEDIUM = $"{TAG_PREFIX}HALF_MEDIUM";
		public static string TAG_ONE_MEDIUM = $"{TAG_PREFIX}ONE_MEDIUM";
		public static string TAG_HALF_LARGE = $"{TAG_PREFIX}HALF_LARGE";
		public static string TAG_ONE_LARGE = $"{TAG_PREFIX}ONE_LARGE";
		public static string TAG_HALF_XLARGE = $"{TAG_PREFIX}HALF_XLARGE";
		public static string TAG_ONE_XLARGE = $"{TAG_PREFIX}ONE_XLARGE";
		public static string TAG_1d2_TEASPOON = $"{TAG_PREFIX}1/2_TEASPOON";
		public static string TAG_TEASPOON = $"{TAG_PREFIX}TEASPOON";
		public static string TAG_2_TEASPOONS = $"{TAG_PREFIX}2_TEASPOONS";
		public static string TAG_TABLESPOON = $"{TAG_PREFIX}TABLESPOON";
		public static string TAG_SHOT = $"{TAG_PREFIX}SHOT";
		public static string TAG_FEW = $"{TAG_PREFIX}FEW";
		public static string TAG_DOUBLE_SHOT = $"{TAG_PREFIX}DOUBLE_SHOT";
		public static string TAG_HALF_PINT = $"{TAG_PREFIX}HALF_PINT";
		public static string TAG_PINT = $"{TAG_PREFIX}PINT";
		public static string TAG_SCOOP = $"{TAG_PREFIX}SCOOP";
		public static string TAG_TOP = $"{TAG_PREFIX}TOP";
		public static string TAG_DASH = $"{TAG_PREFIX}DASH";
		public static string TAG_SPLASH = $"{TAG_PREFIX}SPLASH";
		public static string TAG_1d4_OUNCE = $"{TAG_PREFIX}1/4_OUNCE";
		public static string TAG_1d3_OUNCE = $"{TAG_PREFIX}1/3_OUNCE";
		public static string TAG_1d2_OUNCE = $"{TAG_PREFIX}1/2_OUNCE";
		public static string TAG_2d3_OUNCE = $"{TAG_PREFIX}2/3_OUNCE";
		public static string TAG_3d4_OUNCE = $"{TAG_PREFIX}3/4_OUNCE";
		public static string TAG_1_OUNCE = $"{TAG_PREFIX}1_OUNCE";
		public static string TAG_1_1d4_OUNCES = $"{TAG_PREFIX}1_1/4_OUNCES";
		public static string TAG_1_1d3_OUNCES = $"{TAG_PREFIX}1_1/3_OUNCES";
		public static string TAG_1_1d2_OUNCES = $"{TAG_PREFIX}1_1/2_OUNCES";
		public static string TAG_1_2d3_OUNCES = $"{TAG_PREFIX}1_2/3_OUNCES";
		public static string TAG_1_3d4_OUNCES = $"{TAG_PREFIX}1_3/4_OUNCES";
		public static string TAG_2_OUNCES = $"{TAG_PREFIX}2_OUNCES";
		public static string TAG_2_1d4_OUNCES = $"{TAG_PREFIX}2_1/4_OUNCES";
		public static string TAG_2_1d3_OUNCES = $"{TAG_PREFIX}2_1/3_OUNCES";
		public static string TAG_2_1d2_OUNCES = $"{TAG_PREFIX}2_1/2_OUNCES";
		public static string TAG_2_2d3_OUNCES = $"{TAG_PREFIX}2_2/3_OUNCES";
		public static string TAG_2_3d4_OUNCES = $"{TAG_PREFIX}2_3/4_OUNCES";
		public static string TAG_3_OUNCES = $"{TAG_PREFIX}3_OUNCES";
		public static string TAG_3_1d4_OUNCES = $"{TAG_PREFIX}3_1/4_OUNCES";
		public static string TAG_3_1d3_OUNCES = $"{TAG_PREFIX}3_1/3_OUNCES";
		public static string TAG_3_1d2_OUNCES = $"{TAG_PREFIX}3_1/2_OUNCES";
		public static string TAG_3_2d3_OUNCES = $"{TAG_PREFIX}3_2/3_OUNCES";
		public static string TAG_3_3d4_OUNCES = $"{TAG_PREFIX}3_3/4_OUNCES";
		public static string TAG_4_OUNCES = $"{TAG_PREFIX}4_OUNCES";
		public static string TAG_WASH = $"{TAG_PREFIX}WASH";

		/// <summary>
		/// Each group getter builds a new list on every access, so callers may change the returned
		/// list without affecting later reads. TagsOunces holds the 24 ounce tags from 1/4 to 4
		/// ounces.
		/// </summary>
		public static List<string> TagsOunces
		{
			get => new List<string>
			{
				TAG_1d4_OUNCE, TAG_1d3_OUNCE, TAG_1d2_OUNCE, TAG_2d3_OUNCE, TAG_3d4_OUNCE, TAG_1_OUNCE, TAG_1_1d4_OUNCES, TAG_1_1d3_OUNCES, TAG_1_1d2_OUNCES, TAG_1_2d3_OUNCES, TAG_1_3d4_OUNCES, TAG_2_OUNCES, TAG_2_1d4_OUNCES, TAG_2_1d3_OUNCES, TAG_2_1d2_OUNCES, TAG_2_2d3_OUNCES, TAG_2_3d4_OUNCES, TAG_3_OUNCES, TAG_3_1d3_OUNCES, TAG_3_1d4_OUNCES, TAG_3_1d2_OUNCES, TAG_3_2d3_OUNCES, TAG_3_3d4_OUNCES, TAG_4_OUNCES
			};
		}
		/// <summary>
		/// The under-one-ounce part of TagsOunces, from 1/4 to 3/4 ounce.
		/// </summary>
		public static List<string> TagsSmallOunces
		{
			get => new List<string>
			{
				TAG_1d4_OUNCE, TAG_1d3_OUNCE, TAG_1d2_OUNCE, TAG_2d3_OUNCE, TAG_3d4_OUNCE
			};
		}
		public static List<string> TagsDrops
		{
			get => new List<string>
			{
				TAG_1t2_DROPS, TAG_2t4_DROPS, TAG_4t6_DROPS, TAG_6t8_DROPS
			};
		}
		/// <summary>
		/// The size groups pair a half and a whole measure for each size, from small up to extra
		/// large.
		/// </summary>
		public static List<string> TagsSizeSmall
		{
			get => new List<string>
			{
				TAG_HALF_SMALL, TAG_ONE_SMALL
			};
		}
		public static List<string> TagsSizeMedium
		{
			get => new List<string>
			{
				TAG_HALF_MEDIUM, TAG_ONE_MEDIUM
			};
		}

		public static List<string> TagsSizeLarge
		{
			get => new List<string>()
			{
				TAG_HALF_LARGE, TAG_ONE_LARGE
			};
		}
		
		public static List<string> TagsSizeXLarge
		{
			get => new List<string>()
			{
				TAG_HALF_XLARGE, TAG_ONE_XLARGE
			};
		}

		/// <summary>
		/// Spoon measures, from half a teaspoon to a tablespoon, kept apart from the ounce tags.
		/// </summary>
		public static List<string> TagsSolids
		{
			get => new List<string>()
			{
				TAG_1d2_TEASPOON, TAG_TEASPOON, TAG_2_TEASPOONS, TAG_TABLESPOON
			};
		}

		public string Description
		{
			get;
			private set;
		}

		public string InstructionTextImperial
		{
			get;
			private set;
		}

		public string InstructionTextMetric
		{
			get;
			private set;
		}

		public float SizeOunces
		{
			get;
			private set;
		}

		/// <summary>
		/// The -1 sentinels keep ID and SizeOunces out of QuerySelectValues, so a freshly built
		/// instance yields an empty dictionary until LoadFromResult runs.
		/// </summary>
		public BarBackQuantity()
		{
			ID = -1;
			SizeOunces = -1f;
		}

		public int ID
		{
			get;
			private set;
		}

		/// <summary>
		/// Name and AltName expose Description and the imperial instruction text under the model
		/// interface's names; the metric text has no such alias.
		/// </summary>
		public string Name
		{
			get => Description;
		}

		public string Tag
		{
			get;
			private set;
		}

		public string AltName
		{
			get => InstructionTextImperial;
		}

		public string[] AltNames
		{
			get => new string[] { InstructionTextImperial };
		}

		/// <summary>
		/// Returns the per-type flyweight, so every BarBackQuantity gives the same cache object
		/// until FlyweightManager.ClearCache drops it.
		/// </summary>
		public IFlyweight GetFlyweight()
		{
			return FlyweightManager.GetBarBackFlyweight<BarBackQuantity>();
		}

		#region Database

		/// <summary>
		/// The database members are implemented explicitly, so they are reachable only through an
		/// IDatabaseRecord or IDatabaseRecordWithTag reference, as the flyweight's casts do.
		/// </summary>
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

		string IDatabaseRecordWithTag.DatabaseTableTagColumnName
		{
			get => DB_COLUMN_NAME_TAG;
		}

		string IDatabaseRecord.DatabaseTableColumnPrefix
		{
			get => DB_COLUMN_NAME_PREFIX;
		}

		/// <summary>
		/// LoadFromResult reads back this same set of six columns, so a new column has to be added
		/// here, in QuerySelectValues and in LoadFromResult.
		/// </summary>
		List<string> IDatabaseRecord.QuerySelectColumns
		{
			get => new List<string>
			{
				DB_COLUMN_NAME_PKEY, DB_COLUMN_NAME_TAG, DB_COLUMN_NAME_DESC, DB_COLUMN_NAME_SIZE_OUNCES, DB_COLUMN_NAME_INSTRUCTION_TEXT_IMPERIAL, DB_COLUMN_NAME_INSTRUCTION_TEXT_METRIC
			};
		}

		Dictionary<string, object> IDatabaseRecord.QuerySelectValues
		{
			get
			{
				Dictionary<string, object> results = new Dictionary<string, object>();
				// Each field is added only when set: ID and SizeOunces from zero upward, strings
				// when non-null. E.g. a loaded row whose metric text is null gives five entries,
				// without qnt_instruction_text_metric.
				if (ID >= 0) results.Add(DB_COLUMN_NAME_PKEY, ID);
				if (Tag != null) results.Add(DB_COLUMN_NAME_TAG, Tag);
				if (Description != null) results.Add(DB_COLUMN_NAME_DESC, Description);
				if (SizeOunces >= 0) results.Add(DB_COLUMN_NAME_SIZE_OUNCES, SizeOunces);
				if (InstructionTextImperial != null) results.Add(DB_COLUMN_NAME_INSTRUCTION_TEXT_IMPERIAL, InstructionTextImperial);
				if (InstructionTextMetric != null) results.Add(DB_COLUMN_NAME_INSTRUCTION_TEXT_METRIC, InstructionTextMetric);
				return results;
			}
		}

		void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
		{
			// A null result leaves the instance untouched, so a new object keeps ID -1.
			if (r == null) return;
			//Begin load.
			ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
			// Every property is overwritten from the current row, so the caller must first
			// position the result on a row, as BarBackFlyweight does with MoveToResultSetPosition.
			Tag = r.ReadString(DB_COLUMN_NAME_TAG);
			Description = r.ReadString(DB_COLUMN_NAME_DESC);
			SizeOunces = r.ReadFloat(DB_COLUMN_NAME_SIZE_OUNCES);
			InstructionTextImperial = r.ReadString(DB_COLUMN_NAME_INSTRUCTION_TEXT_IMPERIAL);
			InstructionTextMetric = r.ReadString(DB_COLUMN_NAME_INSTRUCTION_TEXT_METRIC);
		}

		#endregion 
	}
}
