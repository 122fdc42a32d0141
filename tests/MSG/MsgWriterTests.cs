/*
 * Drives the MSGManager writer the way AppManager does: WriterPlugin creates it with subtype VCard
 * and a destination, AddFolder registers each folder, AddItem writes one item per CreateParams,
 * and Release ends the run. The static helpers build folders, CRLF EML files and mails, and
 * AsposeWriterTests reuses them. Results are checked by reopening each MSG with MsgReader, by the
 * OnExportSuccess and OnExportFailure events, and by the files found on disk. Other tests cover a
 * repeated file name, a missing EML and a group, which this writer refuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using MsgMessage = MsgReader.Outlook.Storage.Message;

namespace Office365Export.Tests.MSG
{
    /// <summary>The MSG writer plug-in (MSGManager) as AppManager drives it.</summary>
    public class MsgWriterTests
    {
        /// <summary>
        /// First part of every item and folder id built here, so all test items claim the same
        /// reader.
        /// </summary>
        private const string READER = "O365";

        /// <summary>
        /// The id is built from the path, the display name drops the leading backslash, and
        /// m_folderPath keeps it; MailParams trims it again to build the output directory, e.g.
        /// "\\Inbox" becomes &lt;dest&gt;/Inbox.
        /// </summary>
        internal static Folder NewFolder(string p_strPath)
        {
            Folder objFolder = new Folder(new FolderID(READER, "user@contoso.com", "F-" + p_strPath), "user@contoso.com", "root", p_strPath.TrimStart('\\'));
            objFolder.m_folderPath = p_strPath;
            return objFolder;
        }

        /// <summary>
        /// Headers and body are written with \n and turned into CRLF, with one CRLF between them to
        /// end the header block; "Subject: x\n" plus body "one\n" becomes "Subject:
        /// x\r\n\r\none\r\n".
        /// </summary>
        internal static string WriteEml(string p_strFolder, string p_strName, string p_strHeaders, string p_strBody)
        {
            string strPath = Path.Combine(p_strFolder, p_strName + ".eml");
            File.WriteAllText(strPath, p_strHeaders.Replace("\n", "\r\n") + "\r\n" + p_strBody.Replace("\n", "\r\n"));
            return strPath;
        }

        /// <summary>
        /// Each mail gets a fresh GUID id, so two mails built from the same EML still differ; Size
        /// is the EML file length cast to int.
        /// </summary>
        internal static Mail NewMail(string p_strEml, string p_strSubject)
        {
            Mail objMail = new Mail();
            objMail.m_objMail_ID = new MailID(READER, "user@contoso.com", "F1", Guid.NewGuid().ToString());
            objMail.Subject = p_strSubject;
            objMail.m_strEMLFilePath = p_strEml;
            objMail.Size = (int)new FileInfo(p_strEml).Length;
            return objMail;
        }

        // AppManager's addMailItem: <destination>\<folder path>\<name>.msg
        private static CreateParams MailParams(string p_strDest, Folder p_objFolder, Mail p_objMail)
        {
            CreateParams objParams = new CreateParams();
            // The mail's subject becomes the file name, so two mails with one subject collide,
            // which the duplicate-name test relies on.
            objParams.objGenericMsgItem = p_objMail;
            objParams.DestinationFileNameWithoutExtension = p_objMail.Subject;
            objParams.DestinationFolderPath = Path.Combine(p_strDest, p_objFolder.m_folderPath.TrimStart('\\'));
            return objParams;
        }

        /// <summary>
        /// Existence is asserted first, so a missing output fails with its path instead of an error
        /// from MsgReader.
        /// </summary>
        private static MsgMessage Open(string p_strPath)
        {
            Assert.True(File.Exists(p_strPath), "missing " + p_strPath);
            return new MsgMessage(p_strPath);
        }

        [Fact]
        public void MsgWriter_WritesMailsAndItemsAsMsg_ThroughWriterManager()
        {
            string strWork = WriterPlugin.NewFolder("msgsrc");
            string strDest = WriterPlugin.NewFolder("msgdest");
            // AppManager.InitializeWriter for MSG: subtype VCard, the destination folder
            IWriter objWriter = WriterPlugin.Create("MSG", WriterSubTypes.VCard, strDest);
            Assert.NotNull(objWriter);
            // The concrete class is asserted so this test cannot pass against the other MSG
            // writer.
            Assert.Equal("MSGManager", objWriter.GetType().Name);
            List<ItemInfo> lstDone = new List<ItemInfo>();
            // Every successful AddItem is expected to raise this once; the six mail, contact,
            // appointment, task and journal items are counted at the end.
            objWriter.OnExportSuccess += info => lstDone.Add(info);

            Folder objInbox = NewFolder("\\Inbox");
            Assert.True(objWriter.AddFolder(objInbox));

            // The first mail is multipart with a plain-text part and a text attachment; the second
            // is HTML only and has a Cc recipient.
            string strEml1 = WriteEml(strWork, "m1",
                "From: Alice Smith <alice@contoso.com>\nTo: Bob Jones <bob@contoso.com>\nSubject: Quarterly report\nDate: Mon, 1 Jun 2020 10:00:00 +0000\nMIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"XX\"\n",
                "--XX\nContent-Type: text/plain; charset=utf-8\n\nPlease find the report attached.\n--XX\nContent-Type: text/plain; name=\"report.txt\"\nContent-Disposition: attachment; filename=\"report.txt\"\n\nrevenue 42\n--XX--\n");
            string strEml2 = WriteEml(strWork, "m2",
                "From: Carol <carol@contoso.com>\nTo: Alice Smith <alice@contoso.com>\nCc: Dan <dan@contoso.com>\nSubject: Lunch menu\nDate: Tue, 2 Jun 2020 11:00:00 +0000\nMIME-Version: 1.0\nContent-Type: text/html; charset=utf-8\n",
                "<html><body><p>Soup <b>and</b> salad</p></body></html>\n");
            Assert.True(objWriter.AddItem(objInbox, MailParams(strDest, objInbox, NewMail(strEml1, "Quarterly report"))));
            Assert.True(objWriter.AddItem(objInbox, MailParams(strDest, objInbox, NewMail(strEml2, "Lunch menu"))));

            Folder objContacts = NewFolder("\\Contacts");
            objWriter.AddFolder(objContacts);
            ContactItem objContact = new ContactItem();
            objContact.Contact_ID = new ContactID(READER, "user@contoso.com", "F2", "C1");
            objContact.Subject = "Erin Fox";
            objContact.FullName = "Erin Fox";
            objContact.CompanyName = "Fabrikam";
            objContact.Email1Address = "erin@fabrikam.com";
            objContact.BusinessTelephoneNumber = "+1 555 0100";
            CreateParams objContactParams = new CreateParams();
            objContactParams.objGenericMsgItem = objContact;
            objContactParams.DestinationFolderPath = Path.Combine(strDest, "Contacts");
            objContactParams.DestinationFileNameWithoutExtension = "Erin Fox";
            // Contact and appointment are given a temp folder and explicit names; tasks and
            // journal entries below are not.
            objContactParams.TempStorageFolderPath = strWork;
            Assert.True(objWriter.AddItem(objContacts, objContactParams));

            Folder objCalendar = NewFolder("\\Calendar");
            objWriter.AddFolder(objCalendar);
            AppointmentItem objAppointment = new AppointmentItem();
            objAppointment.Appointment_ID = new AppointmentID(READER, "user@contoso.com", "F3", "A1");
            objAppointment.Subject = "Design review";
            objAppointment.Location = "Room 4";
            // Start and End one hour apart; only the location is checked in the output.
            objAppointment.Start = new DateTime(2020, 6, 3, 9, 0, 0);
            objAppointment.End = new DateTime(2020, 6, 3, 10, 0, 0);
            CreateParams objAppointmentParams = new CreateParams();
            objAppointmentParams.objGenericMsgItem = objAppointment;
            objAppointmentParams.DestinationFolderPath = Path.Combine(strDest, "Calendar");
            objAppointmentParams.DestinationFileNameWithoutExtension = "Design review";
            objAppointmentParams.TempStorageFolderPath = strWork;
            Assert.True(objWriter.AddItem(objCalendar, objAppointmentParams));

            // AppManager's addTaskItem / addJournalItem hand only the item
            Folder objTasks = NewFolder("\\Tasks");
            objWriter.AddFolder(objTasks);
            TaskItem objTask = new TaskItem();
            objTask.Task_ID = new TaskID(READER, "user@contoso.com", "F4", "T1");
            objTask.Subject = "Send invoices";
            objTask.Body = "Before Friday";
            objTask.PercentComplete = 50;
            // With only the item given, the file still lands under <dest>/Tasks named after the
            // subject, as the reads below expect, so the writer takes the directory from the
            // folder and the name from the item.
            Assert.True(objWriter.AddItem(objTasks, new CreateParams { objGenericMsgItem = objTask }));

            Folder objJournal = NewFolder("\\Journal");
            objWriter.AddFolder(objJournal);
            JournalItem objEntry = new JournalItem();
            objEntry.Journal_ID = new JournalID(READER, "user@contoso.com", "F5", "J1");
            objEntry.Subject = "Call with Fabrikam";
            objEntry.Type = "Phone call";
            // Duration 90 is shown as "01:30:00" in the MSG body, i.e. read as 90 minutes.
            objEntry.Duration = 90;
            Assert.True(objWriter.AddItem(objJournal, new CreateParams { objGenericMsgItem = objEntry }));
            // Release is called after the last item and before any file is opened.
            objWriter.Release();

            using (MsgMessage objMsg = Open(Path.Combine(strDest, "Inbox", "Quarterly report.msg")))
            {
                Assert.Equal("Quarterly report", objMsg.Subject);
                Assert.Equal("alice@contoso.com", objMsg.Sender.Email);
                Assert.Contains("bob@contoso.com", objMsg.GetEmailRecipients(MsgReader.Outlook.RecipientType.To, false, false));
                Assert.Contains("Please find the report attached.", objMsg.BodyText);
                MsgReader.Outlook.Storage.Attachment objAttachment = objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>().Single();
                Assert.Equal("report.txt", objAttachment.FileName);
                Assert.Equal("revenue 42", Encoding.UTF8.GetString(objAttachment.Data).Trim());
            }
            using (MsgMessage objMsg = Open(Path.Combine(strDest, "Inbox", "Lunch menu.msg")))
            {
                Assert.Equal("Lunch menu", objMsg.Subject);
                Assert.Equal("carol@contoso.com", objMsg.Sender.Email);
                Assert.Contains("dan@contoso.com", objMsg.GetEmailRecipients(MsgReader.Outlook.RecipientType.Cc, false, false));
                Assert.Contains("Soup <b>and</b> salad", objMsg.BodyHtml);
            }
            // Contact and appointment fields are checked only through the HTML body the writer
            // produces.
            using (MsgMessage objMsg = Open(Path.Combine(strDest, "Contacts", "Erin Fox.msg")))
                Assert.Contains("Fabrikam", objMsg.BodyHtml);
            using (MsgMessage objMsg = Open(Path.Combine(strDest, "Calendar", "Design review.msg")))
                Assert.Contains("Room 4", objMsg.BodyHtml);
            using (MsgMessage objMsg = Open(Path.Combine(strDest, "Tasks", "Send invoices.msg")))
            {
                // The task's subject is expected as a centred heading in the HTML body.
                Assert.Contains("<h1 align=center>Send invoices</h1>", objMsg.BodyHtml);
                Assert.Contains("Before Friday", objMsg.BodyHtml);
            }
            using (MsgMessage objMsg = Open(Path.Combine(strDest, "Journal", "Call with Fabrikam.msg")))
            {
                Assert.Contains("Phone call", objMsg.BodyHtml);
                Assert.Contains("01:30:00", objMsg.BodyHtml);
            }
            // Six successes: two mails, one contact, one appointment, one task and one journal
            // entry.
            Assert.Equal(6, lstDone.Count);
            // The success info for the task carries the full path of the file written.
            Assert.Contains(lstDone, info => info.Type == ItemType.TasK && info.SavedFilePath == Path.Combine(strDest, "Tasks", "Send invoices.msg"));
        }

        [Fact]
        public void MsgWriter_SameNameTwice_KeepsBothFiles()
        {
            string strWork = WriterPlugin.NewFolder("msgsrc");
            string strDest = WriterPlugin.NewFolder("msgdest");
            IWriter objWriter = WriterPlugin.Create("MSG", WriterSubTypes.VCard, strDest);
            Folder objInbox = NewFolder("\\Inbox");
            objWriter.AddFolder(objInbox);
            string strEml = WriteEml(strWork, "m", "From: a@contoso.com\nSubject: Same\nMIME-Version: 1.0\nContent-Type: text/plain\n", "one\n");
            // The same EML and subject are added twice; both calls must succeed.
            Assert.True(objWriter.AddItem(objInbox, MailParams(strDest, objInbox, NewMail(strEml, "Same"))));
            Assert.True(objWriter.AddItem(objInbox, MailParams(strDest, objInbox, NewMail(strEml, "Same"))));
            Assert.True(File.Exists(Path.Combine(strDest, "Inbox", "Same.msg")));
            // The second file gets "(1)" before the extension instead of overwriting the first.
            Assert.True(File.Exists(Path.Combine(strDest, "Inbox", "Same(1).msg")));
        }

        [Fact]
        public void MsgWriter_MissingEml_FailsAndReportsFailure()
        {
            string strDest = WriterPlugin.NewFolder("msgdest");
            IWriter objWriter = WriterPlugin.Create("MSG", WriterSubTypes.VCard, strDest);
            List<ItemInfo> lstFailed = new List<ItemInfo>();
            // Failures are collected to check that exactly one is reported.
            objWriter.OnExportFailure += info => lstFailed.Add(info);
            Folder objInbox = NewFolder("\\Inbox");
            objWriter.AddFolder(objInbox);
            Mail objMail = new Mail();
            objMail.m_objMail_ID = new MailID(READER, "user@contoso.com", "F1", "M9");
            objMail.Subject = "Gone";
            // The EML path points to a file that was never written.
            objMail.m_strEMLFilePath = Path.Combine(strDest, "nothing.eml");
            // AddItem returns false, raises the failure event once and leaves no .msg anywhere
            // under the destination.
            Assert.False(objWriter.AddItem(objInbox, MailParams(strDest, objInbox, objMail)));
            Assert.Single(lstFailed);
            Assert.Empty(Directory.GetFiles(strDest, "*.msg", SearchOption.AllDirectories));
        }

        [Fact]
        public void MsgWriter_DistList_IsNotAnMsgItem()
        {
            // MSGManager has no distlistitem case: groups go to the vCard writer
            string strDest = WriterPlugin.NewFolder("msgdest");
            IWriter objWriter = WriterPlugin.Create("MSG", WriterSubTypes.VCard, strDest);
            Folder objContacts = NewFolder("\\Contacts");
            DistListItem objGroup = new DistListItem();
            objGroup.DLName = "Team";
            // AddItem returns false for a group, and no destination is given at all.
            Assert.False(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objGroup }));
        }
    }
}
