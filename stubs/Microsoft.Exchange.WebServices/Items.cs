// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: the item types
// (Item, EmailMessage, PostItem, Appointment, Contact, ContactGroup, Task). Each item is one file of the store
// (.eml for mails, "Name: value" text for the others); its properties come from the bag the reader fills.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
    public partial class Item : ServiceObject
    {
        #region Fields

        internal string m_strMailbox;
        internal string m_strMailboxPath;
        /// <summary>The item file relative to the mailbox folder ('/' separated); null for an attached item.</summary>
        internal string m_strRelPath;

        #endregion

        public Item(ExchangeService service)
            : base(service)
        {
        }

        #region Properties

        public ItemId Id { get { return Get<ItemId>(ItemSchema.Id); } }
        public FolderId ParentFolderId { get { return Get<FolderId>(ItemSchema.ParentFolderId); } }
        public string ItemClass { get { return Get<string>(ItemSchema.ItemClass); } }
        /// <summary>
        /// Subject has only a getter in this stub, and so do Body, Importance, Categories and
        /// Sensitivity. In the library's Item, these can also be set.
        /// </summary>
        public string Subject { get { return Get<string>(ItemSchema.Subject); } }
        public Sensitivity Sensitivity { get { return Get<Sensitivity>(ItemSchema.Sensitivity); } }
        public MessageBody Body { get { return Get<MessageBody>(ItemSchema.Body); } }
        public TextBody TextBody { get { return Get<TextBody>(ItemSchema.TextBody); } }
        public NormalizedBody NormalizedBody { get { return Get<NormalizedBody>(ItemSchema.NormalizedBody); } }
        public MimeContent MimeContent { get { return Get<MimeContent>(ItemSchema.MimeContent); } }
        public AttachmentCollection Attachments { get { return Get<AttachmentCollection>(ItemSchema.Attachments); } }
        public DateTime DateTimeReceived { get { return Get<DateTime>(ItemSchema.DateTimeReceived); } }
        public DateTime DateTimeSent { get { return Get<DateTime>(ItemSchema.DateTimeSent); } }
        public DateTime DateTimeCreated { get { return Get<DateTime>(ItemSchema.DateTimeCreated); } }
        public DateTime LastModifiedTime { get { return Get<DateTime>(ItemSchema.LastModifiedTime); } }
        public string LastModifiedName { get { return Get<string>(ItemSchema.LastModifiedName); } }
        public int Size { get { return Get<int>(ItemSchema.Size); } }
        public StringList Categories { get { return Get<StringList>(ItemSchema.Categories); } }
        public Importance Importance { get { return Get<Importance>(ItemSchema.Importance); } }
        public string InReplyTo { get { return Get<string>(ItemSchema.InReplyTo); } }
        public bool IsSubmitted { get { return Get<bool>(ItemSchema.IsSubmitted); } }
        public bool IsDraft { get { return Get<bool>(ItemSchema.IsDraft); } }
        public bool IsFromMe { get { return Get<bool>(ItemSchema.IsFromMe); } }
        public bool IsResend { get { return Get<bool>(ItemSchema.IsResend); } }
        public bool IsUnmodified { get { return Get<bool>(ItemSchema.IsUnmodified); } }
        public InternetMessageHeaderCollection InternetMessageHeaders { get { return Get<InternetMessageHeaderCollection>(ItemSchema.InternetMessageHeaders); } }
        public DateTime ReminderDueBy { get { return Get<DateTime>(ItemSchema.ReminderDueBy); } }
        public bool IsReminderSet { get { return Get<bool>(ItemSchema.IsReminderSet); } }
        public int ReminderMinutesBeforeStart { get { return Get<int>(ItemSchema.ReminderMinutesBeforeStart); } }
        public string DisplayCc { get { return Get<string>(ItemSchema.DisplayCc); } }
        public string DisplayTo { get { return Get<string>(ItemSchema.DisplayTo); } }
        public bool HasAttachments { get { return Get<bool>(ItemSchema.HasAttachments); } }
        public string Culture { get { return Get<string>(ItemSchema.Culture); } }
        public ConversationId ConversationId { get { return Get<ConversationId>(ItemSchema.ConversationId); } }
        public Flag Flag { get { return Get<Flag>(ItemSchema.Flag); } }
        public DateTime? RetentionDate { get { return Get<DateTime?>(ItemSchema.RetentionDate); } }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // The collection is built afresh from the loaded bag entries on each read, so
                // changes to the returned object are not kept on the item. In the library, the
                // property returns the item's own collection, which stays the same between reads.
                ExtendedPropertyCollection l_objCollection = new ExtendedPropertyCollection();
                foreach (KeyValuePair<string, object> l_objEntry in m_objBag)
                {
                    if (!(l_objEntry.Key.Contains(":") || l_objEntry.Key.StartsWith("0x")) || !m_objLoaded.Contains(l_objEntry.Key))
                        continue;
                    ExtendedPropertyDefinition l_objDefinition = ItemReader.DefinitionOfKey(l_objEntry.Key);
                    if (l_objDefinition != null)
                        l_objCollection.m_objItems.Add(new ExtendedProperty(l_objDefinition, l_objEntry.Value));
                }
                return l_objCollection;
            }
        }

        #endregion

        #region Bind and load

        public static Item Bind(ExchangeService service, ItemId id)
        {
            return Bind(service, id, PropertySet.FirstClassProperties);
        }

        public static Item Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            return BindItem<Item>(service, id, propertySet);
        }

        internal static TItem BindItem<TItem>(ExchangeService p_objService, ItemId p_objId, PropertySet p_objPropertySet) where TItem : Item
        {
            if (p_objService == null)
                throw new ArgumentNullException("service");
            if (p_objId == null)
                throw new ArgumentNullException("id");
            string l_strMailboxPath;
            string l_strMailbox = p_objService.ResolveMailbox(out l_strMailboxPath);
            string l_strKind, l_strIdMailbox, l_strRelPath;
            if (!MailboxStore.ParseId(p_objId.UniqueId, out l_strKind, out l_strIdMailbox, out l_strRelPath) || l_strKind != "I")
                throw new ServiceResponseException(ServiceError.ErrorInvalidIdMalformed, "Id is malformed.");
            if (!l_strIdMailbox.Equals(l_strMailbox, StringComparison.OrdinalIgnoreCase))
                throw new ServiceResponseException(ServiceError.ErrorAccessDenied, "Access is denied. Check credentials and try again.");
            if (!File.Exists(MailboxStore.FolderFullPath(l_strMailboxPath, l_strRelPath)))
                throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
            p_objService.CheckVersion(p_objPropertySet);
            // A null property set falls back to FirstClassProperties here. The library's bind
            // rejects a null property set with ArgumentNullException.
            Item l_objItem = ItemReader.Read(p_objService, l_strMailbox, l_strMailboxPath, l_strRelPath, p_objPropertySet ?? PropertySet.FirstClassProperties);
            TItem l_objTyped = l_objItem as TItem;
            if (l_objTyped == null)
                throw new ServiceLocalException("The item type returned by the service (" + l_objItem.GetType().Name + ") isn't compatible with the requested item type (" + typeof(TItem).Name + ").");
            return l_objTyped;
        }

        internal override void Reload(PropertySet p_objPropertySet)
        {
            if (m_strRelPath != null)
            {
                // every Load goes to the server: check the access again and read the file afresh
                string l_strMailboxPath;
                m_objService.ResolveMailbox(out l_strMailboxPath);
                m_objService.CheckVersion(p_objPropertySet);
                if (!File.Exists(MailboxStore.FolderFullPath(m_strMailboxPath, m_strRelPath)))
                    throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
                ItemReader.Fill(this, p_objPropertySet);
            }
            else
                MarkLoaded(p_objPropertySet);
        }

        #endregion
    }

    public partial class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service) : base(service) { }

        public static new EmailMessage Bind(ExchangeService service, ItemId id) { return BindItem<EmailMessage>(service, id, PropertySet.FirstClassProperties); }
        public static new EmailMessage Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return BindItem<EmailMessage>(service, id, propertySet); }

        public EmailAddressCollection ToRecipients { get { return Get<EmailAddressCollection>(EmailMessageSchema.ToRecipients); } }
        public EmailAddressCollection CcRecipients { get { return Get<EmailAddressCollection>(EmailMessageSchema.CcRecipients); } }
        public EmailAddressCollection BccRecipients { get { return Get<EmailAddressCollection>(EmailMessageSchema.BccRecipients); } }
        public EmailAddressCollection ReplyTo { get { return Get<EmailAddressCollection>(EmailMessageSchema.ReplyTo); } }
        /// <summary>
        /// From and IsRead have only getters in this stub. The library's EmailMessage lets both be
        /// set.
        /// </summary>
        public EmailAddress From { get { return Get<EmailAddress>(EmailMessageSchema.From); } }
        public EmailAddress Sender { get { return Get<EmailAddress>(EmailMessageSchema.Sender); } }
        public bool IsRead { get { return Get<bool>(EmailMessageSchema.IsRead); } }
        public string InternetMessageId { get { return Get<string>(EmailMessageSchema.InternetMessageId); } }
        public string References { get { return Get<string>(EmailMessageSchema.References); } }
        public string ConversationTopic { get { return Get<string>(EmailMessageSchema.ConversationTopic); } }
    }

    public partial class PostItem : Item
    {
        public PostItem(ExchangeService service) : base(service) { }

        public static new PostItem Bind(ExchangeService service, ItemId id) { return BindItem<PostItem>(service, id, PropertySet.FirstClassProperties); }
        public static new PostItem Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return BindItem<PostItem>(service, id, propertySet); }

        public EmailAddress From { get { return Get<EmailAddress>(EmailMessageSchema.From); } }
        public EmailAddress Sender { get { return Get<EmailAddress>(EmailMessageSchema.Sender); } }
        public bool IsRead { get { return Get<bool>(EmailMessageSchema.IsRead); } }
        public DateTime PostedTime { get { return Get<DateTime>(PostItemSchema.PostedTime); } }
        public string ConversationTopic { get { return Get<string>(EmailMessageSchema.ConversationTopic); } }
    }

    public partial class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service) { }

        public static new Appointment Bind(ExchangeService service, ItemId id) { return BindItem<Appointment>(service, id, PropertySet.FirstClassProperties); }
        public static new Appointment Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return BindItem<Appointment>(service, id, propertySet); }

        /// <summary>
        /// Start, End and Location are read-only in this stub. The library's Appointment lets them
        /// be set.
        /// </summary>
        public DateTime Start { get { return Get<DateTime>(AppointmentSchema.Start); } }
        public DateTime End { get { return Get<DateTime>(AppointmentSchema.End); } }
        public DateTime OriginalStart { get { return Get<DateTime>(AppointmentSchema.OriginalStart); } }
        public bool IsAllDayEvent { get { return Get<bool>(AppointmentSchema.IsAllDayEvent); } }
        public LegacyFreeBusyStatus LegacyFreeBusyStatus { get { return Get<LegacyFreeBusyStatus>(AppointmentSchema.LegacyFreeBusyStatus); } }
        public string Location { get { return Get<string>(AppointmentSchema.Location); } }
        public string When { get { return Get<string>(AppointmentSchema.When); } }
        public bool IsMeeting { get { return Get<bool>(AppointmentSchema.IsMeeting); } }
        public bool IsCancelled { get { return Get<bool>(AppointmentSchema.IsCancelled); } }
        public bool IsRecurring { get { return Get<bool>(AppointmentSchema.IsRecurring); } }
        public bool MeetingRequestWasSent { get { return Get<bool>(AppointmentSchema.MeetingRequestWasSent); } }
        public AppointmentType AppointmentType { get { return Get<AppointmentType>(AppointmentSchema.AppointmentType); } }
        public MeetingResponseType MyResponseType { get { return Get<MeetingResponseType>(AppointmentSchema.MyResponseType); } }
        public EmailAddress Organizer { get { return Get<EmailAddress>(AppointmentSchema.Organizer); } }
        public AttendeeCollection RequiredAttendees { get { return Get<AttendeeCollection>(AppointmentSchema.RequiredAttendees); } }
        public AttendeeCollection OptionalAttendees { get { return Get<AttendeeCollection>(AppointmentSchema.OptionalAttendees); } }
        public AttendeeCollection Resources { get { return Get<AttendeeCollection>(AppointmentSchema.Resources); } }
        public TimeSpan Duration { get { return Get<TimeSpan>(AppointmentSchema.Duration); } }
        public string TimeZone { get { return Get<string>(AppointmentSchema.TimeZone); } }
        public DateTime AppointmentReplyTime { get { return Get<DateTime>(AppointmentSchema.AppointmentReplyTime); } }
        public int AppointmentSequenceNumber { get { return Get<int>(AppointmentSchema.AppointmentSequenceNumber); } }
        public int AppointmentState { get { return Get<int>(AppointmentSchema.AppointmentState); } }
        public Recurrence Recurrence { get { return Get<Recurrence>(AppointmentSchema.Recurrence); } }
        public OccurrenceInfo FirstOccurrence { get { return Get<OccurrenceInfo>(AppointmentSchema.FirstOccurrence); } }
        public OccurrenceInfo LastOccurrence { get { return Get<OccurrenceInfo>(AppointmentSchema.LastOccurrence); } }
        public OccurrenceInfoCollection ModifiedOccurrences { get { return Get<OccurrenceInfoCollection>(AppointmentSchema.ModifiedOccurrences); } }
        public string MeetingWorkspaceUrl { get { return Get<string>(AppointmentSchema.MeetingWorkspaceUrl); } }
        public string ICalUid { get { return Get<string>(AppointmentSchema.ICalUid); } }
        public DateTime? ICalRecurrenceId { get { return Get<DateTime?>(AppointmentSchema.ICalRecurrenceId); } }
        public DateTime? ICalDateTimeStamp { get { return Get<DateTime?>(AppointmentSchema.ICalDateTimeStamp); } }
        public TimeZoneInfo StartTimeZone { get { return Get<TimeZoneInfo>(AppointmentSchema.StartTimeZone); } }
        public TimeZoneInfo EndTimeZone { get { return Get<TimeZoneInfo>(AppointmentSchema.EndTimeZone); } }
    }

    public partial class Contact : Item
    {
        public Contact(ExchangeService service) : base(service) { }

        public static new Contact Bind(ExchangeService service, ItemId id) { return BindItem<Contact>(service, id, PropertySet.FirstClassProperties); }
        public static new Contact Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return BindItem<Contact>(service, id, propertySet); }

        /// <summary>
        /// FileAs, GivenName, Surname and the other name and job fields have only getters here. In
        /// the library's Contact, they can also be set.
        /// </summary>
        public string FileAs { get { return Get<string>(ContactSchema.FileAs); } }
        public string DisplayName { get { return Get<string>(ContactSchema.DisplayName); } }
        public string GivenName { get { return Get<string>(ContactSchema.GivenName); } }
        public string Initials { get { return Get<string>(ContactSchema.Initials); } }
        public string MiddleName { get { return Get<string>(ContactSchema.MiddleName); } }
        public string NickName { get { return Get<string>(ContactSchema.NickName); } }
        public string Surname { get { return Get<string>(ContactSchema.Surname); } }
        public string Generation { get { return Get<string>(ContactSchema.Generation); } }
        public CompleteName CompleteName { get { return Get<CompleteName>(ContactSchema.CompleteName); } }
        public string CompanyName { get { return Get<string>(ContactSchema.CompanyName); } }
        public EmailAddressDictionary EmailAddresses { get { return Get<EmailAddressDictionary>(ContactSchema.EmailAddresses); } }
        public PhysicalAddressDictionary PhysicalAddresses { get { return Get<PhysicalAddressDictionary>(ContactSchema.PhysicalAddresses); } }
        public PhoneNumberDictionary PhoneNumbers { get { return Get<PhoneNumberDictionary>(ContactSchema.PhoneNumbers); } }
        public ImAddressDictionary ImAddresses { get { return Get<ImAddressDictionary>(ContactSchema.ImAddresses); } }
        public string AssistantName { get { return Get<string>(ContactSchema.AssistantName); } }
        public DateTime? Birthday { get { return Get<DateTime?>(ContactSchema.Birthday); } }
        public DateTime? WeddingAnniversary { get { return Get<DateTime?>(ContactSchema.WeddingAnniversary); } }
        public string BusinessHomePage { get { return Get<string>(ContactSchema.BusinessHomePage); } }
        public StringList Children { get { return Get<StringList>(ContactSchema.Children); } }
        public StringList Companies { get { return Get<StringList>(ContactSchema.Companies); } }
        public ContactSource? ContactSource { get { return Get<ContactSource?>(ContactSchema.ContactSource); } }
        public string Department { get { return Get<string>(ContactSchema.Department); } }
        public string JobTitle { get { return Get<string>(ContactSchema.JobTitle); } }
        public string Manager { get { return Get<string>(ContactSchema.Manager); } }
        public string Mileage { get { return Get<string>(ContactSchema.Mileage); } }
        public string OfficeLocation { get { return Get<string>(ContactSchema.OfficeLocation); } }
        public string Profession { get { return Get<string>(ContactSchema.Profession); } }
        public string SpouseName { get { return Get<string>(ContactSchema.SpouseName); } }
        public string Alias { get { return Get<string>(ContactSchema.Alias); } }
    }

    public partial class ContactGroup : Item
    {
        public ContactGroup(ExchangeService service) : base(service) { }

        public static new ContactGroup Bind(ExchangeService service, ItemId id) { return BindItem<ContactGroup>(service, id, PropertySet.FirstClassProperties); }
        public static new ContactGroup Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return BindItem<ContactGroup>(service, id, propertySet); }

        public string FileAs { get { return Get<string>(ContactSchema.FileAs); } }
        public string DisplayName { get { return Get<string>(ContactSchema.DisplayName); } }
        public GroupMemberCollection Members { get { return Get<GroupMemberCollection>(ContactGroupSchema.Members); } }
    }

    public partial class Task : Item
    {
        public Task(ExchangeService service) : base(service) { }

        public static new Task Bind(ExchangeService service, ItemId id) { return BindItem<Task>(service, id, PropertySet.FirstClassProperties); }
        public static new Task Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return BindItem<Task>(service, id, propertySet); }

        public int? ActualWork { get { return Get<int?>(TaskSchema.ActualWork); } }
        public DateTime? AssignedTime { get { return Get<DateTime?>(TaskSchema.AssignedTime); } }
        public string BillingInformation { get { return Get<string>(TaskSchema.BillingInformation); } }
        public int ChangeCount { get { return Get<int>(TaskSchema.ChangeCount); } }
        public StringList Companies { get { return Get<StringList>(TaskSchema.Companies); } }
        public DateTime? CompleteDate { get { return Get<DateTime?>(TaskSchema.CompleteDate); } }
        public StringList Contacts { get { return Get<StringList>(TaskSchema.Contacts); } }
        public TaskDelegationState DelegationState { get { return Get<TaskDelegationState>(TaskSchema.DelegationState); } }
        public string Delegator { get { return Get<string>(TaskSchema.Delegator); } }
        public DateTime? DueDate { get { return Get<DateTime?>(TaskSchema.DueDate); } }
        public bool IsAssignmentEditable { get { return Get<bool>(TaskSchema.IsAssignmentEditable); } }
        public bool IsComplete { get { return Get<bool>(TaskSchema.IsComplete); } }
        public bool IsRecurring { get { return Get<bool>(TaskSchema.IsRecurring); } }
        public bool IsTeamTask { get { return Get<bool>(TaskSchema.IsTeamTask); } }
        public string Mileage { get { return Get<string>(TaskSchema.Mileage); } }
        public string Owner { get { return Get<string>(TaskSchema.Owner); } }
        public double PercentComplete { get { return Get<double>(TaskSchema.PercentComplete); } }
        public Recurrence Recurrence { get { return Get<Recurrence>(TaskSchema.Recurrence); } }
        public DateTime? StartDate { get { return Get<DateTime?>(TaskSchema.StartDate); } }
        public TaskStatus Status { get { return Get<TaskStatus>(TaskSchema.Status); } }
        public string StatusDescription { get { return Get<string>(TaskSchema.StatusDescription); } }
        public int? TotalWork { get { return Get<int?>(TaskSchema.TotalWork); } }
        public TaskMode Mode { get { return Get<TaskMode>(TaskSchema.Mode); } }
    }
}
