// Stand-in for Redemption (Outlook's COM library): the enumerations the callers use, with the standard
// Outlook/Redemption values (some are written into MAPI properties by the callers).
namespace Redemption
{
    public enum rdoItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4, olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7 }

    /// <summary>
    /// This stub stops at olICal. Redemption's save types go on with olMSGUnicode (9) and olMHTML
    /// (10), among others, which have no name here.
    /// </summary>
    public enum rdoSaveAsType { olTXT = 0, olRTF = 1, olTemplate = 2, olMSG = 3, olDoc = 4, olHTML = 5, olVCard = 6, olVCal = 7, olICal = 8 }

    public enum rdoAttachmentType { olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6 }

    public enum rdoDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9, olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12, olFolderTasks = 13, olFolderDrafts = 16 }

    public enum rdoMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }

    public enum rdoRecipientType { olTo = 1, olCC = 2, olBCC = 3 }

    public enum rdoMeetingStatus { olNonMeeting = 0, olMeeting = 1, olMeetingReceived = 3, olMeetingCanceled = 5 }

    public enum rdoBusyStatus { olFree = 0, olTentative = 1, olBusy = 2, olOutOfOffice = 3, olWorkingElsewhere = 4 }

    public enum rdoNetMeetingType { olNetMeeting = 0, olNetShow = 1, olExchangeConferencing = 2 }

    public enum rdoNoteColor { olBlue = 0, olGreen = 1, olPink = 2, olYellow = 3, olWhite = 4 }

    public enum rdoGender { olUnspecified = 0, olFemale = 1, olMale = 2 }

    public enum rdoMailingAddress { olNone = 0, olHome = 1, olBusiness = 2, olOther = 3 }

    public enum rdoFileUnderId { fuLastFirst = 0, fuFirstLast = 1, fuCompany = 2 }

    public enum rdoTaskDelegationState { olTaskNotDelegated = 0, olTaskDelegationUnknown = 1, olTaskDelegationAccepted = 2, olTaskDelegationDeclined = 3 }

    public enum rdoRecurrenceType { olRecursDaily = 0, olRecursWeekly = 1, olRecursMonthly = 2, olRecursMonthNth = 3, olRecursYearly = 5, olRecursYearNth = 6 }

    public enum rdoRecurrenceEndKind { olByNoEndDate = 0, olByEndDate = 1, olByOccurrenceCount = 2 }

    public enum rdoUserPropertyType { olText = 1, olNumber = 3, olDateTime = 5, olYesNo = 6, olDuration = 7, olKeywords = 11, olCurrency = 14, olInteger = 20 }
}
