/*
 * Defines the serializable data model for message items. GenericMessageItem holds what every kind
 * of item shares: the class type, custom property tables, addressing, bodies, flags and reminders.
 * Mail, ContactItem, AppointmentItem, TaskItem, JournalItem, NoteItem and DistListItem each add
 * the values of one kind of item. The types only hold data: no member computes, checks or updates
 * another, so whoever fills an item must set related values (counts, durations, recurrence forms,
 * body forms, UTC and local times) together. Collection members start empty, and every other value
 * keeps its type's default until set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    // The item model handed from the reader to the writers (PST, MSG, vCard) and the program.
    // The writers and the program dispatch on the exact runtime type name (TORTEZA.SysMessagingItems.<Class>).
    // Members are properties (the MSG writer and HashCodeCalculator read them by reflection), except the m_ members.

    /// <summary>Base of all message items.</summary>
    [Serializable]
    public partial class GenericMessageItem
    {
        /// <summary>
        /// Left unset, this is 0, which is IPM_CLASSCONST_EMAIL, whatever the subclass: a new
        /// ContactItem reads as an email until this is set, because nothing here derives it from
        /// the runtime type.
        /// </summary>
        public IPMClassType m_objIPMClassType;
        /// <summary>
        /// Untyped table of custom property values: the indexer gives null for a missing key,
        /// values come back as object and need a cast, and because the item is [Serializable], each
        /// stored value must itself be serializable or serializing the item fails.
        /// </summary>
        public Hashtable m_objCustomPropertiesHash = new Hashtable();
        /// <summary>
        /// Integer data type per custom property name. Nothing ties it to the hash above, so an
        /// entry in one need not exist in the other. Its indexer throws KeyNotFoundException for an
        /// absent name and Add throws on a duplicate, so use TryGetValue or the indexer setter when
        /// names may repeat.
        /// </summary>
        public Dictionary<string, int> m_objCustomPropertiesDataType = new Dictionary<string, int>();
        /// <summary>
        /// This string class name is kept apart from m_objIPMClassType and MessageClass. None of
        /// the three is derived from another, so each must be set on its own.
        /// </summary>
        public string IPMClass { get; set; }
        public bool AlternateRecipientAllowed { get; set; }
        /// <summary>
        /// Starts as an empty ArrayList, so Add works on a new item without a null check. The list
        /// accepts any object, so readers must cast each entry, and the setter can still replace
        /// the list with null.
        /// </summary>
        public ArrayList Attachments { get; set; } = new ArrayList();
        public bool AutoForwarded { get; set; }
        public string BCC { get; set; }
        public string BillingInformation { get; set; }
        /// <summary>
        /// Body, HTMLBody and RTFBody are three independent strings. BodyFormat is a bare int that
        /// is not checked against which of them is filled.
        /// </summary>
        public string Body { get; set; }
        public int BodyFormat { get; set; }
        public string CC { get; set; }
        public string Categories { get; set; }
        public string Companies { get; set; }
        public string Contacts { get; set; }
        public string ConversationTopic { get; set; }
        /// <summary>
        /// A DateTime property that is never set holds DateTime.MinValue, so code reading the item
        /// has to treat that value as unset. The same holds for every DateTime member in these
        /// classes, since none has an initializer.
        /// </summary>
        public DateTime DeferredDeliveryTime { get; set; }
        public bool DeleteAfterSubmit { get; set; }
        public bool DownloadPictures { get; set; }
        public DateTime FlagDueBy { get; set; }
        public int FlagIcon { get; set; }
        public string FlagRequest { get; set; }
        public int FlagStatus { get; set; }
        public string HTMLBody { get; set; }
        public bool HidePaperClip { get; set; }
        /// <summary>Outlook importance: 0 low, 1 normal (default), 2 high.</summary>
        public int Importance { get; set; } = (int)ImportanceType.Normal;
        public int InternetCodepage { get; set; }
        public string MessageClass { get; set; }
        public string Mileage { get; set; }
        public bool NoAging { get; set; }
        public bool OriginatorDeliveryReportRequested { get; set; }
        public string RTFBody { get; set; }
        public bool ReadReceiptRequested { get; set; }
        public string ReceivedByName { get; set; }
        public string ReceivedOnBehalfOfName { get; set; }
        public bool RecipientReassignmentProhibited { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public bool ReminderPlaySound { get; set; }
        /// <summary>
        /// ReminderSet, ReminderTime and the sound settings are independent. A true ReminderSet
        /// with no ReminderTime assigned leaves DateTime.MinValue as the reminder time.
        /// </summary>
        public bool ReminderSet { get; set; }
        public string ReminderSoundFile { get; set; }
        public DateTime ReminderTime { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public string SenderEntryID { get; set; }
        public string SenderName { get; set; }
        public int Sensitivity { get; set; }
        public DateTime SentOn { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public string SentOnBehalfOfEmailType { get; set; }
        public string SentOnBehalfOfEntryID { get; set; }
        public string SentOnBehalfOfName { get; set; }
        /// <summary>
        /// Stored as an int, so a size above int.MaxValue (2,147,483,647) cannot be held.
        /// </summary>
        public int Size { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// To, CC and BCC each hold their recipients as a single string, and nothing here splits or
        /// parses them.
        /// </summary>
        public string To { get; set; }
        public bool UnRead { get; set; }
        public string VotingOptions { get; set; }
        public string VotingResponse { get; set; }
    }

    [Serializable]
    public partial class Mail : GenericMessageItem
    {
        public string AbsoluteFilePath { get; set; }
        public string BodyPrefix { get; set; }
        /// <summary>
        /// A byte form of the HTML body, held apart from the inherited HTMLBody string. Setting one
        /// does not change the other.
        /// </summary>
        public byte[] ByteArrHtmlBody { get; set; }
        /// <summary>
        /// ConversationIndex, CreationTime and EntryID are declared in several subclasses rather
        /// than in the base, so code holding a GenericMessageItem must cast to the concrete type to
        /// read them.
        /// </summary>
        public string ConversationIndex { get; set; }
        public DateTime CreationTime { get; set; }
        public string EntryID { get; set; }
        public string InetAcctID { get; set; }
        public string InetAcctName { get; set; }
        public string InternetMessageID { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string ListUnsubscribe { get; set; }
        /// <summary>
        /// MD5 and SHA1 are plain strings. Nothing in this class computes or checks them, so their
        /// format is whatever the code that fills them writes.
        /// </summary>
        public string MD5 { get; set; }
        public string NextSendAcct { get; set; }
        public string Parent { get; set; }
        public string PrimarySentAcct { get; set; }
        /// <summary>
        /// Mail names its receive time ReceivedDateTime, while ContactItem, AppointmentItem,
        /// TaskItem, JournalItem, NoteItem and DistListItem use ReceivedTime. Code that reads the
        /// value by property name needs each class's own name.
        /// </summary>
        public DateTime ReceivedDateTime { get; set; }
        public string RemoteEID { get; set; }
        public string ReplyTo { get; set; }
        public string SHA1 { get; set; }
        public string TransportMessageHeader { get; set; }
        public string XMailer { get; set; }
        /// <summary>
        /// Mail carries its id as a public field. The other item kinds carry theirs as properties
        /// (Contact_ID, Appointment_ID, Task_ID, Journal_ID, Note_ID, DistList_ID), so
        /// Type.GetProperties lists no id for a Mail.
        /// </summary>
        public MailID m_objMail_ID;
        public string m_strEMLFilePath;
        public string m_strFolderPath;
    }

    [Serializable]
    public partial class ContactItem : GenericMessageItem
    {
        public string AddressCountryCode { get; set; }
        public DateTime Anniversary { get; set; }
        public string AssistantName { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        /// <summary>
        /// Birthday and Anniversary stay DateTime.MinValue when unknown. The stub MapiContact.Save
        /// skips that value for its own Birthday and WeddingAnniversary, so copying these values
        /// across unchanged leaves them out of the written contact.
        /// </summary>
        public DateTime Birthday { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostOfficeBox { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string Children { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string CompanyName { get; set; }
        public string ComputerNetworkName { get; set; }
        public int ConfDefServerIndex { get; set; }
        public string ConfServerNames { get; set; }
        public string ContactAccount { get; set; }
        public int ContactCharSet { get; set; }
        public string ContactItemData { get; set; }
        public ContactID Contact_ID { get; set; }
        public string ConversationIndex { get; set; }
        public DateTime CreationTime { get; set; }
        public byte[] CustomFormDiscription { get; set; }
        public string CustomerID { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// The three email slots are independent sets of address, type, display name and entry id,
        /// so Email2 may be filled while Email1 is empty. Only Email1 also has a description.
        /// </summary>
        public string Email1Address { get; set; }
        public string Email1AddressDescription { get; set; }
        public string Email1AddressType { get; set; }
        public string Email1DisplayName { get; set; }
        public string Email1EntryID { get; set; }
        public string Email2Address { get; set; }
        public string Email2AddressType { get; set; }
        public string Email2DisplayName { get; set; }
        public string Email2EntryID { get; set; }
        public string Email3Address { get; set; }
        public string Email3AddressType { get; set; }
        public string Email3DisplayName { get; set; }
        public string Email3EntryID { get; set; }
        public string EntryID { get; set; }
        public DateTime ExpiryTime { get; set; }
        public string FTPSite { get; set; }
        public string Fax1AddrType { get; set; }
        public string Fax1EmailAddress { get; set; }
        public string Fax1OriginalDisplayName { get; set; }
        public string Fax2AddrType { get; set; }
        public string Fax2EmailAddress { get; set; }
        public string Fax2OriginalDisplayName { get; set; }
        public string Fax3AddrType { get; set; }
        public string Fax3EmailAddress { get; set; }
        public string Fax3OriginalDisplayName { get; set; }
        public string FileAs { get; set; }
        public int FileUnderId { get; set; }
        public string FirstName { get; set; }
        public long Flags { get; set; }
        /// <summary>
        /// A contact's folder path lives under this name. AppointmentItem and DistListItem use
        /// FolderPath, and Mail uses the m_strFolderPath field, so code looking the path up by name
        /// must use each class's own member.
        /// </summary>
        public string FoldePath { get; set; }
        public string FullName { get; set; }
        public int Gender { get; set; }
        public string GovernmentIDNumber { get; set; }
        public string Hobby { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressCountryCode { get; set; }
        public string HomeAddressPostOfficeBox { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string IMAddress { get; set; }
        public string ISDNNumber { get; set; }
        public string Initials { get; set; }
        public string InternetFreeBusyAddress { get; set; }
        public bool IsDeleted { get; set; }
        public string JobTitle { get; set; }
        public bool Journal { get; set; }
        public string Language { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string LastName { get; set; }
        public string Location { get; set; }
        public string MailingAddress { get; set; }
        public string MailingAddressCity { get; set; }
        public string MailingAddressCountry { get; set; }
        public string MailingAddressPostOfficeBox { get; set; }
        public string MailingAddressPostalCode { get; set; }
        public string MailingAddressState { get; set; }
        public string MailingAddressStreet { get; set; }
        public string ManagerName { get; set; }
        public string MiddleName { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string NetMeetingAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public string NickName { get; set; }
        public string OfficeLocation { get; set; }
        public string OrganizationalIDNumber { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressCountryCode { get; set; }
        public string OtherAddressPostOfficeBox { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public byte[] PageDirective { get; set; }
        public string PagerNumber { get; set; }
        public string PersonalHomePage { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string Profession { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public DateTime ReceivedTime { get; set; }
        public string ReferredBy { get; set; }
        public string ReferredBy2 { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public bool ReplyRequested { get; set; }
        public bool ResponseRequested { get; set; }
        public string School { get; set; }
        public int SelectedMailingAddress { get; set; }
        public bool Sent { get; set; }
        public string Spouse { get; set; }
        public string Suffix { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public int TaskMode { get; set; }
        public DateTime TaskStartTime { get; set; }
        public int TaskState { get; set; }
        public bool TeamTask { get; set; }
        public string TelexNumber { get; set; }
        public string Title { get; set; }
        public string User1 { get; set; }
        public string User2 { get; set; }
        public string User3 { get; set; }
        public string User4 { get; set; }
        public string UserCertificate { get; set; }
        public string VCardPath { get; set; }
        public string WebPage { get; set; }
        public string WorkAddressCountryCode { get; set; }
        public string YomiCompanyName { get; set; }
        public string YomiFirstName { get; set; }
        public string YomiLastName { get; set; }
    }

    [Serializable]
    public partial class AppointmentItem : GenericMessageItem
    {
        public bool AllDayEvent { get; set; }
        public bool AllowNewTimeProposal { get; set; }
        /// <summary>
        /// Defaults to AppoinmentType.Appointment, the enum's first member, when not set.
        /// </summary>
        public AppoinmentType AppoinmentType { get; set; }
        public AppointmentID Appointment_ID { get; set; }
        public int ApptAuxFlags { get; set; }
        public int ApptColor { get; set; }
        public bool ApptCounterProposal { get; set; }
        public int ApptCounterProposalDuration { get; set; }
        public int ApptProposalNum { get; set; }
        public int AutoStartWhen { get; set; }
        public int BusyStatus { get; set; }
        public DateTime ClipEnd { get; set; }
        public DateTime ClipStart { get; set; }
        public DateTime CommonEnd { get; set; }
        public DateTime CommonStart { get; set; }
        public bool ConferenceServerAllowExternal { get; set; }
        public string ConferenceServerPassword { get; set; }
        public string ConversationIndex { get; set; }
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// Not derived from Start and End: an item given a Start of 09:00 and an End of 10:00 still
        /// has a Duration of 0 until this is set.
        /// </summary>
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public DateTime EndInEndTimeZone { get; set; }
        public string EndTimeZone { get; set; }
        /// <summary>
        /// The local, time-zone and UTC forms of the end time are separate values. Setting End
        /// converts nothing into EndUTC or EndInEndTimeZone, and each keeps whatever DateTime.Kind
        /// the setter passed.
        /// </summary>
        public DateTime EndUTC { get; set; }
        public string EntryID { get; set; }
        public DateTime ExpiryTime { get; set; }
        public long Flags { get; set; }
        public string FolderPath { get; set; }
        public bool ForceUpdateToAllAttendees { get; set; }
        public string GlobalAppointmentID { get; set; }
        public string ICSPath { get; set; }
        public int IntendedBusyStatus { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsOnlineMeeting { get; set; }
        /// <summary>
        /// IsRecurring, RecurrenceObject, RecurrenceString, RecurrenceState and RecurrenceType are
        /// independent. Setting only RecurrenceObject leaves IsRecurring false, so a recurring
        /// appointment needs the flag set alongside its pattern.
        /// </summary>
        public bool IsRecurring { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string Location { get; set; }
        public string MD5 { get; set; }
        public bool MeetingRequestWasSent { get; set; }
        public int MeetingStatus { get; set; }
        public string MeetingWorkspaceURL { get; set; }
        public bool NetMeetingAutoStart { get; set; }
        public string NetMeetingDocPathName { get; set; }
        public string NetMeetingOrganizerAlias { get; set; }
        public string NetMeetingServer { get; set; }
        public int NetMeetingType { get; set; }
        public string NetShowURL { get; set; }
        public string OptionalAttendees { get; set; }
        public string Organizer { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public DateTime ReceivedTime { get; set; }
        /// <summary>
        /// Starts empty, like Attachments. It is a separate list from the To, CC and BCC strings
        /// and from RequiredAttendees and OptionalAttendees, and nothing here fills either form
        /// from the other.
        /// </summary>
        public ArrayList Recipients { get; set; } = new ArrayList();
        public Recurrence RecurrenceObject { get; set; }
        public string RecurrenceState { get; set; }
        public string RecurrenceString { get; set; }
        public int RecurrenceType { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public DateTime ReplyTime { get; set; }
        public string RequiredAttendees { get; set; }
        public string Resources { get; set; }
        public bool ResponseRequested { get; set; }
        public string SHA1 { get; set; }
        public bool SendAsICal { get; set; }
        public DateTime Start { get; set; }
        public DateTime StartInStartTimeZone { get; set; }
        public string StartTimeZone { get; set; }
        /// <summary>
        /// As with the end time, StartUTC and StartInStartTimeZone are not computed from Start.
        /// </summary>
        public DateTime StartUTC { get; set; }
        public int TaskMode { get; set; }
        /// <summary>
        /// TimeZone, StartTimeZone and EndTimeZone are three unrelated strings, and nothing here
        /// reconciles them.
        /// </summary>
        public string TimeZone { get; set; }
    }

    [Serializable]
    public partial class TaskItem : GenericMessageItem
    {
        public int ActualWork { get; set; }
        public string CardData { get; set; }
        /// <summary>
        /// Complete, DateCompleted, PercentComplete and Status are separate values. Setting
        /// Complete to true does not set Status to Completed or PercentComplete to 100.
        /// </summary>
        public bool Complete { get; set; }
        public DateTime DateCompleted { get; set; }
        public int DelegationState { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime ExpiryTime { get; set; }
        public long Flags { get; set; }
        public bool IsRecurring { get; set; }
        /// <summary>
        /// The task's pattern object. The string property Recurrence below is a different value
        /// that shares this type's name, and neither of them updates the other or IsRecurring.
        /// </summary>
        public Recurrence ObjectRecurrence { get; set; }
        public int Ordinal { get; set; }
        public string Owner { get; set; }
        public int Ownership { get; set; }
        /// <summary>
        /// A plain int with no range check, so values below 0 or above 100 are stored as given.
        /// </summary>
        public int PercentComplete { get; set; }
        public int Priority { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public DateTime ReceivedTime { get; set; }
        public string Recurrence { get; set; }
        public string RecurrenceState { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public string Role { get; set; }
        public string SchedulePlusPriority { get; set; }
        public bool Sent { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Defaults to Status.NotStarted (0) when not set.
        /// </summary>
        public Status Status { get; set; }
        public string StatusOnCompletionRecipients { get; set; }
        public string StatusUpdateRecipients { get; set; }
        public bool TaskAccepted { get; set; }
        public bool TaskDeadOccur { get; set; }
        public bool TaskFCreator { get; set; }
        public int TaskHistory { get; set; }
        public int TaskMode { get; set; }
        public bool TaskResetReminder { get; set; }
        public int TaskState { get; set; }
        public TaskID Task_ID { get; set; }
        public bool TeamTask { get; set; }
        public int TotalWork { get; set; }
    }

    [Serializable]
    public partial class JournalItem : GenericMessageItem
    {
        public DateTime CreationTime { get; set; }
        public bool DocPosted { get; set; }
        public bool DocPrinted { get; set; }
        public bool DocRouted { get; set; }
        public bool DocSaved { get; set; }
        /// <summary>
        /// As in AppointmentItem, Duration is not computed from Start and End.
        /// </summary>
        public int Duration { get; set; }
        public DateTime End { get; set; }
        public string EntryID { get; set; }
        public DateTime ExpiryTime { get; set; }
        public long Flags { get; set; }
        public JournalID Journal_ID { get; set; }
        public int LogFlags { get; set; }
        public int Priority { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public DateTime ReceivedTime { get; set; }
        public DateTime Start { get; set; }
        public int TaskMode { get; set; }
        public string Type { get; set; }
    }

    [Serializable]
    public partial class NoteItem : GenericMessageItem
    {
        public int Color { get; set; }
        public string ConversationIndex { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime ExpiryTime { get; set; }
        public long Flags { get; set; }
        /// <summary>
        /// Height, Left, Top and Width are ints that default to 0 when not set.
        /// </summary>
        public int Height { get; set; }
        public int Left { get; set; }
        public NoteID Note_ID { get; set; }
        public int Priority { get; set; }
        public string ReceivedByEntryID { get; set; }
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public DateTime ReceivedTime { get; set; }
        public bool Sent { get; set; }
        public int TaskMode { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
    }

    [Serializable]
    public partial class DistListItem : GenericMessageItem
    {
        /// <summary>
        /// Nothing here computes this value from the list's members.
        /// </summary>
        public int CheckSum { get; set; }
        public DateTime CreationTime { get; set; }
        public string DLName { get; set; }
        public DistributionListID DistList_ID { get; set; }
        public string EntryID { get; set; }
        public DateTime ExpiryTime { get; set; }
        public string FileAs { get; set; }
        public long Flags { get; set; }
        public string FolderPath { get; set; }
        /// <summary>
        /// Kept apart from Members: adding three entries to Members leaves MemberCount at 0 until
        /// it is set to 3, so code that fills one must set the other.
        /// </summary>
        public int MemberCount { get; set; }
        /// <summary>
        /// Starts as an empty untyped ArrayList, so entries of any type can be added and readers
        /// must cast them.
        /// </summary>
        public ArrayList Members { get; set; } = new ArrayList();
        public string ReceivedOnBehalfOfEntryID { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

}
