// Stand-in for Redemption (Outlook's COM library): the item properties the PST writer sets, kept in each item's
// property bag (see RDOMail.cs) and written to the store file on Save(). Only the properties the callers use.
using System;

namespace Redemption
{
    public partial class RDOMail
    {
        public bool AlternateRecipientAllowed { get { return GetProp<bool>("AlternateRecipientAllowed"); } set { SetProp("AlternateRecipientAllowed", value); } }
        public bool AutoForwarded { get { return GetProp<bool>("AutoForwarded"); } set { SetProp("AutoForwarded", value); } }
        public string BCC { get { return GetProp<string>("BCC"); } set { SetProp("BCC", value); } }
        public string BillingInformation { get { return GetProp<string>("BillingInformation"); } set { SetProp("BillingInformation", value); } }
        /// <summary>
        /// In these accessors nothing ties Body to HTMLBody: each is read and written under its own
        /// key, unlike Redemption, where setting HTMLBody also updates the plain-text Body.
        /// </summary>
        public string Body { get { return GetProp<string>("Body"); } set { SetProp("Body", value); } }
        public string CC { get { return GetProp<string>("CC"); } set { SetProp("CC", value); } }
        public string Categories { get { return GetProp<string>("Categories"); } set { SetProp("Categories", value); } }
        public string Companies { get { return GetProp<string>("Companies"); } set { SetProp("Companies", value); } }
        public string ConversationTopic { get { return GetProp<string>("ConversationTopic"); } set { SetProp("ConversationTopic", value); } }
        public DateTime DeferredDeliveryTime { get { return GetProp<DateTime>("DeferredDeliveryTime"); } set { SetProp("DeferredDeliveryTime", value); } }
        public bool DeleteAfterSubmit { get { return GetProp<bool>("DeleteAfterSubmit"); } set { SetProp("DeleteAfterSubmit", value); } }
        public bool DownloadPictures { get { return GetProp<bool>("DownloadPictures"); } set { SetProp("DownloadPictures", value); } }
        public DateTime FlagDueBy { get { return GetProp<DateTime>("FlagDueBy"); } set { SetProp("FlagDueBy", value); } }
        public int FlagIcon { get { return GetProp<int>("FlagIcon"); } set { SetProp("FlagIcon", value); } }
        public string FlagRequest { get { return GetProp<string>("FlagRequest"); } set { SetProp("FlagRequest", value); } }
        public int FlagStatus { get { return GetProp<int>("FlagStatus"); } set { SetProp("FlagStatus", value); } }
        public string HTMLBody { get { return GetProp<string>("HTMLBody"); } set { SetProp("HTMLBody", value); } }
        public bool HidePaperClip { get { return GetProp<bool>("HidePaperClip"); } set { SetProp("HidePaperClip", value); } }
        public int Importance { get { return GetProp<int>("Importance"); } set { SetProp("Importance", value); } }
        public int InternetCodepage { get { return GetProp<int>("InternetCodepage"); } set { SetProp("InternetCodepage", value); } }
        public string MessageClass { get { return GetProp<string>("MessageClass"); } set { SetProp("MessageClass", value); } }
        public string Mileage { get { return GetProp<string>("Mileage"); } set { SetProp("Mileage", value); } }
        public bool NoAging { get { return GetProp<bool>("NoAging"); } set { SetProp("NoAging", value); } }
        public bool OriginatorDeliveryReportRequested { get { return GetProp<bool>("OriginatorDeliveryReportRequested"); } set { SetProp("OriginatorDeliveryReportRequested", value); } }
        public bool ReadReceiptRequested { get { return GetProp<bool>("ReadReceiptRequested"); } set { SetProp("ReadReceiptRequested", value); } }
        public string ReceivedByName { get { return GetProp<string>("ReceivedByName"); } set { SetProp("ReceivedByName", value); } }
        public string ReceivedOnBehalfOfName { get { return GetProp<string>("ReceivedOnBehalfOfName"); } set { SetProp("ReceivedOnBehalfOfName", value); } }
        public DateTime ReceivedTime { get { return GetProp<DateTime>("ReceivedTime"); } set { SetProp("ReceivedTime", value); } }
        public bool RecipientReassignmentProhibited { get { return GetProp<bool>("RecipientReassignmentProhibited"); } set { SetProp("RecipientReassignmentProhibited", value); } }
        public bool ReminderOverrideDefault { get { return GetProp<bool>("ReminderOverrideDefault"); } set { SetProp("ReminderOverrideDefault", value); } }
        public bool ReminderPlaySound { get { return GetProp<bool>("ReminderPlaySound"); } set { SetProp("ReminderPlaySound", value); } }
        public bool ReminderSet { get { return GetProp<bool>("ReminderSet"); } set { SetProp("ReminderSet", value); } }
        public string ReminderSoundFile { get { return GetProp<string>("ReminderSoundFile"); } set { SetProp("ReminderSoundFile", value); } }
        public DateTime ReminderTime { get { return GetProp<DateTime>("ReminderTime"); } set { SetProp("ReminderTime", value); } }
        public string SenderEmailAddress { get { return GetProp<string>("SenderEmailAddress"); } set { SetProp("SenderEmailAddress", value); } }
        public string SenderEmailType { get { return GetProp<string>("SenderEmailType"); } set { SetProp("SenderEmailType", value); } }
        public string SenderEntryID { get { return GetProp<string>("SenderEntryID"); } set { SetProp("SenderEntryID", value); } }
        public string SenderName { get { return GetProp<string>("SenderName"); } set { SetProp("SenderName", value); } }
        public int Sensitivity { get { return GetProp<int>("Sensitivity"); } set { SetProp("Sensitivity", value); } }
        public bool Sent { get { return GetProp<bool>("Sent"); } set { SetProp("Sent", value); } }
        public DateTime SentOn { get { return GetProp<DateTime>("SentOn"); } set { SetProp("SentOn", value); } }
        public string SentOnBehalfOfEmailAddress { get { return GetProp<string>("SentOnBehalfOfEmailAddress"); } set { SetProp("SentOnBehalfOfEmailAddress", value); } }
        public string SentOnBehalfOfEmailType { get { return GetProp<string>("SentOnBehalfOfEmailType"); } set { SetProp("SentOnBehalfOfEmailType", value); } }
        public string SentOnBehalfOfEntryID { get { return GetProp<string>("SentOnBehalfOfEntryID"); } set { SetProp("SentOnBehalfOfEntryID", value); } }
        public string SentOnBehalfOfName { get { return GetProp<string>("SentOnBehalfOfName"); } set { SetProp("SentOnBehalfOfName", value); } }
        public string Subject { get { return GetProp<string>("Subject"); } set { SetProp("Subject", value); } }
        public string To { get { return GetProp<string>("To"); } set { SetProp("To", value); } }
        public bool UnRead { get { return GetProp<bool>("UnRead"); } set { SetProp("UnRead", value); } }
        public string VotingOptions { get { return GetProp<string>("VotingOptions"); } set { SetProp("VotingOptions", value); } }
        public string VotingResponse { get { return GetProp<string>("VotingResponse"); } set { SetProp("VotingResponse", value); } }
    }

    public partial class RDOContactItem : RDOMail
    {
        public DateTime Anniversary { get { return GetProp<DateTime>("Anniversary"); } set { SetProp("Anniversary", value); } }
        public string AssistantName { get { return GetProp<string>("AssistantName"); } set { SetProp("AssistantName", value); } }
        public string AssistantTelephoneNumber { get { return GetProp<string>("AssistantTelephoneNumber"); } set { SetProp("AssistantTelephoneNumber", value); } }
        public DateTime Birthday { get { return GetProp<DateTime>("Birthday"); } set { SetProp("Birthday", value); } }
        public string Business2TelephoneNumber { get { return GetProp<string>("Business2TelephoneNumber"); } set { SetProp("Business2TelephoneNumber", value); } }
        public string BusinessAddress { get { return GetProp<string>("BusinessAddress"); } set { SetProp("BusinessAddress", value); } }
        public string BusinessAddressCity { get { return GetProp<string>("BusinessAddressCity"); } set { SetProp("BusinessAddressCity", value); } }
        public string BusinessAddressCountry { get { return GetProp<string>("BusinessAddressCountry"); } set { SetProp("BusinessAddressCountry", value); } }
        public string BusinessAddressPostOfficeBox { get { return GetProp<string>("BusinessAddressPostOfficeBox"); } set { SetProp("BusinessAddressPostOfficeBox", value); } }
        public string BusinessAddressPostalCode { get { return GetProp<string>("BusinessAddressPostalCode"); } set { SetProp("BusinessAddressPostalCode", value); } }
        public string BusinessAddressState { get { return GetProp<string>("BusinessAddressState"); } set { SetProp("BusinessAddressState", value); } }
        public string BusinessAddressStreet { get { return GetProp<string>("BusinessAddressStreet"); } set { SetProp("BusinessAddressStreet", value); } }
        public string BusinessFaxNumber { get { return GetProp<string>("BusinessFaxNumber"); } set { SetProp("BusinessFaxNumber", value); } }
        public string BusinessHomePage { get { return GetProp<string>("BusinessHomePage"); } set { SetProp("BusinessHomePage", value); } }
        public string BusinessTelephoneNumber { get { return GetProp<string>("BusinessTelephoneNumber"); } set { SetProp("BusinessTelephoneNumber", value); } }
        public string CallbackTelephoneNumber { get { return GetProp<string>("CallbackTelephoneNumber"); } set { SetProp("CallbackTelephoneNumber", value); } }
        public string CarTelephoneNumber { get { return GetProp<string>("CarTelephoneNumber"); } set { SetProp("CarTelephoneNumber", value); } }
        public string Children { get { return GetProp<string>("Children"); } set { SetProp("Children", value); } }
        public string CompanyMainTelephoneNumber { get { return GetProp<string>("CompanyMainTelephoneNumber"); } set { SetProp("CompanyMainTelephoneNumber", value); } }
        public string CompanyName { get { return GetProp<string>("CompanyName"); } set { SetProp("CompanyName", value); } }
        public string ComputerNetworkName { get { return GetProp<string>("ComputerNetworkName"); } set { SetProp("ComputerNetworkName", value); } }
        public string ContactAccount { get { return GetProp<string>("ContactAccount"); } set { SetProp("ContactAccount", value); } }
        public string CustomerID { get { return GetProp<string>("CustomerID"); } set { SetProp("CustomerID", value); } }
        public string Department { get { return GetProp<string>("Department"); } set { SetProp("Department", value); } }
        public string Email1Address { get { return GetProp<string>("Email1Address"); } set { SetProp("Email1Address", value); } }
        public string Email1AddressType { get { return GetProp<string>("Email1AddressType"); } set { SetProp("Email1AddressType", value); } }
        public string Email1DisplayName { get { return GetProp<string>("Email1DisplayName"); } set { SetProp("Email1DisplayName", value); } }
        public string Email1EntryID { get { return GetProp<string>("Email1EntryID"); } set { SetProp("Email1EntryID", value); } }
        public string Email2Address { get { return GetProp<string>("Email2Address"); } set { SetProp("Email2Address", value); } }
        public string Email2AddressType { get { return GetProp<string>("Email2AddressType"); } set { SetProp("Email2AddressType", value); } }
        public string Email2DisplayName { get { return GetProp<string>("Email2DisplayName"); } set { SetProp("Email2DisplayName", value); } }
        public string Email2EntryID { get { return GetProp<string>("Email2EntryID"); } set { SetProp("Email2EntryID", value); } }
        public string Email3Address { get { return GetProp<string>("Email3Address"); } set { SetProp("Email3Address", value); } }
        public string Email3AddressType { get { return GetProp<string>("Email3AddressType"); } set { SetProp("Email3AddressType", value); } }
        public string Email3DisplayName { get { return GetProp<string>("Email3DisplayName"); } set { SetProp("Email3DisplayName", value); } }
        public string Email3EntryID { get { return GetProp<string>("Email3EntryID"); } set { SetProp("Email3EntryID", value); } }
        public DateTime ExpiryTime { get { return GetProp<DateTime>("ExpiryTime"); } set { SetProp("ExpiryTime", value); } }
        public string FTPSite { get { return GetProp<string>("FTPSite"); } set { SetProp("FTPSite", value); } }
        public string FileAs { get { return GetProp<string>("FileAs"); } set { SetProp("FileAs", value); } }
        public rdoFileUnderId FileUnderId { get { return GetProp<rdoFileUnderId>("FileUnderId"); } set { SetProp("FileUnderId", value); } }
        public string FirstName { get { return GetProp<string>("FirstName"); } set { SetProp("FirstName", value); } }
        public string FullName { get { return GetProp<string>("FullName"); } set { SetProp("FullName", value); } }
        public rdoGender Gender { get { return GetProp<rdoGender>("Gender"); } set { SetProp("Gender", value); } }
        public string GovernmentIDNumber { get { return GetProp<string>("GovernmentIDNumber"); } set { SetProp("GovernmentIDNumber", value); } }
        public string Hobby { get { return GetProp<string>("Hobby"); } set { SetProp("Hobby", value); } }
        public string Home2TelephoneNumber { get { return GetProp<string>("Home2TelephoneNumber"); } set { SetProp("Home2TelephoneNumber", value); } }
        public string HomeAddress { get { return GetProp<string>("HomeAddress"); } set { SetProp("HomeAddress", value); } }
        public string HomeAddressCity { get { return GetProp<string>("HomeAddressCity"); } set { SetProp("HomeAddressCity", value); } }
        public string HomeAddressCountry { get { return GetProp<string>("HomeAddressCountry"); } set { SetProp("HomeAddressCountry", value); } }
        public string HomeAddressPostOfficeBox { get { return GetProp<string>("HomeAddressPostOfficeBox"); } set { SetProp("HomeAddressPostOfficeBox", value); } }
        public string HomeAddressPostalCode { get { return GetProp<string>("HomeAddressPostalCode"); } set { SetProp("HomeAddressPostalCode", value); } }
        public string HomeAddressState { get { return GetProp<string>("HomeAddressState"); } set { SetProp("HomeAddressState", value); } }
        public string HomeAddressStreet { get { return GetProp<string>("HomeAddressStreet"); } set { SetProp("HomeAddressStreet", value); } }
        public string HomeFaxNumber { get { return GetProp<string>("HomeFaxNumber"); } set { SetProp("HomeFaxNumber", value); } }
        public string HomeTelephoneNumber { get { return GetProp<string>("HomeTelephoneNumber"); } set { SetProp("HomeTelephoneNumber", value); } }
        public string IMAddress { get { return GetProp<string>("IMAddress"); } set { SetProp("IMAddress", value); } }
        public string ISDNNumber { get { return GetProp<string>("ISDNNumber"); } set { SetProp("ISDNNumber", value); } }
        public string Initials { get { return GetProp<string>("Initials"); } set { SetProp("Initials", value); } }
        public string InternetFreeBusyAddress { get { return GetProp<string>("InternetFreeBusyAddress"); } set { SetProp("InternetFreeBusyAddress", value); } }
        public string JobTitle { get { return GetProp<string>("JobTitle"); } set { SetProp("JobTitle", value); } }
        public bool Journal { get { return GetProp<bool>("Journal"); } set { SetProp("Journal", value); } }
        public string Language { get { return GetProp<string>("Language"); } set { SetProp("Language", value); } }
        public string LastName { get { return GetProp<string>("LastName"); } set { SetProp("LastName", value); } }
        public string MailingAddress { get { return GetProp<string>("MailingAddress"); } set { SetProp("MailingAddress", value); } }
        public string MailingAddressCity { get { return GetProp<string>("MailingAddressCity"); } set { SetProp("MailingAddressCity", value); } }
        public string MailingAddressCountry { get { return GetProp<string>("MailingAddressCountry"); } set { SetProp("MailingAddressCountry", value); } }
        public string MailingAddressPostOfficeBox { get { return GetProp<string>("MailingAddressPostOfficeBox"); } set { SetProp("MailingAddressPostOfficeBox", value); } }
        public string MailingAddressPostalCode { get { return GetProp<string>("MailingAddressPostalCode"); } set { SetProp("MailingAddressPostalCode", value); } }
        public string MailingAddressState { get { return GetProp<string>("MailingAddressState"); } set { SetProp("MailingAddressState", value); } }
        public string MailingAddressStreet { get { return GetProp<string>("MailingAddressStreet"); } set { SetProp("MailingAddressStreet", value); } }
        public string ManagerName { get { return GetProp<string>("ManagerName"); } set { SetProp("ManagerName", value); } }
        public string MiddleName { get { return GetProp<string>("MiddleName"); } set { SetProp("MiddleName", value); } }
        public string MobileTelephoneNumber { get { return GetProp<string>("MobileTelephoneNumber"); } set { SetProp("MobileTelephoneNumber", value); } }
        public string NetMeetingAlias { get { return GetProp<string>("NetMeetingAlias"); } set { SetProp("NetMeetingAlias", value); } }
        public string NetMeetingServer { get { return GetProp<string>("NetMeetingServer"); } set { SetProp("NetMeetingServer", value); } }
        public string NickName { get { return GetProp<string>("NickName"); } set { SetProp("NickName", value); } }
        public string OfficeLocation { get { return GetProp<string>("OfficeLocation"); } set { SetProp("OfficeLocation", value); } }
        public string OrganizationalIDNumber { get { return GetProp<string>("OrganizationalIDNumber"); } set { SetProp("OrganizationalIDNumber", value); } }
        public string OtherAddress { get { return GetProp<string>("OtherAddress"); } set { SetProp("OtherAddress", value); } }
        public string OtherAddressCity { get { return GetProp<string>("OtherAddressCity"); } set { SetProp("OtherAddressCity", value); } }
        public string OtherAddressCountry { get { return GetProp<string>("OtherAddressCountry"); } set { SetProp("OtherAddressCountry", value); } }
        public string OtherAddressPostOfficeBox { get { return GetProp<string>("OtherAddressPostOfficeBox"); } set { SetProp("OtherAddressPostOfficeBox", value); } }
        public string OtherAddressPostalCode { get { return GetProp<string>("OtherAddressPostalCode"); } set { SetProp("OtherAddressPostalCode", value); } }
        public string OtherAddressState { get { return GetProp<string>("OtherAddressState"); } set { SetProp("OtherAddressState", value); } }
        public string OtherAddressStreet { get { return GetProp<string>("OtherAddressStreet"); } set { SetProp("OtherAddressStreet", value); } }
        public string OtherFaxNumber { get { return GetProp<string>("OtherFaxNumber"); } set { SetProp("OtherFaxNumber", value); } }
        public string OtherTelephoneNumber { get { return GetProp<string>("OtherTelephoneNumber"); } set { SetProp("OtherTelephoneNumber", value); } }
        public string PagerNumber { get { return GetProp<string>("PagerNumber"); } set { SetProp("PagerNumber", value); } }
        public string PersonalHomePage { get { return GetProp<string>("PersonalHomePage"); } set { SetProp("PersonalHomePage", value); } }
        public string PrimaryTelephoneNumber { get { return GetProp<string>("PrimaryTelephoneNumber"); } set { SetProp("PrimaryTelephoneNumber", value); } }
        public string Profession { get { return GetProp<string>("Profession"); } set { SetProp("Profession", value); } }
        public string RadioTelephoneNumber { get { return GetProp<string>("RadioTelephoneNumber"); } set { SetProp("RadioTelephoneNumber", value); } }
        public string ReceivedByEntryID { get { return GetProp<string>("ReceivedByEntryID"); } set { SetProp("ReceivedByEntryID", value); } }
        public string ReceivedOnBehalfOfEntryID { get { return GetProp<string>("ReceivedOnBehalfOfEntryID"); } set { SetProp("ReceivedOnBehalfOfEntryID", value); } }
        public string ReferredBy { get { return GetProp<string>("ReferredBy"); } set { SetProp("ReferredBy", value); } }
        public rdoMailingAddress SelectedMailingAddress { get { return GetProp<rdoMailingAddress>("SelectedMailingAddress"); } set { SetProp("SelectedMailingAddress", value); } }
        public string Spouse { get { return GetProp<string>("Spouse"); } set { SetProp("Spouse", value); } }
        public string Suffix { get { return GetProp<string>("Suffix"); } set { SetProp("Suffix", value); } }
        public string TTYTDDTelephoneNumber { get { return GetProp<string>("TTYTDDTelephoneNumber"); } set { SetProp("TTYTDDTelephoneNumber", value); } }
        public string TelexNumber { get { return GetProp<string>("TelexNumber"); } set { SetProp("TelexNumber", value); } }
        public string Title { get { return GetProp<string>("Title"); } set { SetProp("Title", value); } }
        public string User1 { get { return GetProp<string>("User1"); } set { SetProp("User1", value); } }
        public string User2 { get { return GetProp<string>("User2"); } set { SetProp("User2", value); } }
        public string User3 { get { return GetProp<string>("User3"); } set { SetProp("User3", value); } }
        public string User4 { get { return GetProp<string>("User4"); } set { SetProp("User4", value); } }
        public string UserCertificate { get { return GetProp<string>("UserCertificate"); } set { SetProp("UserCertificate", value); } }
        public string WebPage { get { return GetProp<string>("WebPage"); } set { SetProp("WebPage", value); } }
        public string YomiCompanyName { get { return GetProp<string>("YomiCompanyName"); } set { SetProp("YomiCompanyName", value); } }
        public string YomiFirstName { get { return GetProp<string>("YomiFirstName"); } set { SetProp("YomiFirstName", value); } }
        public string YomiLastName { get { return GetProp<string>("YomiLastName"); } set { SetProp("YomiLastName", value); } }
    }

    public partial class RDOAppointmentItem : RDOMail
    {
        public bool AllDayEvent { get { return GetProp<bool>("AllDayEvent"); } set { SetProp("AllDayEvent", value); } }
        public rdoBusyStatus BusyStatus { get { return GetProp<rdoBusyStatus>("BusyStatus"); } set { SetProp("BusyStatus", value); } }
        public bool ConferenceServerAllowExternal { get { return GetProp<bool>("ConferenceServerAllowExternal"); } set { SetProp("ConferenceServerAllowExternal", value); } }
        public string ConferenceServerPassword { get { return GetProp<string>("ConferenceServerPassword"); } set { SetProp("ConferenceServerPassword", value); } }
        /// <summary>
        /// In these accessors Duration, Start, End and their UTC and time-zone forms (StartUTC,
        /// EndUTC, StartInStartTimeZone, EndInEndTimeZone) each get and set only their own key, so
        /// a caller must set every one it needs; in Redemption, as in Outlook, setting Start moves
        /// End to keep Duration, and the UTC forms follow from the local times.
        /// </summary>
        public int Duration { get { return GetProp<int>("Duration"); } set { SetProp("Duration", value); } }
        public DateTime End { get { return GetProp<DateTime>("End"); } set { SetProp("End", value); } }
        public DateTime EndInEndTimeZone { get { return GetProp<DateTime>("EndInEndTimeZone"); } set { SetProp("EndInEndTimeZone", value); } }
        public DateTime EndUTC { get { return GetProp<DateTime>("EndUTC"); } set { SetProp("EndUTC", value); } }
        public DateTime ExpiryTime { get { return GetProp<DateTime>("ExpiryTime"); } set { SetProp("ExpiryTime", value); } }
        public bool ForceUpdateToAllAttendees { get { return GetProp<bool>("ForceUpdateToAllAttendees"); } set { SetProp("ForceUpdateToAllAttendees", value); } }
        public string GlobalAppointmentID { get { return GetProp<string>("GlobalAppointmentID"); } set { SetProp("GlobalAppointmentID", value); } }
        public bool IsOnlineMeeting { get { return GetProp<bool>("IsOnlineMeeting"); } set { SetProp("IsOnlineMeeting", value); } }
        public string Location { get { return GetProp<string>("Location"); } set { SetProp("Location", value); } }
        public rdoMeetingStatus MeetingStatus { get { return GetProp<rdoMeetingStatus>("MeetingStatus"); } set { SetProp("MeetingStatus", value); } }
        public string MeetingWorkspaceURL { get { return GetProp<string>("MeetingWorkspaceURL"); } set { SetProp("MeetingWorkspaceURL", value); } }
        public bool NetMeetingAutoStart { get { return GetProp<bool>("NetMeetingAutoStart"); } set { SetProp("NetMeetingAutoStart", value); } }
        public string NetMeetingDocPathName { get { return GetProp<string>("NetMeetingDocPathName"); } set { SetProp("NetMeetingDocPathName", value); } }
        public string NetMeetingOrganizerAlias { get { return GetProp<string>("NetMeetingOrganizerAlias"); } set { SetProp("NetMeetingOrganizerAlias", value); } }
        public string NetMeetingServer { get { return GetProp<string>("NetMeetingServer"); } set { SetProp("NetMeetingServer", value); } }
        public rdoNetMeetingType NetMeetingType { get { return GetProp<rdoNetMeetingType>("NetMeetingType"); } set { SetProp("NetMeetingType", value); } }
        public string NetShowURL { get { return GetProp<string>("NetShowURL"); } set { SetProp("NetShowURL", value); } }
        public string OptionalAttendees { get { return GetProp<string>("OptionalAttendees"); } set { SetProp("OptionalAttendees", value); } }
        public string ReceivedByEntryID { get { return GetProp<string>("ReceivedByEntryID"); } set { SetProp("ReceivedByEntryID", value); } }
        public string ReceivedOnBehalfOfEntryID { get { return GetProp<string>("ReceivedOnBehalfOfEntryID"); } set { SetProp("ReceivedOnBehalfOfEntryID", value); } }
        public int ReminderMinutesBeforeStart { get { return GetProp<int>("ReminderMinutesBeforeStart"); } set { SetProp("ReminderMinutesBeforeStart", value); } }
        public DateTime ReplyTime { get { return GetProp<DateTime>("ReplyTime"); } set { SetProp("ReplyTime", value); } }
        public string Resources { get { return GetProp<string>("Resources"); } set { SetProp("Resources", value); } }
        public bool ResponseRequested { get { return GetProp<bool>("ResponseRequested"); } set { SetProp("ResponseRequested", value); } }
        public bool SendAsICal { get { return GetProp<bool>("SendAsICal"); } set { SetProp("SendAsICal", value); } }
        public DateTime Start { get { return GetProp<DateTime>("Start"); } set { SetProp("Start", value); } }
        public DateTime StartInStartTimeZone { get { return GetProp<DateTime>("StartInStartTimeZone"); } set { SetProp("StartInStartTimeZone", value); } }
        public DateTime StartUTC { get { return GetProp<DateTime>("StartUTC"); } set { SetProp("StartUTC", value); } }
    }

    public partial class RDOTaskItem : RDOMail
    {
        public int ActualWork { get { return GetProp<int>("ActualWork"); } set { SetProp("ActualWork", value); } }
        public string CardData { get { return GetProp<string>("CardData"); } set { SetProp("CardData", value); } }
        public bool Complete { get { return GetProp<bool>("Complete"); } set { SetProp("Complete", value); } }
        public DateTime DateCompleted { get { return GetProp<DateTime>("DateCompleted"); } set { SetProp("DateCompleted", value); } }
        public rdoTaskDelegationState DelegationState { get { return GetProp<rdoTaskDelegationState>("DelegationState"); } set { SetProp("DelegationState", value); } }
        public DateTime DueDate { get { return GetProp<DateTime>("DueDate"); } set { SetProp("DueDate", value); } }
        public DateTime ExpiryTime { get { return GetProp<DateTime>("ExpiryTime"); } set { SetProp("ExpiryTime", value); } }
        public int Ordinal { get { return GetProp<int>("Ordinal"); } set { SetProp("Ordinal", value); } }
        public string Owner { get { return GetProp<string>("Owner"); } set { SetProp("Owner", value); } }
        public int PercentComplete { get { return GetProp<int>("PercentComplete"); } set { SetProp("PercentComplete", value); } }
        public string ReceivedByEntryID { get { return GetProp<string>("ReceivedByEntryID"); } set { SetProp("ReceivedByEntryID", value); } }
        public string ReceivedOnBehalfOfEntryID { get { return GetProp<string>("ReceivedOnBehalfOfEntryID"); } set { SetProp("ReceivedOnBehalfOfEntryID", value); } }
        public string Role { get { return GetProp<string>("Role"); } set { SetProp("Role", value); } }
        public string SchedulePlusPriority { get { return GetProp<string>("SchedulePlusPriority"); } set { SetProp("SchedulePlusPriority", value); } }
        public DateTime StartDate { get { return GetProp<DateTime>("StartDate"); } set { SetProp("StartDate", value); } }
        public int Status { get { return GetProp<int>("Status"); } set { SetProp("Status", value); } }
        public string StatusOnCompletionRecipients { get { return GetProp<string>("StatusOnCompletionRecipients"); } set { SetProp("StatusOnCompletionRecipients", value); } }
        public string StatusUpdateRecipients { get { return GetProp<string>("StatusUpdateRecipients"); } set { SetProp("StatusUpdateRecipients", value); } }
        public bool TeamTask { get { return GetProp<bool>("TeamTask"); } set { SetProp("TeamTask", value); } }
        public int TotalWork { get { return GetProp<int>("TotalWork"); } set { SetProp("TotalWork", value); } }
    }

    public partial class RDOJournalItem : RDOMail
    {
        public bool DocPosted { get { return GetProp<bool>("DocPosted"); } set { SetProp("DocPosted", value); } }
        public bool DocPrinted { get { return GetProp<bool>("DocPrinted"); } set { SetProp("DocPrinted", value); } }
        public bool DocRouted { get { return GetProp<bool>("DocRouted"); } set { SetProp("DocRouted", value); } }
        public bool DocSaved { get { return GetProp<bool>("DocSaved"); } set { SetProp("DocSaved", value); } }
        public int Duration { get { return GetProp<int>("Duration"); } set { SetProp("Duration", value); } }
        public DateTime End { get { return GetProp<DateTime>("End"); } set { SetProp("End", value); } }
        public DateTime ExpiryTime { get { return GetProp<DateTime>("ExpiryTime"); } set { SetProp("ExpiryTime", value); } }
        public string ReceivedByEntryID { get { return GetProp<string>("ReceivedByEntryID"); } set { SetProp("ReceivedByEntryID", value); } }
        public string ReceivedOnBehalfOfEntryID { get { return GetProp<string>("ReceivedOnBehalfOfEntryID"); } set { SetProp("ReceivedOnBehalfOfEntryID", value); } }
        public DateTime Start { get { return GetProp<DateTime>("Start"); } set { SetProp("Start", value); } }
        public string Type { get { return GetProp<string>("Type"); } set { SetProp("Type", value); } }
    }

    public partial class RDONoteItem : RDOMail
    {
        public rdoNoteColor Color { get { return GetProp<rdoNoteColor>("Color"); } set { SetProp("Color", value); } }
        public string ConversationIndex { get { return GetProp<string>("ConversationIndex"); } set { SetProp("ConversationIndex", value); } }
        public DateTime ExpiryTime { get { return GetProp<DateTime>("ExpiryTime"); } set { SetProp("ExpiryTime", value); } }
        public int Height { get { return GetProp<int>("Height"); } set { SetProp("Height", value); } }
        public int Left { get { return GetProp<int>("Left"); } set { SetProp("Left", value); } }
        public string ReceivedByEntryID { get { return GetProp<string>("ReceivedByEntryID"); } set { SetProp("ReceivedByEntryID", value); } }
        public string ReceivedOnBehalfOfEntryID { get { return GetProp<string>("ReceivedOnBehalfOfEntryID"); } set { SetProp("ReceivedOnBehalfOfEntryID", value); } }
        public int Top { get { return GetProp<int>("Top"); } set { SetProp("Top", value); } }
        public int Width { get { return GetProp<int>("Width"); } set { SetProp("Width", value); } }
    }

    public partial class RDODistListItem : RDOMail
    {
        public int CheckSum { get { return GetProp<int>("CheckSum"); } set { SetProp("CheckSum", value); } }
        public string DLName { get { return GetProp<string>("DLName"); } set { SetProp("DLName", value); } }
        public DateTime ExpiryTime { get { return GetProp<DateTime>("ExpiryTime"); } set { SetProp("ExpiryTime", value); } }
        public string ReceivedOnBehalfOfEntryID { get { return GetProp<string>("ReceivedOnBehalfOfEntryID"); } set { SetProp("ReceivedOnBehalfOfEntryID", value); } }
    }

}
