// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: property
// definitions, extended property definitions, property sets and the schemas. A property definition names a value
// of an item's property bag, which the stand-in fills from the store's files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum BasePropertySet
    {
        IdOnly,
        FirstClassProperties,
    }

    public enum MapiPropertyType
    {
        ApplicationTime, ApplicationTimeArray, Binary, BinaryArray, Boolean, CLSID, CLSIDArray, Currency, CurrencyArray,
        Double, DoubleArray, Error, Float, FloatArray, Integer, IntegerArray, Long, LongArray, Null, Object, ObjectArray,
        Short, ShortArray, SystemTime, SystemTimeArray, String, StringArray,
    }

    public enum DefaultExtendedPropertySet
    {
        Meeting, Appointment, Common, PublicStrings, Address, InternetHeaders, CalendarAssistant, UnifiedMessaging, Task, Sharing,
    }

    public abstract partial class PropertyDefinitionBase
    {
        /// <summary>The key of the value in an item's property bag.</summary>
        internal abstract string Key { get; }

        internal virtual string GetPrintableName()
        {
            return Key;
        }

        public override string ToString()
        {
            return GetPrintableName();
        }
    }

    public partial class PropertyDefinition : PropertyDefinitionBase
    {
        private readonly string m_strName;
        private readonly bool m_blFirstClass;

        internal PropertyDefinition(string p_strName, bool p_blFirstClass = true)
        {
            m_strName = p_strName;
            m_blFirstClass = p_blFirstClass;
        }

        public string Name { get { return m_strName; } }
        internal override string Key { get { return m_strName; } }

        /// <summary>Whether FirstClassProperties holds this property (MimeContent is only loaded when asked for).</summary>
        internal bool IsFirstClass { get { return m_blFirstClass; } }
    }

    public partial class ExtendedPropertyDefinition : PropertyDefinitionBase
    {
        public ExtendedPropertyDefinition()
        {
        }

        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
        {
            // The tag is stored without a range check. The library's constructor throws
            // ArgumentOutOfRangeException for a tag below 0 or above 65535.
            Tag = tag;
            MapiType = mapiType;
        }

        public ExtendedPropertyDefinition(DefaultExtendedPropertySet propertySet, int id, MapiPropertyType mapiType)
        {
            PropertySet = propertySet;
            Id = id;
            MapiType = mapiType;
        }

        public ExtendedPropertyDefinition(DefaultExtendedPropertySet propertySet, string name, MapiPropertyType mapiType)
        {
            PropertySet = propertySet;
            Name = name;
            MapiType = mapiType;
        }

        public ExtendedPropertyDefinition(Guid propertySetId, int id, MapiPropertyType mapiType)
        {
            PropertySetId = propertySetId;
            Id = id;
            MapiType = mapiType;
        }

        public ExtendedPropertyDefinition(Guid propertySetId, string name, MapiPropertyType mapiType)
        {
            PropertySetId = propertySetId;
            Name = name;
            MapiType = mapiType;
        }

        public int? Tag { get; private set; }
        public int? Id { get; private set; }
        public string Name { get; private set; }
        public DefaultExtendedPropertySet? PropertySet { get; private set; }
        public Guid? PropertySetId { get; private set; }
        public MapiPropertyType MapiType { get; private set; }

        /// <summary>
        /// The key in the property bag: "0x3A43" for a tag, "Address:0x80E9" / "Address:Name" for a named property
        /// of a default set, "{guid}:0x8706" / "{guid}:Name" for one of another set. Item files may use the key with
        /// an "Ext " prefix, e.g. "Ext 0x3A43: Sailing".
        /// </summary>
        internal override string Key
        {
            get
            {
                if (Tag.HasValue)
                    return "0x" + Tag.Value.ToString("X4");
                string l_strSet = PropertySet.HasValue ? PropertySet.Value.ToString() : (PropertySetId.HasValue ? "{" + PropertySetId.Value.ToString().ToUpperInvariant() + "}" : "");
                return l_strSet + ":" + (Id.HasValue ? "0x" + Id.Value.ToString("X4") : Name);
            }
        }

        /// <summary>
        /// Equality here compares only the bag keys, ignoring case, so two definitions that differ
        /// only in MapiType, or in the case of a name, count as equal. The library also compares
        /// MapiType and compares names exactly. This affects PropertySet.Add's duplicate check and
        /// Contains.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExtendedPropertyDefinition l_objOther = obj as ExtendedPropertyDefinition;
            return l_objOther != null && string.Equals(l_objOther.Key, Key, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Key.ToUpperInvariant().GetHashCode();
        }
    }

    public partial class ExtendedProperty
    {
        internal ExtendedProperty(ExtendedPropertyDefinition p_objDefinition, object p_objValue)
        {
            PropertyDefinition = p_objDefinition;
            Value = p_objValue;
        }

        public ExtendedPropertyDefinition PropertyDefinition { get; private set; }
        public object Value { get; set; }
    }

    public partial class ExtendedPropertyCollection : IEnumerable<ExtendedProperty>
    {
        internal readonly List<ExtendedProperty> m_objItems = new List<ExtendedProperty>();

        public int Count { get { return m_objItems.Count; } }
        public ExtendedProperty this[int index] { get { return m_objItems[index]; } }

        public IEnumerator<ExtendedProperty> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objItems.GetEnumerator(); }
    }

    public partial class PropertySet : IEnumerable<PropertyDefinitionBase>
    {
        private readonly List<PropertyDefinitionBase> m_objProperties = new List<PropertyDefinitionBase>();

        public PropertySet()
            : this(BasePropertySet.IdOnly)
        {
        }

        public PropertySet(BasePropertySet basePropertySet)
        {
            BasePropertySet = basePropertySet;
        }

        public PropertySet(params PropertyDefinitionBase[] additionalProperties)
            : this(BasePropertySet.IdOnly, additionalProperties)
        {
        }

        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinitionBase[] additionalProperties)
        {
            BasePropertySet = basePropertySet;
            if (additionalProperties != null)
                foreach (PropertyDefinitionBase l_objProperty in additionalProperties)
                    Add(l_objProperty);
        }

        public PropertySet(BasePropertySet basePropertySet, IEnumerable<PropertyDefinitionBase> additionalProperties)
            : this(basePropertySet, additionalProperties == null ? null : additionalProperties.ToArray())
        {
        }

        /// <summary>
        /// Each read returns a new, changeable set, so adding to it affects only that copy. In the
        /// library, FirstClassProperties and IdOnly are shared read-only instances, and adding to
        /// them throws.
        /// </summary>
        public static PropertySet FirstClassProperties { get { return new PropertySet(BasePropertySet.FirstClassProperties); } }
        public static PropertySet IdOnly { get { return new PropertySet(BasePropertySet.IdOnly); } }

        public BasePropertySet BasePropertySet { get; set; }
        public BodyType? RequestedBodyType { get; set; }
        public int Count { get { return m_objProperties.Count; } }

        public void Add(PropertyDefinitionBase property)
        {
            if (property == null)
                throw new ArgumentNullException("property");
            if (!m_objProperties.Contains(property))
                m_objProperties.Add(property);
        }

        public void AddRange(IEnumerable<PropertyDefinitionBase> properties)
        {
            foreach (PropertyDefinitionBase l_objProperty in properties)
                Add(l_objProperty);
        }

        public bool Contains(PropertyDefinitionBase property)
        {
            return m_objProperties.Contains(property);
        }

        public void Clear()
        {
            m_objProperties.Clear();
        }

        public IEnumerator<PropertyDefinitionBase> GetEnumerator() { return m_objProperties.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objProperties.GetEnumerator(); }

        internal bool ContainsKey(string p_strKey)
        {
            return m_objProperties.Any(p => string.Equals(p.Key, p_strKey, StringComparison.OrdinalIgnoreCase));
        }
    }

    #region Schemas

    public partial class ServiceObjectSchema
    {
        public static readonly PropertyDefinition ExtendedProperties = new PropertyDefinition("ExtendedProperties", false);
    }

    public partial class FolderSchema : ServiceObjectSchema
    {
        public static readonly PropertyDefinition Id = new PropertyDefinition("FolderId");
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName");
        public static readonly PropertyDefinition FolderClass = new PropertyDefinition("FolderClass");
        public static readonly PropertyDefinition ChildFolderCount = new PropertyDefinition("ChildFolderCount");
        public static readonly PropertyDefinition TotalCount = new PropertyDefinition("TotalCount");
        public static readonly PropertyDefinition UnreadCount = new PropertyDefinition("UnreadCount");
        public static readonly PropertyDefinition ParentFolderId = new PropertyDefinition("ParentFolderId");
    }

    public partial class ItemSchema : ServiceObjectSchema
    {
        public static readonly PropertyDefinition Id = new PropertyDefinition("Id");
        public static readonly PropertyDefinition MimeContent = new PropertyDefinition("MimeContent", false);
        public static readonly PropertyDefinition ParentFolderId = new PropertyDefinition("ParentFolderId");
        public static readonly PropertyDefinition ItemClass = new PropertyDefinition("ItemClass");
        public static readonly PropertyDefinition Subject = new PropertyDefinition("Subject");
        public static readonly PropertyDefinition Sensitivity = new PropertyDefinition("Sensitivity");
        public static readonly PropertyDefinition Body = new PropertyDefinition("Body");
        public static readonly PropertyDefinition TextBody = new PropertyDefinition("TextBody", false);
        public static readonly PropertyDefinition NormalizedBody = new PropertyDefinition("NormalizedBody", false);
        public static readonly PropertyDefinition Attachments = new PropertyDefinition("Attachments");
        public static readonly PropertyDefinition DateTimeReceived = new PropertyDefinition("DateTimeReceived");
        public static readonly PropertyDefinition Size = new PropertyDefinition("Size");
        public static readonly PropertyDefinition Categories = new PropertyDefinition("Categories");
        public static readonly PropertyDefinition Importance = new PropertyDefinition("Importance");
        public static readonly PropertyDefinition InReplyTo = new PropertyDefinition("InReplyTo");
        public static readonly PropertyDefinition IsSubmitted = new PropertyDefinition("IsSubmitted");
        public static readonly PropertyDefinition IsDraft = new PropertyDefinition("IsDraft");
        public static readonly PropertyDefinition IsFromMe = new PropertyDefinition("IsFromMe");
        public static readonly PropertyDefinition IsResend = new PropertyDefinition("IsResend");
        public static readonly PropertyDefinition IsUnmodified = new PropertyDefinition("IsUnmodified");
        public static readonly PropertyDefinition InternetMessageHeaders = new PropertyDefinition("InternetMessageHeaders");
        public static readonly PropertyDefinition DateTimeSent = new PropertyDefinition("DateTimeSent");
        public static readonly PropertyDefinition DateTimeCreated = new PropertyDefinition("DateTimeCreated");
        public static readonly PropertyDefinition ReminderDueBy = new PropertyDefinition("ReminderDueBy");
        public static readonly PropertyDefinition IsReminderSet = new PropertyDefinition("IsReminderSet");
        public static readonly PropertyDefinition ReminderMinutesBeforeStart = new PropertyDefinition("ReminderMinutesBeforeStart");
        public static readonly PropertyDefinition DisplayCc = new PropertyDefinition("DisplayCc");
        public static readonly PropertyDefinition DisplayTo = new PropertyDefinition("DisplayTo");
        public static readonly PropertyDefinition HasAttachments = new PropertyDefinition("HasAttachments");
        public static readonly PropertyDefinition Culture = new PropertyDefinition("Culture");
        public static readonly PropertyDefinition LastModifiedName = new PropertyDefinition("LastModifiedName");
        public static readonly PropertyDefinition LastModifiedTime = new PropertyDefinition("LastModifiedTime");
        public static readonly PropertyDefinition ConversationId = new PropertyDefinition("ConversationId");
        public static readonly PropertyDefinition Flag = new PropertyDefinition("Flag");
        public static readonly PropertyDefinition RetentionDate = new PropertyDefinition("RetentionDate");
    }

    public partial class EmailMessageSchema : ItemSchema
    {
        public static readonly PropertyDefinition ToRecipients = new PropertyDefinition("ToRecipients");
        public static readonly PropertyDefinition CcRecipients = new PropertyDefinition("CcRecipients");
        public static readonly PropertyDefinition BccRecipients = new PropertyDefinition("BccRecipients");
        public static readonly PropertyDefinition From = new PropertyDefinition("From");
        public static readonly PropertyDefinition Sender = new PropertyDefinition("Sender");
        public static readonly PropertyDefinition ReplyTo = new PropertyDefinition("ReplyTo");
        public static readonly PropertyDefinition IsRead = new PropertyDefinition("IsRead");
        public static readonly PropertyDefinition InternetMessageId = new PropertyDefinition("InternetMessageId");
        public static readonly PropertyDefinition References = new PropertyDefinition("References");
        public static readonly PropertyDefinition ConversationTopic = new PropertyDefinition("ConversationTopic");
    }

    public partial class PostItemSchema : EmailMessageSchema
    {
        public static readonly PropertyDefinition PostedTime = new PropertyDefinition("PostedTime");
    }

    public partial class AppointmentSchema : ItemSchema
    {
        public static readonly PropertyDefinition Start = new PropertyDefinition("Start");
        public static readonly PropertyDefinition End = new PropertyDefinition("End");
        public static readonly PropertyDefinition OriginalStart = new PropertyDefinition("OriginalStart");
        public static readonly PropertyDefinition IsAllDayEvent = new PropertyDefinition("IsAllDayEvent");
        public static readonly PropertyDefinition LegacyFreeBusyStatus = new PropertyDefinition("LegacyFreeBusyStatus");
        public static readonly PropertyDefinition Location = new PropertyDefinition("Location");
        public static readonly PropertyDefinition When = new PropertyDefinition("When");
        public static readonly PropertyDefinition IsMeeting = new PropertyDefinition("IsMeeting");
        public static readonly PropertyDefinition IsCancelled = new PropertyDefinition("IsCancelled");
        public static readonly PropertyDefinition IsRecurring = new PropertyDefinition("IsRecurring");
        public static readonly PropertyDefinition MeetingRequestWasSent = new PropertyDefinition("MeetingRequestWasSent");
        public static readonly PropertyDefinition AppointmentType = new PropertyDefinition("AppointmentType");
        public static readonly PropertyDefinition MyResponseType = new PropertyDefinition("MyResponseType");
        public static readonly PropertyDefinition Organizer = new PropertyDefinition("Organizer");
        public static readonly PropertyDefinition RequiredAttendees = new PropertyDefinition("RequiredAttendees");
        public static readonly PropertyDefinition OptionalAttendees = new PropertyDefinition("OptionalAttendees");
        public static readonly PropertyDefinition Resources = new PropertyDefinition("Resources");
        public static readonly PropertyDefinition Duration = new PropertyDefinition("Duration");
        public static readonly PropertyDefinition TimeZone = new PropertyDefinition("TimeZone");
        public static readonly PropertyDefinition AppointmentReplyTime = new PropertyDefinition("AppointmentReplyTime");
        public static readonly PropertyDefinition AppointmentSequenceNumber = new PropertyDefinition("AppointmentSequenceNumber");
        public static readonly PropertyDefinition AppointmentState = new PropertyDefinition("AppointmentState");
        public static readonly PropertyDefinition Recurrence = new PropertyDefinition("Recurrence");
        public static readonly PropertyDefinition FirstOccurrence = new PropertyDefinition("FirstOccurrence");
        public static readonly PropertyDefinition LastOccurrence = new PropertyDefinition("LastOccurrence");
        public static readonly PropertyDefinition ModifiedOccurrences = new PropertyDefinition("ModifiedOccurrences");
        public static readonly PropertyDefinition DeletedOccurrences = new PropertyDefinition("DeletedOccurrences");
        public static readonly PropertyDefinition MeetingWorkspaceUrl = new PropertyDefinition("MeetingWorkspaceUrl");
        public static readonly PropertyDefinition ICalUid = new PropertyDefinition("ICalUid");
        public static readonly PropertyDefinition ICalRecurrenceId = new PropertyDefinition("ICalRecurrenceId");
        public static readonly PropertyDefinition ICalDateTimeStamp = new PropertyDefinition("ICalDateTimeStamp");
        public static readonly PropertyDefinition StartTimeZone = new PropertyDefinition("StartTimeZone");
        public static readonly PropertyDefinition EndTimeZone = new PropertyDefinition("EndTimeZone");
    }

    public partial class ContactSchema : ItemSchema
    {
        public static readonly PropertyDefinition FileAs = new PropertyDefinition("FileAs");
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName");
        public static readonly PropertyDefinition GivenName = new PropertyDefinition("GivenName");
        public static readonly PropertyDefinition Initials = new PropertyDefinition("Initials");
        public static readonly PropertyDefinition MiddleName = new PropertyDefinition("MiddleName");
        public static readonly PropertyDefinition NickName = new PropertyDefinition("NickName");
        public static readonly PropertyDefinition CompleteName = new PropertyDefinition("CompleteName");
        public static readonly PropertyDefinition CompanyName = new PropertyDefinition("CompanyName");
        public static readonly PropertyDefinition EmailAddresses = new PropertyDefinition("EmailAddresses");
        public static readonly PropertyDefinition PhysicalAddresses = new PropertyDefinition("PhysicalAddresses");
        public static readonly PropertyDefinition PhoneNumbers = new PropertyDefinition("PhoneNumbers");
        public static readonly PropertyDefinition AssistantName = new PropertyDefinition("AssistantName");
        public static readonly PropertyDefinition Birthday = new PropertyDefinition("Birthday");
        public static readonly PropertyDefinition BusinessHomePage = new PropertyDefinition("BusinessHomePage");
        public static readonly PropertyDefinition Children = new PropertyDefinition("Children");
        public static readonly PropertyDefinition Companies = new PropertyDefinition("Companies");
        public static readonly PropertyDefinition ContactSource = new PropertyDefinition("ContactSource");
        public static readonly PropertyDefinition Department = new PropertyDefinition("Department");
        public static readonly PropertyDefinition Generation = new PropertyDefinition("Generation");
        public static readonly PropertyDefinition ImAddresses = new PropertyDefinition("ImAddresses");
        public static readonly PropertyDefinition JobTitle = new PropertyDefinition("JobTitle");
        public static readonly PropertyDefinition Manager = new PropertyDefinition("Manager");
        public static readonly PropertyDefinition Mileage = new PropertyDefinition("Mileage");
        public static readonly PropertyDefinition OfficeLocation = new PropertyDefinition("OfficeLocation");
        public static readonly PropertyDefinition Profession = new PropertyDefinition("Profession");
        public static readonly PropertyDefinition SpouseName = new PropertyDefinition("SpouseName");
        public static readonly PropertyDefinition Surname = new PropertyDefinition("Surname");
        public static readonly PropertyDefinition WeddingAnniversary = new PropertyDefinition("WeddingAnniversary");
        public static readonly PropertyDefinition Alias = new PropertyDefinition("Alias");
    }

    public partial class ContactGroupSchema : ItemSchema
    {
        public static readonly PropertyDefinition DisplayName = ContactSchema.DisplayName;
        public static readonly PropertyDefinition FileAs = ContactSchema.FileAs;
        public static readonly PropertyDefinition Members = new PropertyDefinition("Members");
    }

    public partial class TaskSchema : ItemSchema
    {
        public static readonly PropertyDefinition ActualWork = new PropertyDefinition("ActualWork");
        public static readonly PropertyDefinition AssignedTime = new PropertyDefinition("AssignedTime");
        public static readonly PropertyDefinition BillingInformation = new PropertyDefinition("BillingInformation");
        public static readonly PropertyDefinition ChangeCount = new PropertyDefinition("ChangeCount");
        public static readonly PropertyDefinition Companies = new PropertyDefinition("Companies");
        public static readonly PropertyDefinition CompleteDate = new PropertyDefinition("CompleteDate");
        public static readonly PropertyDefinition Contacts = new PropertyDefinition("Contacts");
        public static readonly PropertyDefinition DelegationState = new PropertyDefinition("DelegationState");
        public static readonly PropertyDefinition Delegator = new PropertyDefinition("Delegator");
        public static readonly PropertyDefinition DueDate = new PropertyDefinition("DueDate");
        public static readonly PropertyDefinition IsAssignmentEditable = new PropertyDefinition("IsAssignmentEditable");
        public static readonly PropertyDefinition IsComplete = new PropertyDefinition("IsComplete");
        public static readonly PropertyDefinition IsRecurring = new PropertyDefinition("IsRecurring");
        public static readonly PropertyDefinition IsTeamTask = new PropertyDefinition("IsTeamTask");
        public static readonly PropertyDefinition Mileage = new PropertyDefinition("Mileage");
        public static readonly PropertyDefinition Owner = new PropertyDefinition("Owner");
        public static readonly PropertyDefinition PercentComplete = new PropertyDefinition("PercentComplete");
        public static readonly PropertyDefinition Recurrence = new PropertyDefinition("Recurrence");
        public static readonly PropertyDefinition StartDate = new PropertyDefinition("StartDate");
        public static readonly PropertyDefinition Status = new PropertyDefinition("Status");
        public static readonly PropertyDefinition StatusDescription = new PropertyDefinition("StatusDescription");
        public static readonly PropertyDefinition TotalWork = new PropertyDefinition("TotalWork");
        public static readonly PropertyDefinition Mode = new PropertyDefinition("Mode");
    }

    #endregion
}
