/*
 * Holds a yearly month-and-day window, linked to a drink pack through DrinkPackID, and turns it
 * into concrete StartDate and EndDate values relative to today. Both date getters use SpansYearEnd
 * and IsNowOnOrBeforeEndDay to choose each end's year. A window that wraps past December resolves
 * to the occurrence that contains today or, once it has ended, the next one; other windows always
 * use the current year. The query layer reads the explicit IDatabaseRecord members and fills the
 * instance through LoadFromResult, and -1 in any month or day field means unset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BarBack.Storage.Database;
using BarBack.Storage.Database.Record;
using BarBack.Storage.Database.Query;
using BarBack.Common.Interface;
using BarBack.Core.Flyweight.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Utility;

namespace BarBack.Core.Model.BarBackModel
{
    /// <summary>
    /// the yearly date range in which a drink pack is relevant
    /// </summary>
    [DebuggerDisplay("{Tag} ({ID})")]
    public class BarBackDrinkPackRelevanceDate : IBarBackModel, IDatabaseRecordWithTag
    {
        /// <summary>
        /// Column names share the prefix and must stay in step with QuerySelectColumns,
        /// QuerySelectValues and LoadFromResult.
        /// </summary>
        private static string DB_TABLE_NAME = "tbl_DrinkPackRelevanceDate";
        private static string DB_COLUMN_NAME_PREFIX = "dpd_";
        private static string DB_COLUMN_NAME_PKEY = DB_COLUMN_NAME_PREFIX + "id_pkey";
        private static string DB_COLUMN_NAME_TAG = DB_COLUMN_NAME_PREFIX + "tag";
        private static string DB_COLUMN_NAME_PACK_ID_FKEY = DB_COLUMN_NAME_PREFIX + "pack_id_fkey";
        private static string DB_COLUMN_NAME_START_DATE_MONTH = DB_COLUMN_NAME_PREFIX + "start_date_month";
        private static string DB_COLUMN_NAME_START_DATE_DAY = DB_COLUMN_NAME_PREFIX + "start_date_day";
        private static string DB_COLUMN_NAME_END_DATE_MONTH = DB_COLUMN_NAME_PREFIX + "end_date_month";
        private static string DB_COLUMN_NAME_END_DATE_DAY = DB_COLUMN_NAME_PREFIX + "end_date_day";

        // hard stop on all default date times. not user-changeable
        private int START_DATE_H = 0;
        private int START_DATE_M = 0;
        private int START_DATE_S = 1;
        private int END_DATE_H = 23;
        private int END_DATE_M = 59;
        private int END_DATE_S = 59;

        public int DrinkPackID { get; private set; }

        public int StartDateMonth { get; private set; }

        public int StartDateDay { get; private set; }

        public int EndDateMonth { get; private set; }

        public int EndDateDay { get; private set; }

        public DateTime StartDate
        {
            get 
            {
                // A start month or day still at its -1 default yields DateTime.MinValue instead of
                // a date.
                if (StartDateMonth < 0 || StartDateDay < 0)
                    return DateTime.MinValue;

                // Take a 20 December to 5 January window. On 3 January today is on or before the
                // end day, so the start moves to last year's 20 December. On 10 February it is
                // not, so the start stays in the current year.
                int year = SpansYearEnd() && IsNowOnOrBeforeEndDay() ? DateTime.Now.Year - 1 : DateTime.Now.Year;

                return DateUtility.CreateDate(year, StartDateMonth, StartDateDay, START_DATE_H, START_DATE_M, START_DATE_S);
            }
        }

        public DateTime EndDate
        {
            get
            {
                if (EndDateMonth < 0 || EndDateDay < 0)
                    return DateTime.MinValue;

                // Mirrors the start rule for the same window. On 3 January the end is this year's
                // 5 January. On 10 February or 25 December it moves to next year's, keeping the
                // end after the start.
                int year = SpansYearEnd() && !IsNowOnOrBeforeEndDay() ? DateTime.Now.Year + 1 : DateTime.Now.Year;

                return DateUtility.CreateDate(year, EndDateMonth, EndDateDay, END_DATE_H, END_DATE_M, END_DATE_S);
            }
        }

        private bool SpansYearEnd()
        {
            if (StartDateMonth < 0 || StartDateDay < 0 || EndDateMonth < 0 || EndDateDay < 0)
                return false;

            // True when the end comes earlier in the calendar than the start, for example start
            // 12/20 and end 1/5. Equal start and end days count as not wrapping, and any unset
            // part gives false.
            return EndDateMonth < StartDateMonth || (EndDateMonth == StartDateMonth && EndDateDay < StartDateDay);
        }

        private bool IsNowOnOrBeforeEndDay()
        {
            DateTime now = DateTime.Now;
            // Compares only month and day against today's, ignoring year and time, so the whole
            // end day counts as on or before.
            return now.Month < EndDateMonth || (now.Month == EndDateMonth && now.Day <= EndDateDay);
        }

        public BarBackDrinkPackRelevanceDate() 
        {
            // -1 in every field marks an unloaded record and makes StartDate and EndDate return
            // DateTime.MinValue.
            ID = -1;
            DrinkPackID = -1;

            StartDateMonth = -1;
            StartDateDay = -1;

            EndDateMonth = -1;
            EndDateDay = -1;
        }

        public int ID { get; private set; }

        public string Name 
        {
            get
            {
                // No name column exists, so Tag doubles as Name, AltName and the single AltNames
                // entry.
                return Tag;
            }
        }

        public string Tag { get; private set; }

        public string AltName
        {
            get
            {
                return Name;
            }
        }
        public string[] AltNames
        {
            get
            {
                return new string[] { Name };
            }
        }

        public IFlyweight GetFlyweight()
        {
            return Core.Flyweight.FlyweightManager.GetBarBackFlyweight<BarBackDrinkPackRelevanceDate>();
        }

        DatabaseSource IDatabaseRecord.DatabaseSource
        {
            get { return DatabaseSource.Main; }
        }

        string IDatabaseRecord.DatabaseTableName
        {
            get { return DB_TABLE_NAME; }
        }

        string IDatabaseRecord.DatabaseTablePKeyColumnName
        {
            get { return DB_COLUMN_NAME_PKEY; }
        }

        string IDatabaseRecordWithTag.DatabaseTableTagColumnName
        {
            get { return DB_COLUMN_NAME_TAG; }
        }

        string IDatabaseRecord.DatabaseTableColumnPrefix
        {
            get { return DB_COLUMN_NAME_PREFIX; }
        }

        List<string> IDatabaseRecord.QuerySelectColumns
        {
            get
            {
                return new List<string>()
                {
                    DB_COLUMN_NAME_PKEY,
                    DB_COLUMN_NAME_TAG,
                    DB_COLUMN_NAME_PACK_ID_FKEY,
                    DB_COLUMN_NAME_START_DATE_MONTH,
                    DB_COLUMN_NAME_START_DATE_DAY,
                    DB_COLUMN_NAME_END_DATE_MONTH,
                    DB_COLUMN_NAME_END_DATE_DAY,
                };
            }
        }

        Dictionary<string, object> IDatabaseRecord.QuerySelectValues
        {
            get
            {
                Dictionary<string, object> values = new Dictionary<string, object>();

                // ID is added when zero or above, but the foreign key and date parts only when
                // positive, so both 0 and the -1 defaults are left out for them.
                if (ID >= 0)
                    values.Add(DB_COLUMN_NAME_PKEY, ID);
                if (Tag != null)
                    values.Add(DB_COLUMN_NAME_TAG, Tag);

                if (DrinkPackID > 0)
                    values.Add(DB_COLUMN_NAME_PACK_ID_FKEY, DrinkPackID);

                if (StartDateMonth > 0)
                    values.Add(DB_COLUMN_NAME_START_DATE_MONTH, StartDateMonth);
                if (StartDateDay > 0)
                    values.Add(DB_COLUMN_NAME_START_DATE_DAY, StartDateDay);

                if (EndDateMonth > 0)
                    values.Add(DB_COLUMN_NAME_END_DATE_MONTH, EndDateMonth);
                if (EndDateDay > 0)
                    values.Add(DB_COLUMN_NAME_END_DATE_DAY, EndDateDay);

                return values;
            }
        }

        void IDatabaseRecord.LoadFromResult(DatabaseQueryResult r)
        {
            // A null result leaves every field, including the -1 defaults, unchanged.
            if (r == null)
                return;

            ID = r.ReadInt(DB_COLUMN_NAME_PKEY);
            Tag = r.ReadString(DB_COLUMN_NAME_TAG);
            DrinkPackID = r.ReadInt(DB_COLUMN_NAME_PACK_ID_FKEY);
            // Month and day values go straight into the properties; StartDate and EndDate later
            // pass them to DateUtility.CreateDate as they are.
            StartDateMonth = r.ReadInt(DB_COLUMN_NAME_START_DATE_MONTH);
            StartDateDay = r.ReadInt(DB_COLUMN_NAME_START_DATE_DAY);
            EndDateMonth = r.ReadInt(DB_COLUMN_NAME_END_DATE_MONTH);
            EndDateDay = r.ReadInt(DB_COLUMN_NAME_END_DATE_DAY);
        }
    }
}
