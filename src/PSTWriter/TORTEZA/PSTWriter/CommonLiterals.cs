/*
 * Holds the fixed text used by the PST writer: messages for a missing database, session, path or
 * object, template names, and item field names grouped by item kind. CommonItemLiterals carries
 * the names every kind shares. The calendar, contact, mail, task and journal classes derive from
 * it, so shared names can also be reached through them; for example, CommonMailLiterals.Subject
 * yields "Subject". Every member is an internal static field, visible only inside this assembly.
 */
using System;

namespace TORTEZA.PSTWriter
{
    /// <summary>
    /// None of these fields is const or readonly, so an assignment anywhere in the assembly changes
    /// the value for every later reader.
    /// </summary>
    class CommonMessageLiterals
    {
        /// <summary>
        /// This is the only numeric member in the file, and its unit is not stated here.
        /// </summary>
        internal static int PSTMaxFileSizeLimit = 1;
        internal static string DBNull = "Lotus Notes Database Null";
        internal static string SessionNull = "PST Session Null";
        internal static string PathNull = "Path Null or Empty";
        internal static string ObjectNull = "Object Null";
        internal static string MailTemplate = "DefaultMailTemplate";
        internal static string ContactsTemplate = "Names";
        internal static string JournalTemplate = "JOURNAL";
    }
    class CommonItemLiterals
    {
        /// <summary>
        /// Because these are static, callers read them without an instance, either as
        /// CommonItemLiterals.Subject or through any derived class.
        /// </summary>
        internal static string Subject = "Subject";
        internal static string Body = "Body";
        internal static string From = "From";
        internal static string Form = "Form";
        internal static string Type = "Type";
        internal static string Categories = "Categories";
        /// <summary>
        /// Several date and time spellings coexist: a combined CalendarDateTime, an upper-case
        /// STARTDATETIME beside a mixed-case EndDateTime, and separate date and time pairs. Each is
        /// a distinct string, so none can stand in for another.
        /// </summary>
        internal static string CalendarDateTime = "CalendarDateTime";
        internal static string STARTDATETIME = "STARTDATETIME";
        internal static string EndDateTime = "EndDateTime";
        internal static string STARTDATE = "STARTDATE";
        internal static string EndDate = "EndDate";
        internal static string StartTime = "StartTime";
        internal static string EndTime = "EndTime";
        internal static string Attachment = "Attachment";
    }
    /// <summary>
    /// Only calendar-specific names are declared here, since Subject, Body and the other shared
    /// names come from CommonItemLiterals.
    /// </summary>
    class CommonCalLiterals : CommonItemLiterals
    {
        internal static string AltChair = "AltChair";
        internal static string Chair = "Chair";
        internal static string Owner = "Owner";
        internal static string CopyTo = "CopyTo";
        internal static string BlindCopyTo = "BlindCopyTo";
        internal static string OrgConfidential = "OrgConfidential";
        /// <summary>
        /// The leading dollar sign is part of the stored string and must be kept, here and in the
        /// other names that carry one.
        /// </summary>
        internal static string PublicAccess = "$PublicAccess";
        internal static string BusyPriority = "$BusyPriority";
        internal static string AltFYINames = "AltFYINames";
        internal static string FYIAttendees = "FYIAttendees";
        internal static string INetFYINames = "INetFYINames";
        /// <summary>
        /// FYI, required and optional attendees each come in parallel Alt, INet, tmp and plain
        /// forms. Following that pattern keeps a new group consistent.
        /// </summary>
        internal static string tmpFYIAttendees = "tmpFYIAttendees";
        internal static string RequiredAttendees = "RequiredAttendees";
        internal static string AltRequiredNames = "AltRequiredNames";
        internal static string INetRequiredNames = "INetRequiredNames";
        internal static string tmpRequiredAttendees = "tmpRequiredAttendees";
        internal static string AltOptionalNames = "AltOptionalNames";
        internal static string INetOptionalNames = "INetOptionalNames";
        internal static string tmpOptionalAttendees = "tmpOptionalAttendees";
        internal static string Location = "Location";
        internal static string Alarm = "$Alarm";
        internal static string AlarmOffset = "$AlarmOffset";
        internal static string AlarmUnit = "$AlarmUnit";
        internal static string Repeats = "Repeats";
        internal static string OrgRepeats = "OrgRepeats";
        internal static string RepeatForUnit = "RepeatForUnit";
        internal static string RepeatUnit = "RepeatUnit";
        internal static string RepeatInterval = "RepeatInterval";
        internal static string RepeatHow = "RepeatHow";
        /// <summary>
        /// RepeatHow_U and RepeatsType_W hold single letters, unlike the longer names around them.
        /// The code that compares them decides what each letter means.
        /// </summary>
        internal static string RepeatHow_U = "U";
        internal static string RepeatsType_W = "W";
        internal static string RepeatStartDate = "RepeatStartDate";
        internal static string RepeatEndDates = "RepeatEndDates";
        internal static string RepeatUntil = "RepeatUntil";
        internal static string RepeatFor = "RepeatFor";
        internal static string RepeatAdjust = "RepeatAdjust";
    }
    /// <summary>
    /// The office, home and other address sets each repeat the City, Zip, State, StreetAddress and
    /// Country pattern with their own prefix.
    /// </summary>
    class CommonContactsLiterals : CommonItemLiterals
    {
        internal static string Group = "Zip";
        internal static string GroupForm = "Group";
        internal static string ListName = "ListName";
        internal static string DisplayName = "DisplayName";
        internal static string Members = "Members";
        internal static string FirstName = "FirstName";
        internal static string MiddleInitial = "MiddleInitial";
        internal static string LastName = "LastName";
        internal static string AltFullName = "AltFullName";
        internal static string Comment = "Comment";
        internal static string Department = "Department";
        internal static string CompanyName = "CompanyName";
        internal static string JobTitle = "JobTitle";
        internal static string InternetAddress = "InternetAddress";
        internal static string PhoneNumber_6 = "PhoneNumber_6";
        internal static string OfficePhoneNumber = "OfficePhoneNumber";
        internal static string OfficeFaxPhoneNumber = "OfficeFaxPhoneNumber";
        internal static string OfficeCity = "OfficeCity";
        internal static string OfficeZip = "OfficeZip";
        internal static string OfficeState = "OfficeState";
        internal static string OfficeStreetAddress = "OfficeStreetAddress";
        internal static string OfficeCountry = "OfficeCountry";
        internal static string PhoneNumber = "PhoneNumber";
        internal static string HomePhoneNumber2 = "HomePhoneNumber2";
        internal static string HomeFaxPhoneNumber = "HomeFaxPhoneNumber";
        internal static string City = "City";
        internal static string Country = "Country";
        internal static string Zip = "Zip";
        internal static string State = "State";
        internal static string StreetAddress = "StreetAddress";
        internal static string OtherCity = "OtherCity";
        internal static string OtherCountry = "OtherCountry";
        internal static string OtherZip = "OtherZip";
        internal static string OtherState = "OtherState";
        internal static string OtherStreetAddress = "OtherStreetAddress";
        internal static string MailAddress = "MailAddress";
        internal static string dspEmail1 = "dspEmail1";
        internal static string dspEmail2 = "dspEmail2";
        internal static string MiscPhone1 = "MiscPhone1";
        internal static string MiscPhone2 = "MiscPhone2";
        internal static string CellPhoneNumber = "CellPhoneNumber";
    }
    /// <summary>
    /// CopyTo and BlindCopyTo also appear in the calendar class. Because the two classes are
    /// siblings, each keeps its own copy, and changing one leaves the other as it is.
    /// </summary>
    class CommonMailLiterals : CommonItemLiterals
    {
        internal static string SendTo = "SendTo";
        internal static string BlindCopyTo = "BlindCopyTo";
        internal static string CopyTo = "CopyTo";
        internal static string Memo = "Memo";
        internal static string DeliveryPriority = "DeliveryPriority";
        internal static string Importance = "Importance";
        /// <summary>
        /// Importance_L and Importance_H hold single letters next to Importance. Their meaning is
        /// set wherever they are compared.
        /// </summary>
        internal static string Importance_L = "L";
        internal static string Importance_H = "H";
        internal static string KeepPrivate = "$KeepPrivate";
        internal static string OrgConfidential = "OrgConfidential";
        /// <summary>
        /// SENTITEMS and DRAFTS are upper case, and the SENTITEMS value contains a space that its
        /// member name leaves out.
        /// </summary>
        internal static string SENTITEMS = "SENT ITEMS";
        internal static string PostedDate = "PostedDate";
        internal static string DRAFTS = "DRAFTS";
        internal static string DocCreatedDate = "DocCreatedDate";
        internal static string DisplayDate = "DisplayDate";
        internal static string DeliveredDate = "DeliveredDate";
    }
    /// <summary>
    /// CopyTo and Importance repeat strings from the mail class, but editing them here does not
    /// affect the mail copies.
    /// </summary>
    class CommonTaskLiterals : CommonItemLiterals
    {
        internal static string CopyTo = "CopyTo";
        internal static string Task = "Task";
        internal static string DueDate = "DueDate";
        internal static string Importance = "Importance";
    }
    class CommonJournalLiterals : CommonItemLiterals
    {
        /// <summary>
        /// The value matches the member name DairyDate exactly, so callers get this spelling as
        /// written.
        /// </summary>
        internal static string DairyDate = "DairyDate";
        internal static string TimeCreated = "TimeCreated";
        internal static string JournalEntry = "JournalEntry";
    }
}
