// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: reads one item
// file of the store into an item's property bag. Mails (.eml) are parsed with MimeKit; the other items (.txt) are
// "Name: value" lines, a blank line, then the body. See README lines / MailboxStore.cs for the keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MimeKit;

namespace Microsoft.Exchange.WebServices.Data
{
    internal static class ItemReader
    {
        #region Constants

        internal static readonly Guid PSETID_Log = new Guid("0006200A-0000-0000-C000-000000000046");
        internal static readonly Guid PSETID_Note = new Guid("0006200E-0000-0000-C000-000000000046");

        /// <summary>Plain key names of contact files that stand for extended properties the callers ask for.</summary>
        private static readonly Dictionary<string, ExtendedPropertyDefinition> s_objContactAliases = new Dictionary<string, ExtendedPropertyDefinition>(StringComparer.OrdinalIgnoreCase)
        {
            { "Hobbies", new ExtendedPropertyDefinition(0x3A43, MapiPropertyType.String) },
            { "PersonalHomePage", new ExtendedPropertyDefinition(0x3A50, MapiPropertyType.String) },
            { "Title", new ExtendedPropertyDefinition(0x3A45, MapiPropertyType.String) },
            { "School", new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Address, 0x80E9, MapiPropertyType.String) },
            { "Location", new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 0x8208, MapiPropertyType.String) },
        };

        #endregion

        #region Reading

        /// <summary>Reads the item file at p_strRelPath (relative to the mailbox folder) into an item of the right type.</summary>
        internal static Item Read(ExchangeService p_objService, string p_strMailbox, string p_strMailboxPath, string p_strRelPath, PropertySet p_objPropertySet)
        {
            // Unlike the real Bind, which sends a GetItem request to an Exchange server, this stub
            // builds the item from a local file. The item's type comes from the file extension, or
            // from the ItemClass line, or else from the class of its folder.
            string l_strFile = MailboxStore.FolderFullPath(p_strMailboxPath, p_strRelPath);
            Item l_objItem;
            if (Path.GetExtension(l_strFile).Equals(".eml", StringComparison.OrdinalIgnoreCase))
                l_objItem = new EmailMessage(p_objService);
            else
            {
                TextItemFile l_objText = MailboxStore.ReadTextItem(l_strFile);
                l_objItem = CreateForClass(p_objService, ItemClassOf(l_objText, p_strMailboxPath, p_strRelPath));
            }
            l_objItem.m_strMailbox = p_strMailbox;
            l_objItem.m_strMailboxPath = p_strMailboxPath;
            l_objItem.m_strRelPath = p_strRelPath;
            Fill(l_objItem, p_objPropertySet);
            return l_objItem;
        }

        private static string ItemClassOf(TextItemFile p_objText, string p_strMailboxPath, string p_strRelPath)
        {
            string l_strClass = p_objText.Get("ItemClass");
            if (!string.IsNullOrEmpty(l_strClass))
                return l_strClass;
            int l_iSlash = p_strRelPath.LastIndexOf('/');
            string l_strFolderClass = MailboxStore.FolderClassOf(p_strMailboxPath, l_iSlash < 0 ? "" : p_strRelPath.Substring(0, l_iSlash)) ?? "IPF.Note";
            if (l_strFolderClass.StartsWith("IPF.Appointment")) return "IPM.Appointment";
            if (l_strFolderClass.StartsWith("IPF.Contact")) return p_objText.Has("Member") ? "IPM.DistList" : "IPM.Contact";
            if (l_strFolderClass.StartsWith("IPF.Task")) return "IPM.Task";
            if (l_strFolderClass.StartsWith("IPF.StickyNote")) return "IPM.StickyNote";
            if (l_strFolderClass.StartsWith("IPF.Journal")) return "IPM.Activity";
            return "IPM.Note";
        }

        /// <summary>The item type the service returns for an item class (sticky notes come back as messages).</summary>
        private static Item CreateForClass(ExchangeService p_objService, string p_strClass)
        {
            if (p_strClass.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase)) return new Appointment(p_objService);
            if (p_strClass.Equals("IPM.Contact", StringComparison.OrdinalIgnoreCase)) return new Contact(p_objService);
            if (p_strClass.Equals("IPM.DistList", StringComparison.OrdinalIgnoreCase)) return new ContactGroup(p_objService);
            if (p_strClass.StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase)) return new Task(p_objService);
            if (p_strClass.StartsWith("IPM.Post", StringComparison.OrdinalIgnoreCase)) return new PostItem(p_objService);
            if (p_strClass.StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase) || p_strClass.StartsWith("IPM.StickyNote", StringComparison.OrdinalIgnoreCase))
                return new EmailMessage(p_objService);
            return new Item(p_objService);
        }

        /// <summary>Reads the item's file afresh into its bag and marks the properties of the set as loaded.</summary>
        internal static void Fill(Item p_objItem, PropertySet p_objPropertySet)
        {
            // The real Load asks the server only for the properties in the set. This stub re-reads
            // the whole file and puts every property it knows into the bag. It then marks only the
            // set's properties as loaded, below.
            p_objItem.m_objBag.Clear();
            p_objItem.m_objLoaded.Clear();
            string l_strFile = MailboxStore.FolderFullPath(p_objItem.m_strMailboxPath, p_objItem.m_strRelPath);
            string l_strId = MailboxStore.MakeId("I", p_objItem.m_strMailbox, p_objItem.m_strRelPath);
            int l_iSlash = p_objItem.m_strRelPath.LastIndexOf('/');
            string l_strFolder = l_iSlash < 0 ? "" : p_objItem.m_strRelPath.Substring(0, l_iSlash);

            p_objItem.Set(ItemSchema.Id, new ItemId(l_strId));
            p_objItem.Set(ItemSchema.ParentFolderId, new FolderId(MailboxStore.MakeId("F", p_objItem.m_strMailbox, l_strFolder)));
            // Size here is the length of the file on disk, not the size the server reports for the
            // item. Culture is always "en-US" in this stub, whereas the real service reports each
            // item's own culture.
            p_objItem.Set(ItemSchema.Size, (int)new FileInfo(l_strFile).Length);
            p_objItem.Set(ItemSchema.Culture, "en-US");

            if (Path.GetExtension(l_strFile).Equals(".eml", StringComparison.OrdinalIgnoreCase))
            {
                MimeMessage l_objMessage;
                using (FileStream l_objStream = File.OpenRead(l_strFile))
                    l_objMessage = MimeMessage.Load(l_objStream);
                FillMail(p_objItem, l_objMessage, File.ReadAllBytes(l_strFile), l_strId, new FileInfo(l_strFile).LastWriteTime);
            }
            else
                FillText(p_objItem, MailboxStore.ReadTextItem(l_strFile), l_strFile, l_strId);

            // the body in the type the property set asks for
            MessageBody l_objBody = p_objItem.m_objBag[ItemSchema.Body.Key] as MessageBody;
            // The real service converts the body on the server. This stub strips tags with regular
            // expressions when HTML must become text. When text must become HTML, it HTML-encodes
            // the text and wraps it, turning CRLF into <br>. Its output can therefore differ from
            // what Exchange would return.
            if (l_objBody != null && p_objPropertySet.RequestedBodyType == BodyType.Text && l_objBody.BodyType == BodyType.HTML)
                p_objItem.m_objBag[ItemSchema.Body.Key] = new MessageBody(BodyType.Text, HtmlToText(l_objBody.Text));
            else if (l_objBody != null && p_objPropertySet.RequestedBodyType == BodyType.HTML && l_objBody.BodyType == BodyType.Text)
                p_objItem.m_objBag[ItemSchema.Body.Key] = new MessageBody(BodyType.HTML, "<html><body>" + System.Net.WebUtility.HtmlEncode(l_objBody.Text).Replace("\r\n", "<br>") + "</body></html>");

            p_objItem.m_objLoaded.Clear();
            p_objItem.MarkLoaded(p_objPropertySet);
        }

        #endregion

        #region Mails

        private static void FillMail(Item p_objItem, MimeMessage p_objMessage, byte[] p_arrMime, string p_strId, DateTime p_objFileTime)
        {
            DateTime l_objSent = p_objMessage.Date == DateTimeOffset.MinValue ? p_objFileTime : p_objMessage.Date.LocalDateTime;
            DateTime l_objReceived = ReceivedDate(p_objMessage) ?? l_objSent;
            string l_strSubject = p_objMessage.Subject ?? string.Empty;

            p_objItem.Set(ItemSchema.ItemClass, p_objMessage.Headers["X-Item-Class"] ?? "IPM.Note");
            p_objItem.Set(ItemSchema.Subject, l_strSubject);
            p_objItem.Set(ItemSchema.DateTimeSent, l_objSent);
            p_objItem.Set(ItemSchema.DateTimeReceived, l_objReceived);
            p_objItem.Set(ItemSchema.DateTimeCreated, l_objReceived);
            p_objItem.Set(ItemSchema.LastModifiedTime, l_objReceived);
            p_objItem.Set(ItemSchema.InReplyTo, p_objMessage.InReplyTo == null ? null : "<" + p_objMessage.InReplyTo + ">");
            p_objItem.Set(ItemSchema.Importance, p_objMessage.Importance == MessageImportance.High ? Importance.High
                : p_objMessage.Importance == MessageImportance.Low ? Importance.Low
                : p_objMessage.XPriority == XMessagePriority.High || p_objMessage.XPriority == XMessagePriority.Highest ? Importance.High
                : p_objMessage.XPriority == XMessagePriority.Low || p_objMessage.XPriority == XMessagePriority.Lowest ? Importance.Low : Importance.Normal);
            p_objItem.Set(ItemSchema.Sensitivity, ParseEnum(p_objMessage.Headers["Sensitivity"], Sensitivity.Normal));
            p_objItem.Set(ItemSchema.Categories, new StringList(SplitList(p_objMessage.Headers["Keywords"])));
            // For mails this stub always reports false for IsSubmitted, IsDraft and IsResend, and
            // true for IsUnmodified. It also reports no reminder. The real service reports the
            // item's actual state, so a draft read here is never flagged as a draft.
            p_objItem.Set(ItemSchema.IsSubmitted, false);
            p_objItem.Set(ItemSchema.IsDraft, false);
            p_objItem.Set(ItemSchema.IsResend, false);
            p_objItem.Set(ItemSchema.IsUnmodified, true);
            p_objItem.Set(ItemSchema.IsReminderSet, false);
            p_objItem.Set(ItemSchema.ReminderMinutesBeforeStart, 0);
            p_objItem.Set(ItemSchema.ReminderDueBy, DateTime.MinValue);
            p_objItem.Set(ItemSchema.LastModifiedName, p_objMessage.From.Mailboxes.Select(m => m.Name ?? m.Address).FirstOrDefault());
            p_objItem.Set(ItemSchema.Flag, new Flag { FlagStatus = p_objMessage.Headers.Contains("X-Message-Flag") ? ItemFlagStatus.Flagged : ItemFlagStatus.NotFlagged });

            // bodies
            if (p_objMessage.HtmlBody != null)
                p_objItem.Set(ItemSchema.Body, new MessageBody(BodyType.HTML, p_objMessage.HtmlBody));
            else
                p_objItem.Set(ItemSchema.Body, new MessageBody(BodyType.Text, p_objMessage.TextBody ?? string.Empty));
            string l_strText = p_objMessage.TextBody ?? HtmlToText(p_objMessage.HtmlBody);
            p_objItem.Set(ItemSchema.TextBody, new TextBody(l_strText));
            p_objItem.Set(ItemSchema.NormalizedBody, new NormalizedBody(p_objMessage.HtmlBody != null ? BodyType.HTML : BodyType.Text, p_objMessage.HtmlBody ?? l_strText));
            p_objItem.Set(ItemSchema.MimeContent, new MimeContent("UTF-8", p_arrMime));

            // headers
            InternetMessageHeaderCollection l_objHeaders = new InternetMessageHeaderCollection();
            foreach (Header l_objHeader in p_objMessage.Headers)
                l_objHeaders.InternalAdd(new InternetMessageHeader(l_objHeader.Field, l_objHeader.Value));
            p_objItem.Set(ItemSchema.InternetMessageHeaders, l_objHeaders);

            // addresses
            EmailAddressCollection l_objTo = Addresses(p_objMessage.To);
            EmailAddressCollection l_objCc = Addresses(p_objMessage.Cc);
            p_objItem.Set(ItemSchema.DisplayTo, DisplayList(l_objTo));
            p_objItem.Set(ItemSchema.DisplayCc, DisplayList(l_objCc));
            p_objItem.Set(EmailMessageSchema.ToRecipients, l_objTo);
            p_objItem.Set(EmailMessageSchema.CcRecipients, l_objCc);
            p_objItem.Set(EmailMessageSchema.BccRecipients, Addresses(p_objMessage.Bcc));
            p_objItem.Set(EmailMessageSchema.ReplyTo, Addresses(p_objMessage.ReplyTo));
            EmailAddressCollection l_objFrom = Addresses(p_objMessage.From);
            EmailAddress l_objFromAddress = l_objFrom.Count > 0 ? l_objFrom[0] : null;
            p_objItem.Set(EmailMessageSchema.From, l_objFromAddress);
            p_objItem.Set(EmailMessageSchema.Sender, p_objMessage.Sender != null ? Address(p_objMessage.Sender) : l_objFromAddress);
            p_objItem.Set(ItemSchema.IsFromMe, l_objFromAddress != null && p_objItem.m_strMailbox != null && l_objFromAddress.Address.Equals(p_objItem.m_strMailbox, StringComparison.OrdinalIgnoreCase));
            string l_strRead = p_objMessage.Headers["X-Store-Read"];
            p_objItem.Set(EmailMessageSchema.IsRead, !(l_strRead != null && (l_strRead.Trim().Equals("no", StringComparison.OrdinalIgnoreCase) || l_strRead.Trim() == "0" || l_strRead.Trim().Equals("false", StringComparison.OrdinalIgnoreCase))));
            p_objItem.Set(EmailMessageSchema.InternetMessageId, p_objMessage.MessageId == null ? null : "<" + p_objMessage.MessageId + ">");
            p_objItem.Set(EmailMessageSchema.References, p_objMessage.References.Count == 0 ? null : string.Join(" ", p_objMessage.References.Select(r => "<" + r + ">")));
            string l_strTopic = p_objMessage.Headers["Thread-Topic"] ?? StripPrefixes(l_strSubject);
            p_objItem.Set(EmailMessageSchema.ConversationTopic, l_strTopic);
            // This ConversationId is an MD5 hash of the lower-cased topic, so mails with the same
            // topic share one ID. Real conversation IDs are issued by Exchange.
            p_objItem.Set(ItemSchema.ConversationId, new ConversationId("AAQk" + Hash(l_strTopic.ToLowerInvariant())));
            p_objItem.Set(PostItemSchema.PostedTime, l_objSent);

            // attachments
            AttachmentCollection l_objAttachments = new AttachmentCollection();
            int l_iIndex = 0;
            bool l_blHasAttachments = false;
            foreach (MimeEntity l_objEntity in p_objMessage.BodyParts)
            {
                Attachment l_objAttachment = null;
                MessagePart l_objMessagePart = l_objEntity as MessagePart;
                MimePart l_objPart = l_objEntity as MimePart;
                if (l_objMessagePart != null && l_objMessagePart.Message != null)
                {
                    byte[] l_arrEmbedded;
                    using (MemoryStream l_objStream = new MemoryStream())
                    {
                        l_objMessagePart.Message.WriteTo(l_objStream);
                        l_arrEmbedded = l_objStream.ToArray();
                    }
                    EmailMessage l_objEmbedded = new EmailMessage(p_objItem.Service);
                    l_objEmbedded.m_strMailbox = p_objItem.m_strMailbox;
                    FillMail(l_objEmbedded, l_objMessagePart.Message, l_arrEmbedded, null, p_objFileTime);
                    l_objEmbedded.Set(ItemSchema.Size, l_arrEmbedded.Length);
                    l_objEmbedded.m_objLoaded.Clear();
                    string l_strName = l_objMessagePart.ContentDisposition != null && l_objMessagePart.ContentDisposition.FileName != null
                        ? l_objMessagePart.ContentDisposition.FileName : (l_objMessagePart.Message.Subject ?? "Attached message");
                    // The embedded message is filled at once here. In the real API, an
                    // ItemAttachment's Item stays empty until the attachment's own Load is called.
                    l_objAttachment = new ItemAttachment(l_strName, l_objEmbedded, l_arrEmbedded.Length);
                    l_blHasAttachments = true;
                }
                else if (l_objPart != null && (l_objPart.IsAttachment || !(l_objPart is TextPart)))
                {
                    byte[] l_arrContent;
                    using (MemoryStream l_objStream = new MemoryStream())
                    {
                        if (l_objPart.Content != null)
                            l_objPart.Content.DecodeTo(l_objStream);
                        l_arrContent = l_objStream.ToArray();
                    }
                    string l_strName = l_objPart.FileName ?? l_objPart.ContentType.Name ?? ("attachment" + (l_iIndex + 1));
                    // The content is decoded and set at once here. In the real API, a
                    // FileAttachment's Content is only filled after calling Load on the
                    // attachment.
                    FileAttachment l_objFile = new FileAttachment(l_strName, l_objPart.ContentType.MimeType, l_arrContent);
                    l_objFile.IsInline = !l_objPart.IsAttachment;
                    l_objFile.ContentId = l_objPart.ContentId;
                    l_objAttachment = l_objFile;
                    if (l_objPart.IsAttachment)
                        l_blHasAttachments = true;
                }
                if (l_objAttachment == null)
                    continue;
                MimeEntity l_objAttached = l_objEntity;
                l_objAttachment.ContentLocation = l_objAttached.ContentLocation == null ? null : l_objAttached.ContentLocation.ToString();
                l_objAttachment.LastModifiedTime = l_objAttached.ContentDisposition != null && l_objAttached.ContentDisposition.ModificationDate.HasValue
                    ? l_objAttached.ContentDisposition.ModificationDate.Value.LocalDateTime : l_objReceived;
                // Attachment IDs here are the item ID, "#" and the index, and they are null for
                // attachments of embedded messages. The real service hands out its own opaque IDs
                // for every attachment.
                l_objAttachment.Id = p_strId == null ? null : p_strId + "#" + l_iIndex;
                l_objAttachments.InternalAdd(l_objAttachment);
                l_iIndex++;
            }
            p_objItem.Set(ItemSchema.Attachments, l_objAttachments);
            p_objItem.Set(ItemSchema.HasAttachments, l_blHasAttachments);
        }

        /// <summary>The date of the topmost Received header (when the mailbox got the mail).</summary>
        private static DateTime? ReceivedDate(MimeMessage p_objMessage)
        {
            string l_strReceived = p_objMessage.Headers["Received"];
            if (string.IsNullOrEmpty(l_strReceived))
                return null;
            int l_iSemicolon = l_strReceived.LastIndexOf(';');
            if (l_iSemicolon < 0)
                return null;
            DateTimeOffset l_objDate;
            if (MimeKit.Utils.DateUtils.TryParse(l_strReceived.Substring(l_iSemicolon + 1).Trim(), out l_objDate))
                return l_objDate.LocalDateTime;
            return null;
        }

        private static EmailAddress Address(MailboxAddress p_objAddress)
        {
            return new EmailAddress(string.IsNullOrEmpty(p_objAddress.Name) ? null : p_objAddress.Name, p_objAddress.Address, "SMTP", MailboxType.Mailbox);
        }

        private static EmailAddressCollection Addresses(InternetAddressList p_objList)
        {
            EmailAddressCollection l_objResult = new EmailAddressCollection();
            foreach (InternetAddress l_objAddress in p_objList)
            {
                if (l_objAddress is MailboxAddress)
                    l_objResult.InternalAdd(Address((MailboxAddress)l_objAddress));
                else if (l_objAddress is GroupAddress)
                    foreach (MailboxAddress l_objMember in ((GroupAddress)l_objAddress).Members.Mailboxes)
                        l_objResult.InternalAdd(Address(l_objMember));
            }
            return l_objResult;
        }

        private static string DisplayList(IEnumerable<EmailAddress> p_objAddresses)
        {
            return string.Join("; ", p_objAddresses.Select(a => string.IsNullOrEmpty(a.Name) ? a.Address : a.Name));
        }

        private static string StripPrefixes(string p_strSubject)
        {
            string l_strTopic = p_strSubject.Trim();
            string[] l_arrPrefixes = { "RE:", "FW:", "FWD:", "AW:", "WG:" };
            bool l_blFound = true;
            while (l_blFound)
            {
                l_blFound = false;
                foreach (string l_strPrefix in l_arrPrefixes)
                {
                    if (l_strTopic.StartsWith(l_strPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        l_strTopic = l_strTopic.Substring(l_strPrefix.Length).Trim();
                        l_blFound = true;
                    }
                }
            }
            return l_strTopic;
        }

        private static string HtmlToText(string p_strHtml)
        {
            if (p_strHtml == null)
                return string.Empty;
            string l_strText = System.Text.RegularExpressions.Regex.Replace(p_strHtml, "<(br|/p|/div|/tr|/h[1-6])[^>]*>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            l_strText = System.Text.RegularExpressions.Regex.Replace(l_strText, "<style.*?</style>|<script.*?</script>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            l_strText = System.Text.RegularExpressions.Regex.Replace(l_strText, "<[^>]+>", "");
            return System.Net.WebUtility.HtmlDecode(l_strText).Trim();
        }

        #endregion

        #region Text items

        private static void FillText(Item p_objItem, TextItemFile p_objText, string p_strFile, string p_strId)
        {
            DateTime l_objFileTime = new FileInfo(p_strFile).LastWriteTime;
            DateTime l_objCreated = p_objText.GetDate("Created") ?? p_objText.GetDate("Start") ?? l_objFileTime;
            DateTime l_objModified = p_objText.GetDate("Modified") ?? l_objCreated;
            string l_strClass = ItemClassOf(p_objText, p_objItem.m_strMailboxPath, p_objItem.m_strRelPath);
            string l_strBody = p_objText.Body;
            bool l_blHtml = string.Equals(p_objText.Get("BodyType"), "HTML", StringComparison.OrdinalIgnoreCase);
            string l_strSubject = p_objText.Get("Subject");
            if (l_strSubject == null && l_strClass.StartsWith("IPM.StickyNote"))
                l_strSubject = l_strBody.Split('\n').FirstOrDefault()?.Trim() ?? string.Empty;

            p_objItem.Set(ItemSchema.ItemClass, l_strClass);
            p_objItem.Set(ItemSchema.Subject, l_strSubject ?? p_objText.Get("DisplayName") ?? p_objText.Get("FullName") ?? string.Empty);
            p_objItem.Set(ItemSchema.Body, new MessageBody(l_blHtml ? BodyType.HTML : BodyType.Text, l_strBody));
            p_objItem.Set(ItemSchema.TextBody, new TextBody(l_blHtml ? HtmlToText(l_strBody) : l_strBody));
            p_objItem.Set(ItemSchema.NormalizedBody, new NormalizedBody(l_blHtml ? BodyType.HTML : BodyType.Text, l_strBody));
            p_objItem.Set(ItemSchema.DateTimeCreated, l_objCreated);
            p_objItem.Set(ItemSchema.DateTimeReceived, p_objText.GetDate("Received") ?? l_objCreated);
            p_objItem.Set(ItemSchema.DateTimeSent, p_objText.GetDate("Sent") ?? l_objCreated);
            p_objItem.Set(ItemSchema.LastModifiedTime, l_objModified);
            p_objItem.Set(ItemSchema.LastModifiedName, p_objText.Get("ModifiedBy") ?? p_objItem.m_strMailbox);
            p_objItem.Set(ItemSchema.Importance, ParseEnum(p_objText.Get("Importance"), Importance.Normal));
            p_objItem.Set(ItemSchema.Sensitivity, ParseEnum(p_objText.Get("Sensitivity"), Sensitivity.Normal));
            p_objItem.Set(ItemSchema.Categories, new StringList(p_objText.GetList("Categories")));
            p_objItem.Set(ItemSchema.InReplyTo, p_objText.Get("InReplyTo"));
            // For text items this stub always reports false for IsSubmitted, IsDraft, IsFromMe and
            // IsResend, and gives no Internet headers. The real service reports these from the
            // stored item.
            p_objItem.Set(ItemSchema.IsSubmitted, false);
            p_objItem.Set(ItemSchema.IsDraft, false);
            p_objItem.Set(ItemSchema.IsFromMe, false);
            p_objItem.Set(ItemSchema.IsResend, false);
            p_objItem.Set(ItemSchema.IsUnmodified, p_objText.GetDate("Modified") == null);
            p_objItem.Set(ItemSchema.InternetMessageHeaders, new InternetMessageHeaderCollection());
            p_objItem.Set(ItemSchema.DisplayTo, string.Empty);
            p_objItem.Set(ItemSchema.DisplayCc, string.Empty);
            p_objItem.Set(ItemSchema.ConversationId, new ConversationId("AAQk" + Hash(p_strId)));
            Flag l_objFlag = new Flag { FlagStatus = ParseEnum(p_objText.Get("Flag"), ItemFlagStatus.NotFlagged) };
            l_objFlag.DueDate = p_objText.GetDate("FlagDue") ?? DateTime.MinValue;
            l_objFlag.StartDate = p_objText.GetDate("FlagStart") ?? DateTime.MinValue;
            l_objFlag.CompleteDate = p_objText.GetDate("FlagCompleted") ?? DateTime.MinValue;
            p_objItem.Set(ItemSchema.Flag, l_objFlag);
            p_objItem.Set(ItemSchema.RetentionDate, p_objText.GetDate("RetentionDate"));

            // reminder: minutes before the start (appointments) or the due date (tasks)
            int? l_iReminder = p_objText.GetInt("Reminder");
            DateTime l_objReminderBase = p_objText.GetDate("Start") ?? p_objText.GetDate("DueDate") ?? p_objText.GetDate("Due") ?? l_objCreated;
            p_objItem.Set(ItemSchema.IsReminderSet, l_iReminder.HasValue);
            p_objItem.Set(ItemSchema.ReminderMinutesBeforeStart, l_iReminder ?? 15);
            p_objItem.Set(ItemSchema.ReminderDueBy, p_objText.GetDate("ReminderDueBy") ?? (l_iReminder.HasValue ? l_objReminderBase.AddMinutes(-l_iReminder.Value) : DateTime.MinValue));

            // attachments named in the file, taken from the folder's ".attachments" directory
            AttachmentCollection l_objAttachments = new AttachmentCollection();
            int l_iIndex = 0;
            foreach (string l_strName in p_objText.GetAll("Attachment"))
            {
                string l_strPath = Path.Combine(Path.GetDirectoryName(p_strFile), MailboxStore.ATTACHMENTS_DIR, l_strName);
                if (!File.Exists(l_strPath))
                    continue;
                FileAttachment l_objFile = new FileAttachment(Path.GetFileName(l_strName), MimeTypes.GetMimeType(l_strName), File.ReadAllBytes(l_strPath));
                l_objFile.LastModifiedTime = File.GetLastWriteTime(l_strPath);
                // The index is only counted up for attachment files that exist. A name whose file
                // is missing is skipped and takes no ID, so IDs stay dense.
                l_objFile.Id = p_strId + "#" + l_iIndex++;
                l_objAttachments.InternalAdd(l_objFile);
            }
            p_objItem.Set(ItemSchema.Attachments, l_objAttachments);
            p_objItem.Set(ItemSchema.HasAttachments, l_objAttachments.Count > 0);

            // extended properties written as "Ext <key>: value"
            foreach (KeyValuePair<string, List<string>> l_objEntry in p_objText.Values)
                if (l_objEntry.Key.StartsWith("Ext ", StringComparison.OrdinalIgnoreCase))
                    p_objItem.m_objBag[NormalizeKey(l_objEntry.Key.Substring(4).Trim())] = l_objEntry.Value[0];

            if (p_objItem is Appointment) FillAppointment(p_objItem, p_objText, p_strId);
            else if (p_objItem is Contact) FillContact(p_objItem, p_objText);
            else if (p_objItem is ContactGroup) FillContactGroup(p_objItem, p_objText);
            else if (p_objItem is Task) FillTask(p_objItem, p_objText);
            else if (p_objItem is EmailMessage || p_objItem is PostItem) FillTextMessage(p_objItem, p_objText, l_objCreated);
            if (l_strClass.StartsWith("IPM.Activity", StringComparison.OrdinalIgnoreCase)) FillJournal(p_objItem, p_objText);
            if (l_strClass.StartsWith("IPM.StickyNote", StringComparison.OrdinalIgnoreCase)) FillNote(p_objItem, p_objText);
        }

        private static void FillTextMessage(Item p_objItem, TextItemFile p_objText, DateTime p_objCreated)
        {
            EmailAddressCollection l_objTo = AddressList(p_objText, "To");
            EmailAddressCollection l_objCc = AddressList(p_objText, "Cc");
            EmailAddress l_objFrom = EmailAddress.Parse(p_objText.Get("From"));
            p_objItem.Set(ItemSchema.DisplayTo, DisplayList(l_objTo));
            p_objItem.Set(ItemSchema.DisplayCc, DisplayList(l_objCc));
            p_objItem.Set(EmailMessageSchema.ToRecipients, l_objTo);
            p_objItem.Set(EmailMessageSchema.CcRecipients, l_objCc);
            p_objItem.Set(EmailMessageSchema.BccRecipients, AddressList(p_objText, "Bcc"));
            p_objItem.Set(EmailMessageSchema.ReplyTo, new EmailAddressCollection());
            p_objItem.Set(EmailMessageSchema.From, l_objFrom);
            p_objItem.Set(EmailMessageSchema.Sender, l_objFrom);
            p_objItem.Set(EmailMessageSchema.IsRead, p_objText.GetBool("IsRead", true));
            p_objItem.Set(EmailMessageSchema.ConversationTopic, p_objItem.m_objBag[ItemSchema.Subject.Key]);
            p_objItem.Set(PostItemSchema.PostedTime, p_objCreated);
        }

        private static void FillAppointment(Item p_objItem, TextItemFile p_objText, string p_strId)
        {
            DateTime l_objStart = p_objText.GetDate("Start") ?? DateTime.Today;
            bool l_blAllDay = p_objText.GetBool("AllDay", p_objText.GetBool("IsAllDayEvent", false));
            DateTime l_objEnd = p_objText.GetDate("End") ?? (l_blAllDay ? l_objStart.Date.AddDays(1) : l_objStart.AddMinutes(30));
            AttendeeCollection l_objRequired = Attendees(p_objText, "RequiredAttendees", "RequiredAttendee", "Required");
            AttendeeCollection l_objOptional = Attendees(p_objText, "OptionalAttendees", "OptionalAttendee", "Optional");
            Recurrence l_objRecurrence = ReadRecurrence(p_objText, l_objStart);
            TimeZoneInfo l_objZone = TimeZoneInfo.Local;
            string l_strZone = p_objText.Get("TimeZone");
            if (!string.IsNullOrEmpty(l_strZone))
            {
                try { l_objZone = TimeZoneInfo.FindSystemTimeZoneById(l_strZone); }
                catch (Exception) { l_objZone = TimeZoneInfo.Local; }
            }
            EmailAddress l_objOrganizer = EmailAddress.Parse(p_objText.Get("Organizer")) ?? new EmailAddress(null, p_objItem.m_strMailbox, "SMTP", MailboxType.Mailbox);
            bool l_blMeeting = l_objRequired.Count + l_objOptional.Count > 0;

            p_objItem.Set(AppointmentSchema.Start, l_objStart);
            p_objItem.Set(AppointmentSchema.End, l_objEnd);
            p_objItem.Set(AppointmentSchema.OriginalStart, l_objStart);
            p_objItem.Set(AppointmentSchema.Duration, l_objEnd - l_objStart);
            p_objItem.Set(AppointmentSchema.IsAllDayEvent, l_blAllDay);
            p_objItem.Set(AppointmentSchema.Location, p_objText.Get("Location"));
            p_objItem.Set(AppointmentSchema.LegacyFreeBusyStatus, ParseEnum(p_objText.Get("ShowAs") ?? p_objText.Get("FreeBusy"), LegacyFreeBusyStatus.Busy));
            p_objItem.Set(AppointmentSchema.Organizer, l_objOrganizer);
            p_objItem.Set(AppointmentSchema.RequiredAttendees, l_objRequired);
            p_objItem.Set(AppointmentSchema.OptionalAttendees, l_objOptional);
            p_objItem.Set(AppointmentSchema.Resources, Attendees(p_objText, "Resources", "Resource"));
            p_objItem.Set(ItemSchema.DisplayTo, DisplayList(l_objRequired));
            p_objItem.Set(ItemSchema.DisplayCc, DisplayList(l_objOptional));
            p_objItem.Set(AppointmentSchema.IsMeeting, l_blMeeting);
            p_objItem.Set(AppointmentSchema.IsCancelled, p_objText.GetBool("Cancelled", false));
            p_objItem.Set(AppointmentSchema.MeetingRequestWasSent, l_blMeeting);
            p_objItem.Set(AppointmentSchema.AppointmentState, (l_blMeeting ? 1 : 0) | (p_objText.GetBool("Cancelled", false) ? 4 : 0));
            // This stub only yields Organizer, Accept or Unknown. The real service can also report
            // Tentative, Decline or NoResponseReceived, according to the actual reply.
            p_objItem.Set(AppointmentSchema.MyResponseType, l_blMeeting ? (l_objOrganizer.Address.Equals(p_objItem.m_strMailbox, StringComparison.OrdinalIgnoreCase) ? MeetingResponseType.Organizer : MeetingResponseType.Accept) : MeetingResponseType.Unknown);
            p_objItem.Set(AppointmentSchema.AppointmentReplyTime, p_objText.GetDate("ReplyTime") ?? DateTime.MinValue);
            // The sequence number is always 0 in this stub. On a real server it grows as meeting
            // updates are sent.
            p_objItem.Set(AppointmentSchema.AppointmentSequenceNumber, 0);
            p_objItem.Set(AppointmentSchema.TimeZone, l_objZone.DisplayName);
            p_objItem.Set(AppointmentSchema.StartTimeZone, l_objZone);
            p_objItem.Set(AppointmentSchema.EndTimeZone, l_objZone);
            p_objItem.Set(AppointmentSchema.MeetingWorkspaceUrl, p_objText.Get("MeetingWorkspaceUrl") ?? string.Empty);
            p_objItem.Set(AppointmentSchema.ICalUid, p_objText.Get("UID") ?? HexHash(p_strId));
            p_objItem.Set(AppointmentSchema.ICalDateTimeStamp, p_objItem.m_objBag[ItemSchema.DateTimeCreated.Key]);
            p_objItem.Set(AppointmentSchema.When, l_objStart.ToString("f", CultureInfo.InvariantCulture) + "-" + l_objEnd.ToString("t", CultureInfo.InvariantCulture));
            p_objItem.Set(AppointmentSchema.Recurrence, l_objRecurrence);
            p_objItem.Set(AppointmentSchema.IsRecurring, l_objRecurrence != null);
            p_objItem.Set(AppointmentSchema.AppointmentType, l_objRecurrence != null ? AppointmentType.RecurringMaster : AppointmentType.Single);
            if (l_objRecurrence != null)
            {
                ItemId l_objId = new ItemId(p_strId);
                p_objItem.Set(AppointmentSchema.FirstOccurrence, new OccurrenceInfo(l_objId, l_objStart, l_objEnd, l_objStart));
                // Modified occurrences are always empty here, and deleted occurrences are never
                // set. The real service lists the exceptions stored on the recurring master.
                p_objItem.Set(AppointmentSchema.ModifiedOccurrences, new OccurrenceInfoCollection());
            }
            p_objItem.Set(ItemSchema.MimeContent, new MimeContent("UTF-8", Encoding.UTF8.GetBytes(ToICalendar(p_objItem, p_objText, l_objRecurrence))));
        }

        private static void FillContact(Item p_objItem, TextItemFile p_objText)
        {
            string l_strGiven = p_objText.Get("GivenName") ?? p_objText.Get("FirstName");
            string l_strMiddle = p_objText.Get("MiddleName");
            string l_strSurname = p_objText.Get("Surname") ?? p_objText.Get("LastName");
            string l_strFull = p_objText.Get("FullName") ?? p_objText.Get("DisplayName")
                ?? string.Join(" ", new[] { l_strGiven, l_strMiddle, l_strSurname }.Where(s => !string.IsNullOrEmpty(s)));
            string l_strFileAs = p_objText.Get("FileAs") ?? (l_strSurname != null && l_strGiven != null ? l_strSurname + ", " + l_strGiven : l_strFull);

            CompleteName l_objName = new CompleteName
            {
                Title = p_objText.Get("Title"), GivenName = l_strGiven, MiddleName = l_strMiddle, Surname = l_strSurname,
                Suffix = p_objText.Get("Suffix") ?? p_objText.Get("Generation"), Initials = p_objText.Get("Initials"), FullName = l_strFull,
                NickName = p_objText.Get("NickName"), YomiGivenName = p_objText.Get("YomiGivenName"), YomiSurname = p_objText.Get("YomiSurname"),
            };
            p_objItem.Set(ContactSchema.CompleteName, l_objName);
            p_objItem.Set(ContactSchema.GivenName, l_strGiven);
            p_objItem.Set(ContactSchema.MiddleName, l_strMiddle);
            p_objItem.Set(ContactSchema.Surname, l_strSurname);
            p_objItem.Set(ContactSchema.DisplayName, l_strFull);
            p_objItem.Set(ContactSchema.FileAs, l_strFileAs);
            p_objItem.Set(ContactSchema.Initials, l_objName.Initials);
            p_objItem.Set(ContactSchema.NickName, l_objName.NickName);
            p_objItem.Set(ContactSchema.Generation, l_objName.Suffix);
            p_objItem.Set(ItemSchema.Subject, p_objText.Get("Subject") ?? l_strFileAs);

            EmailAddressDictionary l_objEmails = new EmailAddressDictionary();
            List<string> l_objPlain = p_objText.GetAll("Email");
            for (int i = 0; i < 3; i++)
            {
                string l_strValue = p_objText.Get("Email" + (i + 1)) ?? p_objText.Get("EmailAddress" + (i + 1)) ?? (i < l_objPlain.Count ? l_objPlain[i] : null);
                EmailAddress l_objAddress = EmailAddress.Parse(l_strValue, MailboxType.Contact);
                if (l_objAddress == null)
                    continue;
                if (l_objAddress.Name == null)
                    l_objAddress.Name = l_strFull + " (" + l_objAddress.Address + ")";
                l_objEmails[(EmailAddressKey)i] = l_objAddress;
            }
            p_objItem.Set(ContactSchema.EmailAddresses, l_objEmails);

            ImAddressDictionary l_objIms = new ImAddressDictionary();
            for (int i = 0; i < 3; i++)
            {
                string l_strValue = p_objText.Get("IM" + (i + 1)) ?? p_objText.Get("ImAddress" + (i + 1));
                if (!string.IsNullOrEmpty(l_strValue))
                    l_objIms[(ImAddressKey)i] = l_strValue;
            }
            p_objItem.Set(ContactSchema.ImAddresses, l_objIms);

            PhoneNumberDictionary l_objPhones = new PhoneNumberDictionary();
            foreach (PhoneNumberKey l_objKey in Enum.GetValues(typeof(PhoneNumberKey)))
            {
                string l_strValue = p_objText.Get(l_objKey.ToString());
                if (!string.IsNullOrEmpty(l_strValue))
                    l_objPhones[l_objKey] = l_strValue;
            }
            p_objItem.Set(ContactSchema.PhoneNumbers, l_objPhones);

            PhysicalAddressDictionary l_objAddresses = new PhysicalAddressDictionary();
            foreach (PhysicalAddressKey l_objKey in Enum.GetValues(typeof(PhysicalAddressKey)))
            {
                string l_strPrefix = l_objKey.ToString();
                string[] l_arrParts = { "Street", "City", "State", "PostalCode", "Country" };
                if (!l_arrParts.Any(p => p_objText.Has(l_strPrefix + p)))
                    continue;
                l_objAddresses[l_objKey] = new PhysicalAddressEntry(l_objKey)
                {
                    Street = p_objText.Get(l_strPrefix + "Street"), City = p_objText.Get(l_strPrefix + "City"),
                    State = p_objText.Get(l_strPrefix + "State"), PostalCode = p_objText.Get(l_strPrefix + "PostalCode"),
                    CountryOrRegion = p_objText.Get(l_strPrefix + "Country") ?? p_objText.Get(l_strPrefix + "CountryOrRegion"),
                };
            }
            p_objItem.Set(ContactSchema.PhysicalAddresses, l_objAddresses);

            p_objItem.Set(ContactSchema.CompanyName, p_objText.Get("CompanyName") ?? p_objText.Get("Company"));
            p_objItem.Set(ContactSchema.JobTitle, p_objText.Get("JobTitle"));
            p_objItem.Set(ContactSchema.Department, p_objText.Get("Department"));
            p_objItem.Set(ContactSchema.OfficeLocation, p_objText.Get("OfficeLocation") ?? p_objText.Get("Office"));
            p_objItem.Set(ContactSchema.Manager, p_objText.Get("Manager"));
            p_objItem.Set(ContactSchema.AssistantName, p_objText.Get("AssistantName") ?? p_objText.Get("Assistant"));
            p_objItem.Set(ContactSchema.Profession, p_objText.Get("Profession"));
            p_objItem.Set(ContactSchema.SpouseName, p_objText.Get("SpouseName") ?? p_objText.Get("Spouse"));
            p_objItem.Set(ContactSchema.Children, new StringList(p_objText.GetList("Children")));
            p_objItem.Set(ContactSchema.Companies, new StringList(p_objText.GetList("Companies")));
            p_objItem.Set(ContactSchema.Birthday, p_objText.GetDate("Birthday"));
            p_objItem.Set(ContactSchema.WeddingAnniversary, p_objText.GetDate("WeddingAnniversary") ?? p_objText.GetDate("Anniversary"));
            p_objItem.Set(ContactSchema.BusinessHomePage, p_objText.Get("BusinessHomePage") ?? p_objText.Get("WebPage"));
            p_objItem.Set(ContactSchema.Mileage, p_objText.Get("Mileage"));
            p_objItem.Set(ContactSchema.Alias, p_objText.Get("Alias"));
            p_objItem.Set(ContactSchema.ContactSource, (ContactSource?)ContactSource.Store);
            foreach (KeyValuePair<string, ExtendedPropertyDefinition> l_objAlias in s_objContactAliases)
            {
                string l_strValue = p_objText.Get(l_objAlias.Key);
                if (!string.IsNullOrEmpty(l_strValue))
                    p_objItem.m_objBag[l_objAlias.Value.Key] = l_strValue;
            }
            p_objItem.Set(ItemSchema.MimeContent, new MimeContent("UTF-8", Encoding.UTF8.GetBytes(ToVCard(p_objItem, p_objText))));
        }

        private static void FillContactGroup(Item p_objItem, TextItemFile p_objText)
        {
            string l_strName = p_objText.Get("DisplayName") ?? p_objText.Get("Name") ?? p_objText.Get("Subject") ?? Path.GetFileNameWithoutExtension(p_objItem.m_strRelPath);
            p_objItem.Set(ContactSchema.DisplayName, l_strName);
            p_objItem.Set(ContactSchema.FileAs, p_objText.Get("FileAs") ?? l_strName);
            p_objItem.Set(ItemSchema.Subject, p_objText.Get("Subject") ?? l_strName);

            // a member whose address is a contact of the same folder refers to that contact
            Dictionary<string, ItemId> l_objContacts = ContactsBeside(p_objItem);
            GroupMemberCollection l_objMembers = new GroupMemberCollection();
            foreach (string l_strMember in p_objText.GetAll("Member"))
            {
                EmailAddress l_objAddress = EmailAddress.Parse(l_strMember, MailboxType.OneOff);
                if (l_objAddress == null)
                    continue;
                ItemId l_objContactId;
                if (l_objContacts.TryGetValue(l_objAddress.Address.ToLowerInvariant(), out l_objContactId))
                {
                    l_objAddress.MailboxType = MailboxType.Contact;
                    l_objAddress.Id = l_objContactId;
                }
                GroupMember l_objMember = new GroupMember(l_objAddress) { Status = MemberStatus.Normal };
                // The member key here is a Base64 MD5 hash of the lower-cased address, so the same
                // address always gets the same key. Real keys are issued by Exchange.
                l_objMember.Key = Hash(l_objAddress.Address.ToLowerInvariant());
                l_objMembers.Add(l_objMember);
            }
            p_objItem.Set(ContactGroupSchema.Members, l_objMembers);
        }

        private static Dictionary<string, ItemId> ContactsBeside(Item p_objGroup)
        {
            Dictionary<string, ItemId> l_objResult = new Dictionary<string, ItemId>();
            string l_strDir = Path.GetDirectoryName(MailboxStore.FolderFullPath(p_objGroup.m_strMailboxPath, p_objGroup.m_strRelPath));
            int l_iSlash = p_objGroup.m_strRelPath.LastIndexOf('/');
            string l_strFolder = l_iSlash < 0 ? "" : p_objGroup.m_strRelPath.Substring(0, l_iSlash + 1);
            foreach (string l_strFile in MailboxStore.ItemFiles(l_strDir))
            {
                if (!l_strFile.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                    continue;
                TextItemFile l_objText = MailboxStore.ReadTextItem(l_strFile);
                if (l_objText.Has("Member") || (l_objText.Get("ItemClass") ?? "IPM.Contact") != "IPM.Contact")
                    continue;
                ItemId l_objId = new ItemId(MailboxStore.MakeId("I", p_objGroup.m_strMailbox, l_strFolder + Path.GetFileName(l_strFile)));
                foreach (string l_strKey in new[] { "Email", "Email1", "Email2", "Email3", "EmailAddress1", "EmailAddress2", "EmailAddress3" })
                    foreach (string l_strValue in l_objText.GetAll(l_strKey))
                    {
                        EmailAddress l_objAddress = EmailAddress.Parse(l_strValue);
                        if (l_objAddress != null && !l_objResult.ContainsKey(l_objAddress.Address.ToLowerInvariant()))
                            l_objResult[l_objAddress.Address.ToLowerInvariant()] = l_objId;
                    }
            }
            return l_objResult;
        }

        private static void FillTask(Item p_objItem, TextItemFile p_objText)
        {
            TaskStatus l_objStatus = ParseEnum(p_objText.Get("Status"), TaskStatus.NotStarted);
            double l_dPercent = p_objText.GetDouble("PercentComplete") ?? (l_objStatus == TaskStatus.Completed ? 100 : 0);
            bool l_blComplete = p_objText.GetBool("IsComplete", l_objStatus == TaskStatus.Completed);
            DateTime? l_objStart = p_objText.GetDate("StartDate") ?? p_objText.GetDate("Start");
            DateTime? l_objDue = p_objText.GetDate("DueDate") ?? p_objText.GetDate("Due");
            Recurrence l_objRecurrence = ReadRecurrence(p_objText, l_objStart ?? l_objDue ?? DateTime.Today);
            string[] l_arrStatusText = { "Not Started", "In Progress", "Completed", "Waiting on someone else", "Deferred" };

            p_objItem.Set(TaskSchema.Status, l_objStatus);
            p_objItem.Set(TaskSchema.StatusDescription, l_arrStatusText[(int)l_objStatus]);
            p_objItem.Set(TaskSchema.PercentComplete, l_dPercent);
            p_objItem.Set(TaskSchema.IsComplete, l_blComplete);
            p_objItem.Set(TaskSchema.StartDate, l_objStart);
            p_objItem.Set(TaskSchema.DueDate, l_objDue);
            p_objItem.Set(TaskSchema.CompleteDate, p_objText.GetDate("CompleteDate") ?? p_objText.GetDate("Completed"));
            p_objItem.Set(TaskSchema.ActualWork, p_objText.GetInt("ActualWork"));
            p_objItem.Set(TaskSchema.TotalWork, p_objText.GetInt("TotalWork"));
            p_objItem.Set(TaskSchema.BillingInformation, p_objText.Get("BillingInformation"));
            p_objItem.Set(TaskSchema.Mileage, p_objText.Get("Mileage"));
            p_objItem.Set(TaskSchema.Owner, p_objText.Get("Owner") ?? p_objItem.m_strMailbox);
            p_objItem.Set(TaskSchema.Companies, new StringList(p_objText.GetList("Companies")));
            p_objItem.Set(TaskSchema.Contacts, new StringList(p_objText.GetList("Contacts")));
            p_objItem.Set(TaskSchema.Recurrence, l_objRecurrence);
            p_objItem.Set(TaskSchema.IsRecurring, l_objRecurrence != null);
            p_objItem.Set(TaskSchema.IsTeamTask, p_objText.GetBool("IsTeamTask", false));
            p_objItem.Set(TaskSchema.IsAssignmentEditable, true);
            // ChangeCount, Mode, DelegationState and IsAssignmentEditable are fixed values in this
            // stub. The real service derives them from the task's edit and assignment history.
            p_objItem.Set(TaskSchema.ChangeCount, 1);
            p_objItem.Set(TaskSchema.Mode, TaskMode.Normal);
            p_objItem.Set(TaskSchema.DelegationState, TaskDelegationState.NoMatch);
            p_objItem.Set(TaskSchema.Delegator, p_objText.Get("Delegator"));
        }

        /// <summary>Journal entries: EWS has no typed properties for them; their values are the PSETID_Log properties.</summary>
        private static void FillJournal(Item p_objItem, TextItemFile p_objText)
        {
            DateTime l_objStart = p_objText.GetDate("Start") ?? (DateTime)p_objItem.m_objBag[ItemSchema.DateTimeCreated.Key];
            int l_iDuration = p_objText.GetInt("Duration") ?? (p_objText.GetDate("End").HasValue ? (int)(p_objText.GetDate("End").Value - l_objStart).TotalMinutes : 0);
            string l_strType = p_objText.Get("Type") ?? p_objText.Get("EntryType") ?? "Phone call";
            p_objItem.m_objBag[new ExtendedPropertyDefinition(PSETID_Log, 0x8700, MapiPropertyType.String).Key] = l_strType;
            p_objItem.m_objBag[new ExtendedPropertyDefinition(PSETID_Log, 0x8712, MapiPropertyType.String).Key] = l_strType;
            p_objItem.m_objBag[new ExtendedPropertyDefinition(PSETID_Log, 0x8706, MapiPropertyType.SystemTime).Key] = l_objStart;
            p_objItem.m_objBag[new ExtendedPropertyDefinition(PSETID_Log, 0x8708, MapiPropertyType.SystemTime).Key] = l_objStart.AddMinutes(l_iDuration);
            p_objItem.m_objBag[new ExtendedPropertyDefinition(PSETID_Log, 0x8707, MapiPropertyType.Integer).Key] = l_iDuration;
            string l_strCompanies = string.Join(", ", p_objText.GetList("Companies"));
            if (l_strCompanies.Length > 0)
                p_objItem.m_objBag[new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Common, 0x8539, MapiPropertyType.StringArray).Key] = p_objText.GetList("Companies").ToArray();
            string l_strContacts = string.Join(", ", p_objText.GetList("Contacts"));
            if (l_strContacts.Length > 0)
                p_objItem.m_objBag[new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Common, 0x853A, MapiPropertyType.StringArray).Key] = p_objText.GetList("Contacts").ToArray();
        }

        /// <summary>Sticky notes: the colour is PSETID_Note 0x8B00 (0 blue, 1 green, 2 pink, 3 yellow, 4 white).</summary>
        private static void FillNote(Item p_objItem, TextItemFile p_objText)
        {
            string[] l_arrColours = { "Blue", "Green", "Pink", "Yellow", "White" };
            string l_strColour = p_objText.Get("Color") ?? p_objText.Get("Colour") ?? "Yellow";
            int l_iColour = Array.FindIndex(l_arrColours, c => c.Equals(l_strColour, StringComparison.OrdinalIgnoreCase));
            p_objItem.m_objBag[new ExtendedPropertyDefinition(PSETID_Note, 0x8B00, MapiPropertyType.Integer).Key] = l_iColour < 0 ? 3 : l_iColour;
        }

        #endregion

        #region Recurrence

        /// <summary>
        /// Reads "Recurrence: Daily|Weekly|Monthly|RelativeMonthly|Yearly|RelativeYearly" with RecurrenceInterval,
        /// RecurrenceDays (weekly), RecurrenceDayOfMonth, RecurrenceDay + RecurrenceWeek (relative), RecurrenceMonth,
        /// RecurrenceStart and RecurrenceEnd or RecurrenceCount; missing values follow the start date.
        /// </summary>
        internal static Recurrence ReadRecurrence(TextItemFile p_objText, DateTime p_objStart)
        {
            string l_strKind = p_objText.Get("Recurrence");
            if (string.IsNullOrEmpty(l_strKind) || l_strKind.Equals("None", StringComparison.OrdinalIgnoreCase))
                return null;
            DateTime l_objStart = (p_objText.GetDate("RecurrenceStart") ?? p_objStart).Date;
            int l_iInterval = Math.Max(1, p_objText.GetInt("RecurrenceInterval") ?? 1);
            int l_iDayOfMonth = p_objText.GetInt("RecurrenceDayOfMonth") ?? l_objStart.Day;
            Month l_objMonth = ParseEnum(p_objText.Get("RecurrenceMonth"), (Month)l_objStart.Month);
            DayOfTheWeek l_objDay = ParseEnum(p_objText.Get("RecurrenceDay"), (DayOfTheWeek)(int)l_objStart.DayOfWeek);
            DayOfTheWeekIndex l_objWeek = ParseEnum(p_objText.Get("RecurrenceWeek"), (DayOfTheWeekIndex)Math.Min(4, (l_objStart.Day - 1) / 7));
            Recurrence l_objRecurrence;
            switch (l_strKind.Trim().ToLowerInvariant())
            {
                case "daily":
                    l_objRecurrence = new Recurrence.DailyPattern(l_objStart, l_iInterval);
                    break;
                case "weekly":
                    List<DayOfTheWeek> l_objDays = p_objText.GetList("RecurrenceDays").Select(d => ParseEnum(d, l_objDay)).ToList();
                    if (l_objDays.Count == 0)
                        l_objDays.Add((DayOfTheWeek)(int)l_objStart.DayOfWeek);
                    l_objRecurrence = new Recurrence.WeeklyPattern(l_objStart, l_iInterval, l_objDays.ToArray());
                    break;
                case "monthly":
                    l_objRecurrence = new Recurrence.MonthlyPattern(l_objStart, l_iInterval, l_iDayOfMonth);
                    break;
                case "relativemonthly":
                    l_objRecurrence = new Recurrence.RelativeMonthlyPattern(l_objStart, l_iInterval, l_objDay, l_objWeek);
                    break;
                case "yearly":
                    l_objRecurrence = new Recurrence.YearlyPattern(l_objStart, l_objMonth, l_iDayOfMonth);
                    break;
                case "relativeyearly":
                    l_objRecurrence = new Recurrence.RelativeYearlyPattern(l_objStart, l_objMonth, l_objDay, l_objWeek);
                    break;
                default:
                    return null;
            }
            DateTime? l_objEnd = p_objText.GetDate("RecurrenceEnd");
            int? l_iCount = p_objText.GetInt("RecurrenceCount");
            if (l_objEnd.HasValue)
                l_objRecurrence.EndDate = l_objEnd.Value.Date;
            else if (l_iCount.HasValue && l_iCount.Value > 0)
                l_objRecurrence.NumberOfOccurrences = l_iCount.Value;
            return l_objRecurrence;
        }

        #endregion

        #region Helpers

        private static AttendeeCollection Attendees(TextItemFile p_objText, params string[] p_arrKeys)
        {
            AttendeeCollection l_objResult = new AttendeeCollection();
            foreach (string l_strKey in p_arrKeys)
                foreach (string l_strLine in p_objText.GetAll(l_strKey))
                    foreach (string l_strPart in l_strLine.Split(';'))
                    {
                        EmailAddress l_objAddress = EmailAddress.Parse(l_strPart);
                        if (l_objAddress != null)
                            l_objResult.Add(new Attendee(l_objAddress.Name, l_objAddress.Address) { RoutingType = "SMTP", MailboxType = MailboxType.Mailbox, ResponseType = MeetingResponseType.Unknown });
                    }
            return l_objResult;
        }

        private static EmailAddressCollection AddressList(TextItemFile p_objText, string p_strKey)
        {
            EmailAddressCollection l_objResult = new EmailAddressCollection();
            foreach (string l_strLine in p_objText.GetAll(p_strKey))
                foreach (string l_strPart in l_strLine.Split(';'))
                    l_objResult.InternalAdd(EmailAddress.Parse(l_strPart));
            return l_objResult;
        }

        private static IEnumerable<string> SplitList(string p_strValue)
        {
            if (string.IsNullOrEmpty(p_strValue))
                return new string[0];
            return p_strValue.Split(',', ';').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        internal static T ParseEnum<T>(string p_strValue, T p_objDefault) where T : struct
        {
            T l_objValue;
            if (!string.IsNullOrEmpty(p_strValue) && Enum.TryParse(p_strValue.Replace(" ", ""), true, out l_objValue) && Enum.IsDefined(typeof(T), l_objValue))
                return l_objValue;
            return p_objDefault;
        }

        internal static string Hash(string p_strText)
        {
            using (MD5 l_objMd5 = MD5.Create())
                return Convert.ToBase64String(l_objMd5.ComputeHash(Encoding.UTF8.GetBytes(p_strText ?? "")));
        }

        internal static string HexHash(string p_strText)
        {
            using (MD5 l_objMd5 = MD5.Create())
                return BitConverter.ToString(l_objMd5.ComputeHash(Encoding.UTF8.GetBytes(p_strText ?? ""))).Replace("-", "");
        }

        /// <summary>"0x3a43" -> "0x3A43"; "Address:0x80e9" -> "Address:0x80E9"; "{guid}:Name" stays.</summary>
        private static string NormalizeKey(string p_strKey)
        {
            ExtendedPropertyDefinition l_objDefinition = DefinitionOfKey(p_strKey);
            return l_objDefinition == null ? p_strKey : l_objDefinition.Key;
        }

        /// <summary>The extended property definition a bag key stands for (see ExtendedPropertyDefinition.Key).</summary>
        internal static ExtendedPropertyDefinition DefinitionOfKey(string p_strKey)
        {
            try
            {
                if (p_strKey.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && !p_strKey.Contains(":"))
                    return new ExtendedPropertyDefinition(int.Parse(p_strKey.Substring(2), NumberStyles.HexNumber), MapiPropertyType.String);
                int l_iColon = p_strKey.LastIndexOf(':');
                if (l_iColon < 0)
                    return null;
                string l_strSet = p_strKey.Substring(0, l_iColon);
                string l_strName = p_strKey.Substring(l_iColon + 1);
                int? l_iId = l_strName.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? (int?)int.Parse(l_strName.Substring(2), NumberStyles.HexNumber) : null;
                if (l_strSet.StartsWith("{"))
                {
                    Guid l_objGuid = new Guid(l_strSet);
                    return l_iId.HasValue ? new ExtendedPropertyDefinition(l_objGuid, l_iId.Value, MapiPropertyType.String) : new ExtendedPropertyDefinition(l_objGuid, l_strName, MapiPropertyType.String);
                }
                DefaultExtendedPropertySet l_objSet = (DefaultExtendedPropertySet)Enum.Parse(typeof(DefaultExtendedPropertySet), l_strSet, true);
                return l_iId.HasValue ? new ExtendedPropertyDefinition(l_objSet, l_iId.Value, MapiPropertyType.String) : new ExtendedPropertyDefinition(l_objSet, l_strName, MapiPropertyType.String);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The vCard the service gives as the MIME content of a contact.</summary>
        private static string ToVCard(Item p_objItem, TextItemFile p_objText)
        {
            Func<string, string> l_objEscape = s => (s ?? "").Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;").Replace("\r\n", "\\n").Replace("\n", "\\n");
            StringBuilder l_objCard = new StringBuilder();
            CompleteName l_objName = (CompleteName)p_objItem.m_objBag[ContactSchema.CompleteName.Key];
            l_objCard.Append("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            l_objCard.Append("N:" + l_objEscape(l_objName.Surname) + ";" + l_objEscape(l_objName.GivenName) + ";" + l_objEscape(l_objName.MiddleName) + ";" + l_objEscape(l_objName.Title) + ";" + l_objEscape(l_objName.Suffix) + "\r\n");
            l_objCard.Append("FN:" + l_objEscape(l_objName.FullName) + "\r\n");
            string l_strCompany = p_objItem.m_objBag[ContactSchema.CompanyName.Key] as string;
            if (!string.IsNullOrEmpty(l_strCompany))
                l_objCard.Append("ORG:" + l_objEscape(l_strCompany) + ";" + l_objEscape(p_objItem.m_objBag[ContactSchema.Department.Key] as string) + "\r\n");
            string l_strJob = p_objItem.m_objBag[ContactSchema.JobTitle.Key] as string;
            if (!string.IsNullOrEmpty(l_strJob))
                l_objCard.Append("TITLE:" + l_objEscape(l_strJob) + "\r\n");
            foreach (EmailAddressEntry l_objEmail in (EmailAddressDictionary)p_objItem.m_objBag[ContactSchema.EmailAddresses.Key])
                l_objCard.Append("EMAIL;TYPE=INTERNET:" + l_objEmail.EmailAddress.Address + "\r\n");
            foreach (PhoneNumberEntry l_objPhone in (PhoneNumberDictionary)p_objItem.m_objBag[ContactSchema.PhoneNumbers.Key])
            {
                string l_strType = l_objPhone.Key.ToString().StartsWith("Home") ? "HOME" : l_objPhone.Key == PhoneNumberKey.MobilePhone ? "CELL" : "WORK";
                if (l_objPhone.Key.ToString().EndsWith("Fax")) l_strType += ",FAX";
                l_objCard.Append("TEL;TYPE=" + l_strType + ":" + l_objPhone.PhoneNumber + "\r\n");
            }
            foreach (PhysicalAddressEntry l_objAddress in (PhysicalAddressDictionary)p_objItem.m_objBag[ContactSchema.PhysicalAddresses.Key])
                l_objCard.Append("ADR;TYPE=" + (l_objAddress.Key == PhysicalAddressKey.Business ? "WORK" : l_objAddress.Key.ToString().ToUpperInvariant()) + ":;;"
                    + l_objEscape(l_objAddress.Street) + ";" + l_objEscape(l_objAddress.City) + ";" + l_objEscape(l_objAddress.State) + ";"
                    + l_objEscape(l_objAddress.PostalCode) + ";" + l_objEscape(l_objAddress.CountryOrRegion) + "\r\n");
            DateTime? l_objBirthday = p_objItem.m_objBag[ContactSchema.Birthday.Key] as DateTime?;
            if (l_objBirthday.HasValue)
                l_objCard.Append("BDAY:" + l_objBirthday.Value.ToString("yyyy-MM-dd") + "\r\n");
            if (!string.IsNullOrEmpty(p_objText.Body))
                l_objCard.Append("NOTE:" + l_objEscape(p_objText.Body) + "\r\n");
            l_objCard.Append("END:VCARD\r\n");
            return l_objCard.ToString();
        }

        /// <summary>The iCalendar the service gives as the MIME content of an appointment.</summary>
        private static string ToICalendar(Item p_objItem, TextItemFile p_objText, Recurrence p_objRecurrence)
        {
            Func<string, string> l_objEscape = s => (s ?? "").Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;").Replace("\r\n", "\\n").Replace("\n", "\\n");
            Func<DateTime, string> l_objTime = d => d.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
            Dictionary<string, object> l_objBag = p_objItem.m_objBag;
            StringBuilder l_objCal = new StringBuilder();
            l_objCal.Append("BEGIN:VCALENDAR\r\nMETHOD:PUBLISH\r\nPRODID:Microsoft Exchange Server 2010\r\nVERSION:2.0\r\nBEGIN:VEVENT\r\n");
            l_objCal.Append("UID:" + l_objBag[AppointmentSchema.ICalUid.Key] + "\r\n");
            l_objCal.Append("SUMMARY:" + l_objEscape(l_objBag[ItemSchema.Subject.Key] as string) + "\r\n");
            if ((bool)l_objBag[AppointmentSchema.IsAllDayEvent.Key])
            {
                l_objCal.Append("DTSTART;VALUE=DATE:" + ((DateTime)l_objBag[AppointmentSchema.Start.Key]).ToString("yyyyMMdd") + "\r\n");
                l_objCal.Append("DTEND;VALUE=DATE:" + ((DateTime)l_objBag[AppointmentSchema.End.Key]).ToString("yyyyMMdd") + "\r\n");
            }
            else
            {
                l_objCal.Append("DTSTART:" + l_objTime((DateTime)l_objBag[AppointmentSchema.Start.Key]) + "\r\n");
                l_objCal.Append("DTEND:" + l_objTime((DateTime)l_objBag[AppointmentSchema.End.Key]) + "\r\n");
            }
            l_objCal.Append("DTSTAMP:" + l_objTime((DateTime)l_objBag[ItemSchema.DateTimeCreated.Key]) + "\r\n");
            if (!string.IsNullOrEmpty(l_objBag[AppointmentSchema.Location.Key] as string))
                l_objCal.Append("LOCATION:" + l_objEscape((string)l_objBag[AppointmentSchema.Location.Key]) + "\r\n");
            EmailAddress l_objOrganizer = (EmailAddress)l_objBag[AppointmentSchema.Organizer.Key];
            l_objCal.Append("ORGANIZER;CN=\"" + (l_objOrganizer.Name ?? l_objOrganizer.Address) + "\":mailto:" + l_objOrganizer.Address + "\r\n");
            foreach (Attendee l_objAttendee in (AttendeeCollection)l_objBag[AppointmentSchema.RequiredAttendees.Key])
                l_objCal.Append("ATTENDEE;ROLE=REQ-PARTICIPANT;CN=\"" + (l_objAttendee.Name ?? l_objAttendee.Address) + "\":mailto:" + l_objAttendee.Address + "\r\n");
            foreach (Attendee l_objAttendee in (AttendeeCollection)l_objBag[AppointmentSchema.OptionalAttendees.Key])
                l_objCal.Append("ATTENDEE;ROLE=OPT-PARTICIPANT;CN=\"" + (l_objAttendee.Name ?? l_objAttendee.Address) + "\":mailto:" + l_objAttendee.Address + "\r\n");
            if (p_objRecurrence != null)
            {
                string[] l_arrDays = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
                Func<DayOfTheWeek, string> l_objDay = d => (int)d < 7 ? l_arrDays[(int)d] : d == DayOfTheWeek.Weekday ? "MO,TU,WE,TH,FR" : d == DayOfTheWeek.WeekendDay ? "SA,SU" : "SU,MO,TU,WE,TH,FR,SA";
                Func<DayOfTheWeekIndex, string> l_objIndex = i => i == DayOfTheWeekIndex.Last ? "-1" : ((int)i + 1).ToString();
                string l_strRule;
                if (p_objRecurrence is Recurrence.DailyPattern)
                    l_strRule = "FREQ=DAILY;INTERVAL=" + ((Recurrence.DailyPattern)p_objRecurrence).Interval;
                else if (p_objRecurrence is Recurrence.WeeklyPattern)
                    l_strRule = "FREQ=WEEKLY;INTERVAL=" + ((Recurrence.WeeklyPattern)p_objRecurrence).Interval + ";BYDAY=" + string.Join(",", ((Recurrence.WeeklyPattern)p_objRecurrence).DaysOfTheWeek.Select(l_objDay));
                else if (p_objRecurrence is Recurrence.MonthlyPattern)
                    l_strRule = "FREQ=MONTHLY;INTERVAL=" + ((Recurrence.MonthlyPattern)p_objRecurrence).Interval + ";BYMONTHDAY=" + ((Recurrence.MonthlyPattern)p_objRecurrence).DayOfMonth;
                else if (p_objRecurrence is Recurrence.RelativeMonthlyPattern)
                {
                    Recurrence.RelativeMonthlyPattern l_objPattern = (Recurrence.RelativeMonthlyPattern)p_objRecurrence;
                    l_strRule = "FREQ=MONTHLY;INTERVAL=" + l_objPattern.Interval + ";BYDAY=" + l_objDay(l_objPattern.DayOfTheWeek) + ";BYSETPOS=" + l_objIndex(l_objPattern.DayOfTheWeekIndex);
                }
                else if (p_objRecurrence is Recurrence.YearlyPattern)
                    l_strRule = "FREQ=YEARLY;BYMONTH=" + (int)((Recurrence.YearlyPattern)p_objRecurrence).Month + ";BYMONTHDAY=" + ((Recurrence.YearlyPattern)p_objRecurrence).DayOfMonth;
                else
                {
                    Recurrence.RelativeYearlyPattern l_objPattern = (Recurrence.RelativeYearlyPattern)p_objRecurrence;
                    l_strRule = "FREQ=YEARLY;BYMONTH=" + (int)l_objPattern.Month + ";BYDAY=" + l_objDay(l_objPattern.DayOfTheWeek) + ";BYSETPOS=" + l_objIndex(l_objPattern.DayOfTheWeekIndex);
                }
                if (p_objRecurrence.NumberOfOccurrences.HasValue)
                    l_strRule += ";COUNT=" + p_objRecurrence.NumberOfOccurrences.Value;
                else if (p_objRecurrence.EndDate.HasValue)
                    l_strRule += ";UNTIL=" + p_objRecurrence.EndDate.Value.ToString("yyyyMMdd");
                l_objCal.Append("RRULE:" + l_strRule + "\r\n");
            }
            if (!string.IsNullOrEmpty(p_objText.Body))
                l_objCal.Append("DESCRIPTION:" + l_objEscape(p_objText.Body) + "\r\n");
            l_objCal.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            return l_objCal.ToString();
        }

        #endregion
    }
}
