// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: the value types
// of item properties (addresses, bodies, MIME content, flags, headers, string lists, contact dictionaries, group
// members), filled by the stand-in from the store's files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    #region Enums

    public enum BodyType { HTML, Text, Best }
    public enum Importance { Low, Normal, High }
    public enum Sensitivity { Normal, Personal, Private, Confidential }
    public enum ItemFlagStatus { NotFlagged, Flagged, Complete }
    public enum MailboxType { Unknown, OneOff, Mailbox, PublicFolder, PublicGroup, ContactGroup, Contact }
    public enum LegacyFreeBusyStatus { Free, Tentative, Busy, OOF, WorkingElsewhere, NoData }
    public enum MeetingResponseType { Unknown, Organizer, Tentative, Accept, Decline, NoResponseReceived }
    public enum AppointmentType { Single, Occurrence, Exception, RecurringMaster }
    public enum TaskStatus { NotStarted, InProgress, Completed, WaitingOnOthers, Deferred }
    public enum TaskMode { Normal, Request, RequestAccepted, RequestDeclined, Update, SelfDelegated }
    public enum TaskDelegationState { NoMatch, OwnNew, Owned, Accepted, Declined, Max }
    public enum ContactSource { ActiveDirectory, Store }
    public enum EmailAddressKey { EmailAddress1, EmailAddress2, EmailAddress3 }
    public enum ImAddressKey { ImAddress1, ImAddress2, ImAddress3 }
    public enum PhysicalAddressKey { Business, Home, Other }
    public enum PhysicalAddressIndex { None, Business, Home, Other }
    public enum PhoneNumberKey
    {
        AssistantPhone, BusinessFax, BusinessPhone, BusinessPhone2, Callback, CarPhone, CompanyMainPhone, HomeFax,
        HomePhone, HomePhone2, Isdn, MobilePhone, OtherFax, OtherTelephone, Pager, PrimaryPhone, RadioPhone, Telex, TtyTddPhone,
    }

    #endregion

    public abstract partial class ComplexProperty
    {
    }

    public partial class EmailAddress : ComplexProperty
    {
        public EmailAddress() { }
        public EmailAddress(string smtpAddress) { Address = smtpAddress; RoutingType = "SMTP"; }
        public EmailAddress(string name, string smtpAddress) : this(smtpAddress) { Name = name; }
        public EmailAddress(string name, string address, string routingType) { Name = name; Address = address; RoutingType = routingType; }
        public EmailAddress(string name, string smtpAddress, string routingType, MailboxType mailboxType) : this(name, smtpAddress, routingType) { MailboxType = mailboxType; }

        public string Name { get; set; }
        public string Address { get; set; }
        public string RoutingType { get; set; }
        public MailboxType? MailboxType { get; set; }
        public ItemId Id { get; set; }

        /// <summary>
        /// This stub leaves the routing type out: a name N with an SMTP address gives "N
        /// &lt;address&gt;" here, while the EWS API writes the routing type before the address, as
        /// "N &lt;SMTP:address&gt;".
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Address))
                return string.Empty;
            return string.IsNullOrEmpty(Name) ? Address : Name + " <" + Address + ">";
        }

        /// <summary>Parses "Name &lt;address&gt;" or a bare address, as written in the store's item files.</summary>
        internal static EmailAddress Parse(string p_strText, MailboxType p_objType = Data.MailboxType.Mailbox)
        {
            if (string.IsNullOrWhiteSpace(p_strText))
                return null;
            string l_strText = p_strText.Trim();
            int l_iOpen = l_strText.LastIndexOf('<');
            int l_iClose = l_strText.LastIndexOf('>');
            if (l_iOpen >= 0 && l_iClose > l_iOpen)
            {
                string l_strName = l_strText.Substring(0, l_iOpen).Trim().Trim('"');
                string l_strAddress = l_strText.Substring(l_iOpen + 1, l_iClose - l_iOpen - 1).Trim();
                return new EmailAddress(l_strName.Length == 0 ? null : l_strName, l_strAddress, "SMTP", p_objType);
            }
            return new EmailAddress(null, l_strText, "SMTP", p_objType);
        }
    }

    public partial class Attendee : EmailAddress
    {
        public Attendee() { }
        public Attendee(string smtpAddress) : base(smtpAddress) { }
        public Attendee(string name, string smtpAddress) : base(name, smtpAddress) { }

        public MeetingResponseType? ResponseType { get; set; }
    }

    public abstract partial class ComplexPropertyCollection<TComplexProperty> : ComplexProperty, IEnumerable<TComplexProperty>
        where TComplexProperty : ComplexProperty
    {
        internal readonly List<TComplexProperty> m_objItems = new List<TComplexProperty>();

        public int Count { get { return m_objItems.Count; } }
        public TComplexProperty this[int index] { get { return m_objItems[index]; } }

        public IEnumerator<TComplexProperty> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objItems.GetEnumerator(); }

        internal void InternalAdd(TComplexProperty p_objItem)
        {
            if (p_objItem != null)
                m_objItems.Add(p_objItem);
        }
    }

    public partial class EmailAddressCollection : ComplexPropertyCollection<EmailAddress>
    {
        public EmailAddress Add(string smtpAddress) { EmailAddress l_objAddress = new EmailAddress(smtpAddress); InternalAdd(l_objAddress); return l_objAddress; }
        public void Add(EmailAddress emailAddress) { InternalAdd(emailAddress); }
    }

    public partial class AttendeeCollection : ComplexPropertyCollection<Attendee>
    {
        public Attendee Add(string smtpAddress) { Attendee l_objAttendee = new Attendee(smtpAddress); InternalAdd(l_objAttendee); return l_objAttendee; }
        public void Add(Attendee attendee) { InternalAdd(attendee); }
    }

    public partial class InternetMessageHeader : ComplexProperty
    {
        internal InternetMessageHeader(string p_strName, string p_strValue) { Name = p_strName; Value = p_strValue; }
        public string Name { get; set; }
        public string Value { get; set; }
        public override string ToString() { return Name + "=" + Value; }
    }

    public partial class InternetMessageHeaderCollection : ComplexPropertyCollection<InternetMessageHeader>
    {
        public InternetMessageHeader Find(string name)
        {
            return m_objItems.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public sealed partial class MessageBody : ComplexProperty
    {
        public MessageBody() { }
        public MessageBody(string text) : this(BodyType.HTML, text) { }
        public MessageBody(BodyType bodyType, string text) { BodyType = bodyType; Text = text; }

        public BodyType BodyType { get; set; }
        public string Text { get; set; }

        public static implicit operator string(MessageBody messageBody)
        {
            return messageBody == null ? null : messageBody.Text;
        }

        public static implicit operator MessageBody(string textBody)
        {
            return new MessageBody(BodyType.HTML, textBody);
        }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }

    public sealed partial class TextBody : ComplexProperty
    {
        public TextBody() { }
        public TextBody(string text) { Text = text; }
        public BodyType BodyType { get { return BodyType.Text; } }
        public string Text { get; set; }
        public static implicit operator string(TextBody textBody) { return textBody == null ? null : textBody.Text; }
        public override string ToString() { return Text ?? string.Empty; }
    }

    public sealed partial class NormalizedBody : ComplexProperty
    {
        public NormalizedBody() { }
        public NormalizedBody(BodyType bodyType, string text) { BodyType = bodyType; Text = text; }
        public BodyType BodyType { get; set; }
        public string Text { get; set; }
        public static implicit operator string(NormalizedBody normalizedBody) { return normalizedBody == null ? null : normalizedBody.Text; }
        public override string ToString() { return Text ?? string.Empty; }
    }

    public sealed partial class MimeContent : ComplexProperty
    {
        public MimeContent() { }
        public MimeContent(string characterSet, byte[] content) { CharacterSet = characterSet; Content = content; }

        public string CharacterSet { get; set; }
        public byte[] Content { get; set; }

        public override string ToString()
        {
            if (Content == null)
                return string.Empty;
            try
            {
                return (string.IsNullOrEmpty(CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(CharacterSet)).GetString(Content);
            }
            catch (ArgumentException)
            {
                return Convert.ToBase64String(Content);
            }
        }
    }

    public sealed partial class Flag : ComplexProperty
    {
        public ItemFlagStatus FlagStatus { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime CompleteDate { get; set; }
    }

    public sealed partial class StringList : ComplexProperty, IEnumerable<string>
    {
        private readonly List<string> m_objItems = new List<string>();

        public StringList() { }
        public StringList(IEnumerable<string> strings) { AddRange(strings); }

        public int Count { get { return m_objItems.Count; } }
        public string this[int index] { get { return m_objItems[index]; } set { m_objItems[index] = value; } }

        public void Add(string s) { m_objItems.Add(s); }
        public void AddRange(IEnumerable<string> strings) { if (strings != null) m_objItems.AddRange(strings); }
        public bool Contains(string s) { return m_objItems.Contains(s); }
        public void Clear() { m_objItems.Clear(); }

        public IEnumerator<string> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objItems.GetEnumerator(); }

        public override string ToString() { return string.Join(",", m_objItems); }
    }

    #region Contact values

    public sealed partial class CompleteName : ComplexProperty
    {
        public string Title { get; internal set; }
        public string GivenName { get; internal set; }
        public string MiddleName { get; internal set; }
        public string Surname { get; internal set; }
        public string Suffix { get; internal set; }
        public string Initials { get; internal set; }
        public string FullName { get; internal set; }
        public string NickName { get; internal set; }
        public string YomiGivenName { get; internal set; }
        public string YomiSurname { get; internal set; }
    }

    public abstract partial class DictionaryEntryProperty<TKey> : ComplexProperty
    {
        internal DictionaryEntryProperty(TKey p_objKey) { Key = p_objKey; }
        public TKey Key { get; internal set; }
    }

    public abstract partial class DictionaryProperty<TKey, TEntry> : ComplexProperty, IEnumerable<TEntry>
        where TEntry : DictionaryEntryProperty<TKey>
    {
        internal readonly Dictionary<TKey, TEntry> m_objEntries = new Dictionary<TKey, TEntry>();

        public bool Contains(TKey key) { return m_objEntries.ContainsKey(key); }

        internal void InternalAdd(TEntry p_objEntry) { m_objEntries[p_objEntry.Key] = p_objEntry; }

        public IEnumerator<TEntry> GetEnumerator() { return m_objEntries.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_objEntries.Values.GetEnumerator(); }
    }

    public sealed partial class EmailAddressEntry : DictionaryEntryProperty<EmailAddressKey>
    {
        internal EmailAddressEntry(EmailAddressKey p_objKey, EmailAddress p_objAddress) : base(p_objKey) { EmailAddress = p_objAddress; }
        public EmailAddress EmailAddress { get; set; }
    }

    public sealed partial class EmailAddressDictionary : DictionaryProperty<EmailAddressKey, EmailAddressEntry>
    {
        public EmailAddress this[EmailAddressKey key]
        {
            get { return m_objEntries[key].EmailAddress; }
            // Setting null stores an entry with a null address in this stub, while the EWS API
            // removes the entry for that key; an existing key also gets a new entry object here
            // instead of having its address updated.
            set { InternalAdd(new EmailAddressEntry(key, value)); }
        }

        public bool TryGetValue(EmailAddressKey key, out EmailAddress emailAddress)
        {
            EmailAddressEntry l_objEntry;
            emailAddress = m_objEntries.TryGetValue(key, out l_objEntry) ? l_objEntry.EmailAddress : null;
            return l_objEntry != null;
        }
    }

    public sealed partial class ImAddressEntry : DictionaryEntryProperty<ImAddressKey>
    {
        internal ImAddressEntry(ImAddressKey p_objKey, string p_strAddress) : base(p_objKey) { ImAddress = p_strAddress; }
        public string ImAddress { get; set; }
    }

    public sealed partial class ImAddressDictionary : DictionaryProperty<ImAddressKey, ImAddressEntry>
    {
        public string this[ImAddressKey key]
        {
            get { return m_objEntries[key].ImAddress; }
            // Setting null stores an entry with a null IM address in this stub, while the EWS API
            // removes the entry for that key.
            set { InternalAdd(new ImAddressEntry(key, value)); }
        }

        public bool TryGetValue(ImAddressKey key, out string imAddress)
        {
            ImAddressEntry l_objEntry;
            imAddress = m_objEntries.TryGetValue(key, out l_objEntry) ? l_objEntry.ImAddress : null;
            return l_objEntry != null;
        }
    }

    public sealed partial class PhoneNumberEntry : DictionaryEntryProperty<PhoneNumberKey>
    {
        internal PhoneNumberEntry(PhoneNumberKey p_objKey, string p_strNumber) : base(p_objKey) { PhoneNumber = p_strNumber; }
        public string PhoneNumber { get; set; }
    }

    public sealed partial class PhoneNumberDictionary : DictionaryProperty<PhoneNumberKey, PhoneNumberEntry>
    {
        public string this[PhoneNumberKey key]
        {
            get { return m_objEntries[key].PhoneNumber; }
            // Setting null stores an entry with a null number in this stub, while the EWS API
            // removes the entry for that key.
            set { InternalAdd(new PhoneNumberEntry(key, value)); }
        }

        public bool TryGetValue(PhoneNumberKey key, out string phoneNumber)
        {
            PhoneNumberEntry l_objEntry;
            phoneNumber = m_objEntries.TryGetValue(key, out l_objEntry) ? l_objEntry.PhoneNumber : null;
            return l_objEntry != null;
        }
    }

    public sealed partial class PhysicalAddressEntry : DictionaryEntryProperty<PhysicalAddressKey>
    {
        public PhysicalAddressEntry() : base(PhysicalAddressKey.Business) { }
        internal PhysicalAddressEntry(PhysicalAddressKey p_objKey) : base(p_objKey) { }

        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string CountryOrRegion { get; set; }
        public string PostalCode { get; set; }
    }

    public sealed partial class PhysicalAddressDictionary : DictionaryProperty<PhysicalAddressKey, PhysicalAddressEntry>
    {
        public PhysicalAddressEntry this[PhysicalAddressKey key]
        {
            get { return m_objEntries[key]; }
            // A null value throws a NullReferenceException in this stub, while the EWS API removes
            // the entry for that key.
            set { value.Key = key; InternalAdd(value); }
        }

        public bool TryGetValue(PhysicalAddressKey key, out PhysicalAddressEntry physicalAddress)
        {
            return m_objEntries.TryGetValue(key, out physicalAddress);
        }
    }

    public partial class GroupMember : ComplexProperty
    {
        public GroupMember() { }
        public GroupMember(EmailAddress addressInformation) { AddressInformation = addressInformation; }

        public string Key { get; internal set; }
        public EmailAddress AddressInformation { get; set; }
        public MemberStatus Status { get; internal set; }
    }

    public enum MemberStatus { Unrecognized, Normal, Demoted }

    public sealed partial class GroupMemberCollection : ComplexPropertyCollection<GroupMember>
    {
        public void Add(GroupMember member) { InternalAdd(member); }
        public GroupMember Find(string key) { return m_objItems.FirstOrDefault(m => m.Key == key); }
    }

    #endregion
}
