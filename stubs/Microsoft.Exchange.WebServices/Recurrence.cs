// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: recurrence
// patterns of appointments and tasks, filled from the "Recurrence..." lines of the store's item files.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum DayOfTheWeek { Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Day, Weekday, WeekendDay }
    public enum DayOfTheWeekIndex { First, Second, Third, Fourth, Last }
    public enum Month { January = 1, February, March, April, May, June, July, August, September, October, November, December }

    public sealed partial class DayOfTheWeekCollection : ComplexProperty, IEnumerable<DayOfTheWeek>
    {
        private readonly List<DayOfTheWeek> m_objDays = new List<DayOfTheWeek>();

        public int Count { get { return m_objDays.Count; } }
        public DayOfTheWeek this[int index] { get { return m_objDays[index]; } }

        public void Add(DayOfTheWeek day) { if (!m_objDays.Contains(day)) m_objDays.Add(day); }
        public void AddRange(IEnumerable<DayOfTheWeek> days) { foreach (DayOfTheWeek l_objDay in days) Add(l_objDay); }
        public void Clear() { m_objDays.Clear(); }
        public bool Remove(DayOfTheWeek day) { return m_objDays.Remove(day); }

        public IEnumerator<DayOfTheWeek> GetEnumerator() { return m_objDays.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objDays.GetEnumerator(); }

        public override string ToString() { return string.Join(" ", m_objDays); }
    }

    public abstract partial class Recurrence : ComplexProperty
    {
        private DateTime? m_objEndDate;
        private int? m_iNumberOfOccurrences;

        internal Recurrence() { }
        internal Recurrence(DateTime startDate) { StartDate = startDate; }

        /// <summary>
        /// An unset StartDate reads as DateTime.MinValue in this stub, whereas the library throws
        /// when StartDate is read before it has been set.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime? EndDate
        {
            get { return m_objEndDate; }
            set { m_objEndDate = value; if (value.HasValue) m_iNumberOfOccurrences = null; }
        }

        public int? NumberOfOccurrences
        {
            get { return m_iNumberOfOccurrences; }
            set
            {
                if (value.HasValue && value.Value < 1)
                    throw new ArgumentException("NumberOfOccurrences must be greater than 0.");
                m_iNumberOfOccurrences = value;
                if (value.HasValue) m_objEndDate = null;
            }
        }

        public bool HasEnd { get { return m_objEndDate.HasValue || m_iNumberOfOccurrences.HasValue; } }

        public abstract partial class IntervalPattern : Recurrence
        {
            private int m_iInterval = 1;

            internal IntervalPattern() { }
            internal IntervalPattern(DateTime startDate, int interval) : base(startDate) { Interval = interval; }

            public int Interval
            {
                get { return m_iInterval; }
                set
                {
                    if (value < 1)
                        throw new ArgumentOutOfRangeException("value", "The interval must be greater than or equal to 1.");
                    m_iInterval = value;
                }
            }
        }

        public sealed partial class DailyPattern : IntervalPattern
        {
            public DailyPattern() { }
            public DailyPattern(DateTime startDate, int interval) : base(startDate, interval) { }
        }

        public sealed partial class WeeklyPattern : IntervalPattern
        {
            private readonly DayOfTheWeekCollection m_objDays = new DayOfTheWeekCollection();

            public WeeklyPattern() { }
            public WeeklyPattern(DateTime startDate, int interval, params DayOfTheWeek[] daysOfTheWeek)
                : base(startDate, interval)
            {
                m_objDays.AddRange(daysOfTheWeek);
            }

            public DayOfTheWeekCollection DaysOfTheWeek { get { return m_objDays; } }
        }

        public sealed partial class MonthlyPattern : IntervalPattern
        {
            public MonthlyPattern() { }
            public MonthlyPattern(DateTime startDate, int interval, int dayOfMonth) : base(startDate, interval) { DayOfMonth = dayOfMonth; }
            /// <summary>
            /// DayOfMonth accepts any value here, including 0 or 32, whereas the library's setter
            /// throws ArgumentOutOfRangeException unless the day is between 1 and 31.
            /// </summary>
            public int DayOfMonth { get; set; }
        }

        public sealed partial class RelativeMonthlyPattern : IntervalPattern
        {
            public RelativeMonthlyPattern() { }
            public RelativeMonthlyPattern(DateTime startDate, int interval, DayOfTheWeek dayOfTheWeek, DayOfTheWeekIndex dayOfTheWeekIndex)
                : base(startDate, interval)
            {
                DayOfTheWeek = dayOfTheWeek;
                DayOfTheWeekIndex = dayOfTheWeekIndex;
            }

            public DayOfTheWeek DayOfTheWeek { get; set; }
            public DayOfTheWeekIndex DayOfTheWeekIndex { get; set; }
        }

        public sealed partial class YearlyPattern : Recurrence
        {
            public YearlyPattern() { }
            public YearlyPattern(DateTime startDate, Month month, int dayOfMonth) : base(startDate) { Month = month; DayOfMonth = dayOfMonth; }
            public Month Month { get; set; }
            public int DayOfMonth { get; set; }
        }

        public sealed partial class RelativeYearlyPattern : Recurrence
        {
            public RelativeYearlyPattern() { }
            public RelativeYearlyPattern(DateTime startDate, Month month, DayOfTheWeek dayOfTheWeek, DayOfTheWeekIndex dayOfTheWeekIndex)
                : base(startDate)
            {
                Month = month;
                DayOfTheWeek = dayOfTheWeek;
                DayOfTheWeekIndex = dayOfTheWeekIndex;
            }

            public Month Month { get; set; }
            public DayOfTheWeek DayOfTheWeek { get; set; }
            public DayOfTheWeekIndex DayOfTheWeekIndex { get; set; }
        }

        public sealed partial class DailyRegenerationPattern : IntervalPattern
        {
            public DailyRegenerationPattern() { }
            public DailyRegenerationPattern(DateTime startDate, int interval) : base(startDate, interval) { }
        }

        public sealed partial class WeeklyRegenerationPattern : IntervalPattern
        {
            public WeeklyRegenerationPattern() { }
            public WeeklyRegenerationPattern(DateTime startDate, int interval) : base(startDate, interval) { }
        }

        public sealed partial class MonthlyRegenerationPattern : IntervalPattern
        {
            public MonthlyRegenerationPattern() { }
            public MonthlyRegenerationPattern(DateTime startDate, int interval) : base(startDate, interval) { }
        }

        public sealed partial class YearlyRegenerationPattern : IntervalPattern
        {
            public YearlyRegenerationPattern() { }
            public YearlyRegenerationPattern(DateTime startDate, int interval) : base(startDate, interval) { }
        }
    }

    public sealed partial class OccurrenceInfo : ComplexProperty
    {
        internal OccurrenceInfo(ItemId p_objItemId, DateTime p_objStart, DateTime p_objEnd, DateTime p_objOriginalStart)
        {
            ItemId = p_objItemId;
            Start = p_objStart;
            End = p_objEnd;
            OriginalStart = p_objOriginalStart;
        }

        public ItemId ItemId { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public DateTime OriginalStart { get; private set; }
    }

    public sealed partial class OccurrenceInfoCollection : ComplexPropertyCollection<OccurrenceInfo>
    {
    }
}
