// Stand-in for Redemption (Outlook's COM library): the message (base of every item kind) with its property bag,
// attachments, recipients, user properties and recurrence, written to the store file on Save() in the plain
// format described at the top of RDOSession.cs. Only the members the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Redemption
{
    public interface IRDORecipients
    {
        RDORecipient get__Item(object Index);
    }

    public interface IRDOAppointmentItem
    {
        RDORecipients Recipients { get; }
    }

    /// <summary>A message; the other item kinds derive from it.</summary>
    public partial class RDOMail
    {
        internal const string MESSAGE_HEADER = "REDEMPTION STAND-IN MESSAGE";
        internal RDOFolder m_objFolder;
        internal int m_iItemNo;
        internal RDORecurrencePattern m_objRecurrence;
        private readonly List<string> m_lstKeys = new List<string>();
        private readonly Dictionary<string, object> m_dicProps = new Dictionary<string, object>();
        private readonly RDOAttachments m_objAttachments;
        private readonly RDORecipients m_objRecipients;
        private readonly RDOUserProperties m_objUserProperties = new RDOUserProperties();

        public RDOMail()
        {
            m_objAttachments = new RDOAttachments(this);
            m_objRecipients = new RDORecipients();
        }

        internal virtual string DefaultMessageClass { get { return "IPM.Note"; } }

        internal static RDOMail Create(rdoItemType p_eType)
        {
            switch (p_eType)
            {
                case rdoItemType.olAppointmentItem: return new RDOAppointmentItem();
                case rdoItemType.olContactItem: return new RDOContactItem();
                case rdoItemType.olTaskItem: return new RDOTaskItem();
                case rdoItemType.olJournalItem: return new RDOJournalItem();
                case rdoItemType.olNoteItem: return new RDONoteItem();
                case rdoItemType.olDistributionListItem: return new RDODistListItem();
                default: return new RDOMail();
            }
        }

        #region Members the callers use
        /// <summary>The folder the item was made in.</summary>
        public object Parent { get { return m_objFolder; } }

        public RDOAttachments Attachments { get { return m_objAttachments; } }

        public RDORecipients Recipients { get { return m_objRecipients; } }

        public RDOUserProperties UserProperties { get { return m_objUserProperties; } }

        /// <summary>
        /// Fields here is write-only, because the indexer has no getter, whereas Redemption's
        /// Fields[tag] also reads a property's value.
        /// </summary>
        public RDOFields Fields { get { return new RDOFields(this); } }

        /// <summary>
        /// Unlike Redemption, where writing a property tag such as the subject's changes the
        /// matching item property, this stub only stores the value under a "Field " key that
        /// GetProp never reads, so Subject, BodyFormat and the other named properties stay as they
        /// were.
        /// </summary>
        public void set_Fields(object PropTag, object Value)
        {
            if (PropTag == null)
                throw new ArgumentNullException("PropTag");
            string strTag = PropTag is int || PropTag is long || PropTag is uint ? "0x" + Convert.ToUInt32(PropTag).ToString("X8") : PropTag.ToString();
            SetProp("Field " + strTag, Value);
        }

        /// <summary>1 plain text, 2 HTML, 3 rich text (set to 3 when an RTF body is given).</summary>
        public int BodyFormat { get { return GetProp<int>("BodyFormat"); } set { SetProp("BodyFormat", value); } }

        public string RTFBody
        {
            get { return GetProp<string>("RTFBody"); }
            set { SetProp("RTFBody", value); if (!string.IsNullOrEmpty(value)) BodyFormat = 3; }
        }

        /// <summary>The size of the item as it is written to the store.</summary>
        public int Size { get { return Encoding.UTF8.GetByteCount(ToBlock(0, "-")); } }

        /// <summary>
        /// Only a setter here, whereas Redemption's Sender can also be read and gives back an
        /// address entry.
        /// </summary>
        public RDOAddressEntry Sender
        {
            set
            {
                SetProp("SenderName", value == null ? null : value.Name);
                SetProp("SenderEmailAddress", value == null ? null : value.Address);
                SetProp("SenderEmailType", value == null ? null : value.Type);
                SetProp("SenderEntryID", value == null ? null : value.EntryID);
            }
        }

        public RDOAddressEntry SentOnBehalfOf
        {
            set
            {
                SetProp("SentOnBehalfOfName", value == null ? null : value.Name);
                SetProp("SentOnBehalfOfEmailAddress", value == null ? null : value.Address);
                SetProp("SentOnBehalfOfEmailType", value == null ? null : value.Type);
                SetProp("SentOnBehalfOfEntryID", value == null ? null : value.EntryID);
            }
        }

        /// <summary>Writes the item to its store; the first save adds it to its folder.</summary>
        public void Save()
        {
            // Redemption commits the message to its MAPI store; this stub appends a fresh text
            // block to the store file on every call, so saving an item twice writes it twice.
            if (m_objFolder == null)
                throw new InvalidOperationException("MAPI_E_NO_ACCESS: the item has no folder");
            bool blnNew = m_iItemNo == 0;
            if (blnNew)
                m_iItemNo = m_objFolder.m_objStore.NextItemNo();
            m_objFolder.m_objStore.Append(ToBlock(0, m_iItemNo.ToString()) + "\n");
            if (blnNew)
                m_objFolder.m_lstItems.Add(this);
        }

        /// <summary>Saves the item as a file; only olMSG, written in the stand-in's own message format.</summary>
        public void SaveAs(object Path, object Type)
        {
            // Redemption also saves to other formats and writes olMSG as an Outlook MSG file; this
            // stub throws for every type but olMSG and writes its own text block behind
            // MESSAGE_HEADER instead.
            int iType = Type == null ? (int)rdoSaveAsType.olMSG : Convert.ToInt32(Type);
            if (iType != (int)rdoSaveAsType.olMSG)
                throw new NotSupportedException("SaveAs: only olMSG is supported by the stand-in");
            File.WriteAllText(Path.ToString(), MESSAGE_HEADER + "\n" + ToBlock(0, "-") + "\n", new UTF8Encoding(false));
        }

        /// <summary>Reads a file into the item: iCalendar (olICal/olVCal), vCard (olVCard) or MIME (RFC822 formats).</summary>
        public void Import(object Path, object Type)
        {
            string strPath = Path == null ? null : Path.ToString();
            if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
                throw new FileNotFoundException("MAPI_E_NOT_FOUND: " + strPath, strPath);
            int iType = Type == null ? 1024 : Convert.ToInt32(Type);
            switch (iType)
            {
                case (int)rdoSaveAsType.olICal:
                case (int)rdoSaveAsType.olVCal:
                    Importer.ImportICalendar(this, strPath);
                    break;
                case (int)rdoSaveAsType.olVCard:
                    Importer.ImportVCard(this, strPath);
                    break;
                case 1024: // RFC822
                case 1030: // RFC822 as Outlook would
                case 1031: // RFC822 as Redemption would
                    Importer.ImportMime(this, strPath);
                    break;
                // Redemption's Import also reads other formats such as MSG files, but here any
                // type other than the iCalendar, vCard and RFC822 values throws
                // NotSupportedException.
                default:
                    throw new NotSupportedException("Import: format " + iType + " is not supported by the stand-in");
            }
        }
        #endregion

        #region Property bag
        internal T GetProp<T>(string p_strName)
        {
            object objValue;
            if (m_dicProps.TryGetValue(p_strName, out objValue) && objValue is T)
                return (T)objValue;
            if (p_strName == "MessageClass" && typeof(T) == typeof(string))
                return (T)(object)DefaultMessageClass;
            return default(T);
        }

        internal void SetProp(string p_strName, object p_objValue)
        {
            if (p_objValue is DateTime && IsUnsetDate((DateTime)p_objValue))
                p_objValue = null;
            if (p_objValue == null)
            {
                if (m_dicProps.Remove(p_strName))
                    m_lstKeys.Remove(p_strName);
                return;
            }
            if (!m_dicProps.ContainsKey(p_strName))
                m_lstKeys.Add(p_strName);
            m_dicProps[p_strName] = p_objValue;
        }

        internal static bool IsUnsetDate(DateTime p_dt)
        {
            return p_dt == DateTime.MinValue || p_dt == DateTime.MaxValue || p_dt.Year >= 4500;
        }

        /// <summary>A property's value as written to the store (null when not set).</summary>
        internal string GetValueText(string p_strName)
        {
            object objValue;
            if (m_dicProps.TryGetValue(p_strName, out objValue))
                return FormatValue(objValue);
            RDOUserProperty objUser = m_objUserProperties.Find(p_strName);
            return objUser == null || objUser.Value == null ? null : FormatValue(objUser.Value);
        }
        #endregion

        #region Store format
        internal static string Escape(string p_str)
        {
            if (p_str == null)
                return "";
            return p_str.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        internal static string FormatValue(object p_obj)
        {
            if (p_obj == null) return "";
            if (p_obj is string) return Escape((string)p_obj);
            if (p_obj is DateTime) return ((DateTime)p_obj).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (p_obj is bool) return (bool)p_obj ? "true" : "false";
            if (p_obj is byte[]) return "base64:" + Convert.ToBase64String((byte[])p_obj);
            if (p_obj is Enum) return p_obj.ToString();
            if (p_obj is IEnumerable)
            {
                List<string> lstParts = new List<string>();
                foreach (object objPart in (IEnumerable)p_obj)
                    lstParts.Add(FormatValue(objPart));
                return string.Join("; ", lstParts.ToArray());
            }
            return Escape(Convert.ToString(p_obj, CultureInfo.InvariantCulture));
        }

        /// <summary>The item's block: ITEM line, properties, recurrence, recipients, attachments, END ITEM.</summary>
        internal string ToBlock(int p_iIndent, string p_strNo)
        {
            string strPad = new string(' ', p_iIndent);
            StringBuilder sb = new StringBuilder();
            sb.Append(strPad).Append("ITEM ").Append(p_strNo).Append(' ').Append(MessageClass);
            if (p_strNo != "-" && m_objFolder != null)
                sb.Append(" in ").Append(m_objFolder.FolderPath);
            sb.Append('\n');
            foreach (string strKey in m_lstKeys)
                if (strKey != "MessageClass")
                    sb.Append(strPad).Append("  ").Append(strKey).Append(": ").Append(FormatValue(m_dicProps[strKey])).Append('\n');
            foreach (RDOUserProperty objUser in m_objUserProperties.m_lstProps)
                sb.Append(strPad).Append("  UserProperty ").Append(Escape(objUser.Name)).Append(" (").Append(objUser.Type).Append("): ").Append(FormatValue(objUser.Value)).Append('\n');
            if (m_objRecurrence != null)
                sb.Append(strPad).Append("  Recurrence: ").Append(m_objRecurrence.Describe()).Append('\n');
            for (int i = 0; i < m_objRecipients.m_lstRecipients.Count; i++)
                m_objRecipients.m_lstRecipients[i].AppendTo(sb, strPad + "  ", i + 1);
            for (int i = 0; i < m_objAttachments.m_lstAttachments.Count; i++)
                m_objAttachments.m_lstAttachments[i].AppendTo(sb, p_iIndent + 2, i + 1);
            sb.Append(strPad).Append("END ITEM ").Append(p_strNo);
            return sb.ToString();
        }
        #endregion
    }

    /// <summary>Fields[tag] = value on an item.</summary>
    public class RDOFields
    {
        private readonly RDOMail m_objOwner;

        internal RDOFields(RDOMail p_objOwner) { m_objOwner = p_objOwner; }

        public object this[object PropTag] { set { m_objOwner.set_Fields(PropTag, value); } }
    }

    public partial class RDOAppointmentItem : RDOMail, IRDOAppointmentItem
    {
        internal override string DefaultMessageClass { get { return "IPM.Appointment"; } }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            if (m_objRecurrence == null)
                m_objRecurrence = new RDORecurrencePattern(rdoRecurrenceType.olRecursWeekly);
            return m_objRecurrence;
        }
    }

    public partial class RDOContactItem : RDOMail
    {
        internal override string DefaultMessageClass { get { return "IPM.Contact"; } }

        /// <summary>Adds the picture file as the contact's photo attachment (read at once).</summary>
        public void AddPicture(string Path)
        {
            RDOAttachment objAttach = Attachments.Add(Path, rdoAttachmentType.olByValue, null, "ContactPicture.jpg");
            objAttach.set_Fields(0x7FFF000B, true);
        }
    }

    public partial class RDOTaskItem : RDOMail
    {
        internal override string DefaultMessageClass { get { return "IPM.Task"; } }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            if (m_objRecurrence == null)
                m_objRecurrence = new RDORecurrencePattern(rdoRecurrenceType.olRecursWeekly);
            return m_objRecurrence;
        }
    }

    public partial class RDOJournalItem : RDOMail
    {
        internal override string DefaultMessageClass { get { return "IPM.Activity"; } }
    }

    public partial class RDONoteItem : RDOMail
    {
        internal override string DefaultMessageClass { get { return "IPM.StickyNote"; } }
    }

    public partial class RDODistListItem : RDOMail
    {
        internal override string DefaultMessageClass { get { return "IPM.DistList"; } }

        public void AddMemberEx(string Name, string Address, string AddressType)
        {
            // Redemption keeps distribution list members in the list's member properties rather
            // than among its recipients; this stub adds each member as a To recipient, so members
            // appear in Recipients and are written as Recipient lines.
            Recipients.AddEx(Name, Address, string.IsNullOrEmpty(AddressType) ? "SMTP" : AddressType, rdoMailRecipientType.olTo);
        }
    }

    /// <summary>A recurrence pattern (set through GetRecurrencePattern, written with its item).</summary>
    public class RDORecurrencePattern
    {
        internal RDORecurrencePattern(rdoRecurrenceType p_eType)
        {
            RecurrenceType = p_eType;
            Interval = 1;
            NoEndDate = true;
        }

        public rdoRecurrenceType RecurrenceType { get; set; }
        public int Interval { get; set; }
        public int Occurrences { get; set; }
        public bool REgenerate { get; set; }
        public DateTime PatternStartDate { get; set; }
        public DateTime PatternEndDate { get; set; }
        public int DayOfWeekMask { get; set; }
        public bool NoEndDate { get; set; }
        public rdoRecurrenceEndKind PatternEndKind { get; set; }
        public int Instance { get; set; }
        public int DayOfMonth { get; set; }
        public int MonthOfYear { get; set; }

        private static readonly string[] DAY_NAMES = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

        internal string Describe()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(RecurrenceType.ToString().Replace("olRecurs", "")).Append(" every ").Append(Interval);
            if (DayOfWeekMask != 0)
            {
                List<string> lstDays = new List<string>();
                for (int i = 0; i < 7; i++)
                    if ((DayOfWeekMask & (1 << i)) != 0)
                        lstDays.Add(DAY_NAMES[i]);
                sb.Append(" on ").Append(string.Join(",", lstDays.ToArray()));
            }
            if (DayOfMonth != 0) sb.Append(" day ").Append(DayOfMonth);
            if (MonthOfYear != 0) sb.Append(" month ").Append(MonthOfYear);
            if (Instance != 0) sb.Append(" instance ").Append(Instance);
            if (REgenerate) sb.Append(" regenerate");
            if (!RDOMail.IsUnsetDate(PatternStartDate)) sb.Append(" from ").Append(RDOMail.FormatValue(PatternStartDate.Date).Substring(0, 10));
            if (NoEndDate)
                sb.Append(" no end");
            else
            {
                if (Occurrences > 0) sb.Append(" for ").Append(Occurrences).Append(" occurrences");
                if (!RDOMail.IsUnsetDate(PatternEndDate)) sb.Append(" until ").Append(RDOMail.FormatValue(PatternEndDate.Date).Substring(0, 10));
            }
            sb.Append(" (").Append(PatternEndKind).Append(')');
            return sb.ToString();
        }
    }

    /// <summary>The attachments of an item, 1-based.</summary>
    public class RDOAttachments
    {
        private readonly RDOMail m_objOwner;
        internal readonly List<RDOAttachment> m_lstAttachments = new List<RDOAttachment>();

        internal RDOAttachments(RDOMail p_objOwner) { m_objOwner = p_objOwner; }

        /// <summary>Attaches a file (read at once; a file saved with SaveAs(olMSG) becomes an attached message) or an item.</summary>
        public RDOAttachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            RDOAttachment objAttach = new RDOAttachment();
            if (Source is RDOMail)
            {
                objAttach.m_strEmbedded = ((RDOMail)Source).ToBlock(0, "-");
                objAttach.FileName = (((RDOMail)Source).GetProp<string>("Subject") ?? "message") + ".msg";
            }
            else
            {
                string strPath = Source == null ? null : Source.ToString();
                if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
                    throw new FileNotFoundException("MAPI_E_NOT_FOUND: attachment file " + strPath, strPath);
                byte[] arrBytes = File.ReadAllBytes(strPath);
                byte[] arrHeader = Encoding.UTF8.GetBytes(RDOMail.MESSAGE_HEADER + "\n");
                bool blnMessage = arrBytes.Length >= arrHeader.Length;
                for (int i = 0; blnMessage && i < arrHeader.Length; i++)
                    blnMessage = arrBytes[i] == arrHeader[i];
                if (blnMessage)
                    objAttach.m_strEmbedded = Encoding.UTF8.GetString(arrBytes, arrHeader.Length, arrBytes.Length - arrHeader.Length).TrimEnd('\n');
                else
                    objAttach.m_arrData = arrBytes;
                objAttach.FileName = System.IO.Path.GetFileName(strPath);
            }
            objAttach.Type = Type == null ? (objAttach.m_strEmbedded != null ? rdoAttachmentType.olEmbeddeditem : rdoAttachmentType.olByValue) : (rdoAttachmentType)Convert.ToInt32(Type);
            objAttach.Position = Position == null ? 0 : Convert.ToInt32(Position);
            objAttach.DisplayName = DisplayName == null ? objAttach.FileName : DisplayName.ToString();
            m_lstAttachments.Add(objAttach);
            return objAttach;
        }

        internal RDOAttachment AddData(string p_strFileName, byte[] p_arrData)
        {
            RDOAttachment objAttach = new RDOAttachment();
            objAttach.m_arrData = p_arrData;
            objAttach.FileName = p_strFileName;
            objAttach.DisplayName = p_strFileName;
            objAttach.Type = rdoAttachmentType.olByValue;
            m_lstAttachments.Add(objAttach);
            return objAttach;
        }

        internal RDOAttachment AddMessage(RDOMail p_objMessage, string p_strName)
        {
            RDOAttachment objAttach = Add(p_objMessage, rdoAttachmentType.olEmbeddeditem, null, p_strName);
            return objAttach;
        }

        public int Count { get { return m_lstAttachments.Count; } }

        public RDOAttachment Item(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > m_lstAttachments.Count)
                throw new IndexOutOfRangeException("MAPI_E_NOT_FOUND: attachment " + i + " of " + m_lstAttachments.Count);
            return m_lstAttachments[i - 1];
        }

        [IndexerName("Attachment")]
        public RDOAttachment this[object Index] { get { return Item(Index); } }

        public void Remove(object Index)
        {
            m_lstAttachments.Remove(Item(Index));
        }
    }

    /// <summary>An attachment: its bytes (read when it was added) or an attached message.</summary>
    public class RDOAttachment
    {
        internal byte[] m_arrData;
        internal string m_strEmbedded;
        private readonly List<KeyValuePair<string, object>> m_lstFields = new List<KeyValuePair<string, object>>();

        public string FileName { get; internal set; }
        public string DisplayName { get; set; }
        public bool Hidden { get; set; }
        public rdoAttachmentType Type { get; internal set; }
        public int Position { get; internal set; }

        /// <summary>Attachments are written with their item.</summary>
        public void Save()
        {
        }

        public void set_Fields(object PropTag, object Value)
        {
            string strTag = PropTag is int || PropTag is long || PropTag is uint ? "0x" + Convert.ToUInt32(PropTag).ToString("X8") : Convert.ToString(PropTag);
            m_lstFields.RemoveAll(p => p.Key == strTag);
            m_lstFields.Add(new KeyValuePair<string, object>(strTag, Value));
        }

        internal void AppendTo(StringBuilder p_sb, int p_iIndent, int p_iNo)
        {
            string strPad = new string(' ', p_iIndent);
            p_sb.Append(strPad).Append("Attachment ").Append(p_iNo).Append(": ").Append(RDOMail.Escape(FileName)).Append(" | ").Append(RDOMail.Escape(DisplayName))
                .Append(" | ").Append(m_arrData == null ? 0 : m_arrData.Length).Append(" bytes | ").Append(Type).Append(" | position ").Append(Position);
            if (Hidden)
                p_sb.Append(" | hidden");
            p_sb.Append('\n');
            foreach (KeyValuePair<string, object> kv in m_lstFields)
                p_sb.Append(strPad).Append("  Field ").Append(kv.Key).Append(": ").Append(RDOMail.FormatValue(kv.Value)).Append('\n');
            if (m_strEmbedded != null)
            {
                foreach (string strLine in m_strEmbedded.Split('\n'))
                    p_sb.Append(strPad).Append("  ").Append(strLine).Append('\n');
            }
            else if (m_arrData != null)
            {
                string strB64 = Convert.ToBase64String(m_arrData);
                for (int i = 0; i < strB64.Length || i == 0; i += 76)
                    p_sb.Append(strPad).Append(i == 0 ? "  Data: " : "  | ").Append(strB64.Substring(i, Math.Min(76, strB64.Length - i))).Append('\n');
            }
        }
    }

    /// <summary>The recipients of an item, 1-based.</summary>
    public class RDORecipients : IRDORecipients, IEnumerable
    {
        internal readonly List<RDORecipient> m_lstRecipients = new List<RDORecipient>();

        public RDORecipient Add(object Name)
        {
            RDORecipient objRecip = new RDORecipient(this);
            objRecip.Name = Name == null ? "" : Name.ToString();
            m_lstRecipients.Add(objRecip);
            return objRecip;
        }

        public RDORecipient AddEx(string Name, string Address, string AddressType, rdoMailRecipientType Type)
        {
            RDORecipient objRecip = Add(Name);
            objRecip.Address = Address;
            objRecip.AddressType = AddressType;
            objRecip.Type = (int)Type;
            return objRecip;
        }

        public int Count { get { return m_lstRecipients.Count; } }

        public RDORecipient get__Item(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > m_lstRecipients.Count)
                throw new IndexOutOfRangeException("MAPI_E_NOT_FOUND: recipient " + i + " of " + m_lstRecipients.Count);
            return m_lstRecipients[i - 1];
        }

        public RDORecipient this[object Index] { get { return get__Item(Index); } }

        /// <summary>Resolves each recipient without an address whose name is an SMTP address; true when all are resolved.</summary>
        public bool ResolveAll(bool ShowDialog = false, object ParentWndHandle = null)
        {
            // Redemption resolves each recipient against the address book; this stub ignores
            // ShowDialog and ParentWndHandle and fills in only a recipient with no address whose
            // trimmed name contains "@" and no space, so a plain display name such as "Team Lead"
            // stays unresolved and makes the result false.
            bool blnAll = true;
            foreach (RDORecipient objRecip in m_lstRecipients)
            {
                if (string.IsNullOrEmpty(objRecip.Address) && objRecip.Name != null && objRecip.Name.Contains("@") && !objRecip.Name.Trim().Contains(" "))
                {
                    objRecip.Address = objRecip.Name.Trim();
                    objRecip.AddressType = "SMTP";
                }
                blnAll &= !string.IsNullOrEmpty(objRecip.Address);
            }
            return blnAll;
        }

        public IEnumerator GetEnumerator() { return m_lstRecipients.GetEnumerator(); }
    }

    /// <summary>A recipient (type 1 To, 2 CC, 3 BCC; 0 originator).</summary>
    public class RDORecipient
    {
        private readonly RDORecipients m_objOwner;
        private readonly List<KeyValuePair<string, object>> m_lstFields = new List<KeyValuePair<string, object>>();

        internal RDORecipient(RDORecipients p_objOwner)
        {
            m_objOwner = p_objOwner;
            Type = 1;
            AddressType = "SMTP";
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public string AddressType { get; set; }
        public int Type { get; set; }
        public int Index { get { return m_objOwner.m_lstRecipients.IndexOf(this) + 1; } }

        public void set_Fields(object PropTag, object Value)
        {
            string strTag = PropTag is int || PropTag is long || PropTag is uint ? "0x" + Convert.ToUInt32(PropTag).ToString("X8") : Convert.ToString(PropTag);
            if (strTag.EndsWith("0C150003", StringComparison.OrdinalIgnoreCase))
                Type = Convert.ToInt32(Value);
            else if (strTag.EndsWith("3003001E", StringComparison.OrdinalIgnoreCase) || strTag.EndsWith("3003001F", StringComparison.OrdinalIgnoreCase))
                Address = Convert.ToString(Value);
            m_lstFields.RemoveAll(p => p.Key == strTag);
            m_lstFields.Add(new KeyValuePair<string, object>(strTag, Value));
        }

        internal void AppendTo(StringBuilder p_sb, string p_strPad, int p_iNo)
        {
            string strType = Type == 0 ? "From" : Type == 2 ? "CC" : Type == 3 ? "BCC" : "To";
            p_sb.Append(p_strPad).Append("Recipient ").Append(p_iNo).Append(": ").Append(strType).Append(' ').Append(RDOMail.Escape(Name))
                .Append(" <").Append(RDOMail.Escape(Address)).Append("> ").Append(AddressType).Append('\n');
            foreach (KeyValuePair<string, object> kv in m_lstFields)
                p_sb.Append(p_strPad).Append("  Field ").Append(kv.Key).Append(": ").Append(RDOMail.FormatValue(kv.Value)).Append('\n');
        }
    }

    /// <summary>The user (custom) properties of an item.</summary>
    public class RDOUserProperties
    {
        internal readonly List<RDOUserProperty> m_lstProps = new List<RDOUserProperty>();

        public RDOUserProperty Find(string Name)
        {
            foreach (RDOUserProperty objProp in m_lstProps)
                if (string.Equals(objProp.Name, Name, StringComparison.OrdinalIgnoreCase))
                    return objProp;
            return null;
        }

        public RDOUserProperty Add(string Name, rdoUserPropertyType Type, object AddToFolder = null, object DisplayFormat = null)
        {
            if (Find(Name) != null)
                throw new System.Runtime.InteropServices.COMException("MAPI_E_COLLISION: user property " + Name + " exists", unchecked((int)0x80040604));
            RDOUserProperty objProp = new RDOUserProperty(Name, Type);
            m_lstProps.Add(objProp);
            return objProp;
        }
    }

    public class RDOUserProperty
    {
        internal RDOUserProperty(string p_strName, rdoUserPropertyType p_eType) { Name = p_strName; Type = p_eType; }

        public string Name { get; private set; }
        public rdoUserPropertyType Type { get; private set; }
        public object Value { get; set; }
    }
}
