using System;

namespace TORTEZA.SysMessagingItems
{
    // Where the parts use different names for the same value, the names share one value
    // (no switch in the tree uses two names of one value).

    public enum IPMClassType
    {
        IPM_CLASSCONST_EMAIL = 0, ipmMail = IPM_CLASSCONST_EMAIL, ipmNote = IPM_CLASSCONST_EMAIL,
        IPM_CLASSCONST_CONTACT = 1, ipmContact = IPM_CLASSCONST_CONTACT, ContactItem = IPM_CLASSCONST_CONTACT,
        IPM_CLASSCONST_DISTLIST = 2, ipmDistList = IPM_CLASSCONST_DISTLIST,
        IPM_CLASSCONST_APPOINTMENT = 3, ipmAppointment = IPM_CLASSCONST_APPOINTMENT, Calender = IPM_CLASSCONST_APPOINTMENT,
        IPM_CLASSCONST_TASK = 4, ipmTask = IPM_CLASSCONST_TASK, TASK = IPM_CLASSCONST_TASK, enmTask = IPM_CLASSCONST_TASK,
        IPM_CLASSCONST_NOTE = 5,
        IPM_CLASSCONST_JOURNAL = 6
    }

    /// <summary>Folder kinds: the reader's names (Calendars, Journals, Mails, Others) are the writers' Calendar, Journal, Inbox, Custom.</summary>
    public enum FolderType
    {
        Custom = 0, Others = Custom,
        Inbox = 1, Mails = Inbox,
        Calendar = 2, Calendars = Calendar,
        Contacts = 3,
        Address_Book = 4,
        Conversation_History = 5,
        Journal = 6, Journals = Journal,
        Notes = 7,
        Tasks = 8
    }

    public enum RecType
    {
        Daily = 0, recurFrequencyDaily = Daily,
        Weekly = 1, recurFrequencyWeekly = Weekly,
        Monthly = 2, recurFrequencyMonthly = Monthly,
        Yearly = 3, recurFrequencyYearly = Yearly
    }

    /// <summary>Monthly/yearly by a day of the month, or by a week day of a week of the month.</summary>
    public enum RecSubType
    {
        DayOfMonth = 0, Day_Of_Month = DayOfMonth, Day_of_month = DayOfMonth, Day = DayOfMonth, MonthlyByDate = DayOfMonth,
        Day_of_The_Week = 1, Week_day_of_month = Day_of_The_Week, Week_Day = Day_of_The_Week, MonthlyByDay = Day_of_The_Week
    }

    public enum RecurrenceTypeEnm
    {
        DailyPattern, WeeklyPattern, MonthlyPattern, YearlyPattern
    }

    /// <summary>Week of the month (same order as EWS DayOfTheWeekIndex: First..Last).</summary>
    public enum Weeks
    {
        First = 0, first = First,
        Second = 1, second = Second,
        Third = 2, third = Third,
        Fourth = 3, fourth = Fourth,
        Last = 4, last = Last
    }

    public enum WeekDays
    {
        Sunday = 0, mfrsunday = Sunday,
        Monday = 1, mfrmonday = Monday,
        Tuesday = 2, mfrtuesday = Tuesday,
        Wednesday = 3, mfrwednesday = Wednesday,
        Thursday = 4, mfrthursday = Thursday,
        Friday = 5, mfrfriday = Friday,
        Saturday = 6, mfrsaturday = Saturday,
        Day = 7, mfrdaily = Day,
        Weekday = 8, Work_Day = Weekday, mfrweekday = Weekday,
        WeekendDay = 9, Weekend_Day = WeekendDay, mfrweekend = WeekendDay
    }

    /// <summary>Task status (Outlook's order).</summary>
    public enum Status
    {
        NotStarted = 0, InProgress = 1, Completed = 2, WaitingOnOthers = 3, Deferred = 4
    }

    public enum ImportanceType
    {
        Low = 0, Normal = 1, High = 2
    }

    public enum AppoinmentType
    {
        Appointment, Reminder, Anniversary, Event, Meeting
    }

    public enum FileType
    {
        Other, PDF, Jpeg, MsOffice, Image
    }

    public enum eUserPropertyType
    {
        dtInt, dtInt64, dtDuration, dtLong, dtFloat, dtCurrency, dtDateTime, dtString, dtBoolean
    }

    public enum AttachmentOptions
    {
        None
    }

    public enum AttachmentType
    {
        None
    }
}
