/*
 * Describes a repeating appointment or task. Recurrence names the pattern in RecurrencePattern and
 * holds one part object per pattern kind, and the Daily, Weekly, Monthly and Yearly parts share
 * interval, count and end settings through RecurrencePart. The properties are independent of each
 * other, so nothing here ties the part that is set to the pattern that is named.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>Recurrence of an appointment (AppointmentItem.RecurrenceObject) or a task (TaskItem.ObjectRecurrence).</summary>
    [Serializable]
    public partial class Recurrence
    {
        /// <summary>
        /// An unset pattern reads as Daily, the enum's 0 value.
        /// </summary>
        public RecType RecurrencePattern { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        public int Duration { get; set; }
        public string RepeatDates { get; set; }
        /// <summary>
        /// Each part is null until assigned, so code reading the recurrence has to test the part it
        /// uses.
        /// </summary>
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }
        public Custom CustomRecurrence { get; set; }
        public MoveRecurrence MoveRecurrence { get; set; }
    }

    /// <summary>What every recurrence part has: interval, count and how it ends.</summary>
    [Serializable]
    public abstract partial class RecurrencePart
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        /// <summary>
        /// The three end choices are separate flags, so the type itself allows any mix of them to
        /// be true.
        /// </summary>
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public bool NoEndDate { get; set; }
        public bool RegenerateNewTask { get; set; }
        public int RepeatforUnit { get; set; }
    }

    [Serializable]
    public partial class Daily : RecurrencePart
    {
        public bool EveryWeekDay { get; set; }
    }

    [Serializable]
    public partial class Weekly : RecurrencePart
    {
        /// <summary>Day names separated by ';'.</summary>
        public string WeekDays { get; set; }
        public int WeekDaysInNumber { get; set; }
    }

    [Serializable]
    public partial class Monthly : RecurrencePart
    {
        /// <summary>
        /// Defaults to DayOfMonth (0), so an unset part reads as repeating by day of the month.
        /// </summary>
        public RecSubType RecSubType { get; set; }
        public int WeekDaysInNumber { get; set; }
        /// <summary>
        /// Held here as an int, while Yearly keeps the same choice in the Weeks enum (First = 0
        /// through Last = 4).
        /// </summary>
        public int Week { get; set; }
        /// <summary>Days of the month separated by ';'.</summary>
        public string DayOfMonth { get; set; }
        /// <summary>Week days separated by ';'.</summary>
        public string Week_Day { get; set; }
    }

    [Serializable]
    public partial class Yearly : RecurrencePart
    {
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        public Weeks WeekEnum { get; set; }
        /// <summary>
        /// Defaults to Sunday, the 0 value of WeekDays.
        /// </summary>
        public WeekDays WeekDaysEnum { get; set; }
        /// <summary>The month, as the EWS Month enum the reader reads (January = 1 ... December = 12).</summary>
        public Microsoft.Exchange.WebServices.Data.Month MonthOfYearEnum { get; set; }
    }

    [Serializable]
    public partial class Custom
    {
        /// <summary>
        /// Separate from Recurrence.Duration; nothing here links the two values.
        /// </summary>
        public int Duration { get; set; }
        public string RepeatStartDates { get; set; }
        public string RepeatEndDates { get; set; }
    }

    [Serializable]
    public partial class MoveRecurrence
    {
    }
}
