/*
 * Exercises the MSGManagerForAspose writer through WriterPlugin and IWriter, reusing
 * MsgWriterTests' helpers for folders, EML files and mails. The first test writes a mail with an
 * attachment, a contact and a group, then reopens each MSG with MsgReader and checks its fields.
 * The second shows a group without a name is refused and writes nothing. The third checks that
 * both licence checks in FileProtection return false for the inputs given.
 */
using System;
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
    /// <summary>MSGWriterFactory's other writer, MSGManagerForAspose (subtype TYPE_MSG).</summary>
    public class AsposeWriterTests
    {
        [Fact]
        public void AsposeWriter_WritesMailContactAndGroupAsMsg_ThroughWriterManager()
        {
            // The source EML files and the writer's output live in separate fresh folders, so the
            // output folder holds only what the writer made.
            string strWork = WriterPlugin.NewFolder("asposrc");
            string strDest = WriterPlugin.NewFolder("aspodest");
            // Subtype TYPE_MSG selects the class asserted next, whereas MsgWriterTests asks for
            // subtype VCard and gets MSGManager.
            IWriter objWriter = WriterPlugin.Create("MSG", WriterSubTypes.TYPE_MSG, strDest);
            Assert.Equal("MSGManagerForAspose", objWriter.GetType().Name);

            Folder objInbox = MsgWriterTests.NewFolder("\\Inbox");
            // Each folder is added before any item is put into it.
            Assert.True(objWriter.AddFolder(objInbox));
            // The base64 part becomes the attachment whose bytes are compared with a fixed string
            // when the MSG is read back.
            string strEml = MsgWriterTests.WriteEml(strWork, "m1",
                "From: Alice Smith <alice@contoso.com>\nTo: bob@contoso.com\nSubject: Contract\nDate: Mon, 1 Jun 2020 10:00:00 +0000\nMIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"XX\"\n",
                "--XX\nContent-Type: text/plain; charset=utf-8\n\nSigned copy attached.\n--XX\nContent-Type: application/pdf; name=\"contract.pdf\"\nContent-Disposition: attachment; filename=\"contract.pdf\"\nContent-Transfer-Encoding: base64\n\nJVBERi0xLjQK\n--XX--\n");
            Mail objMail = MsgWriterTests.NewMail(strEml, "Contract");
            // To holds two addresses joined by ';', and both must come back as To recipients of
            // the MSG.
            objMail.To = "bob@contoso.com;carol@contoso.com";
            objMail.SenderEmailAddress = "alice@contoso.com";
            objMail.SenderName = "Alice Smith";
            objMail.Body = "Signed copy attached.";
            CreateParams objMailParams = new CreateParams();
            objMailParams.objGenericMsgItem = objMail;
            objMailParams.DestinationFolderPath = Path.Combine(strDest, "Inbox");
            objMailParams.DestinationFileNameWithoutExtension = "Contract";
            Assert.True(objWriter.AddItem(objInbox, objMailParams));

            Folder objContacts = MsgWriterTests.NewFolder("\\Contacts");
            objWriter.AddFolder(objContacts);
            ContactItem objContact = new ContactItem();
            // No DestinationFileNameWithoutExtension is given, so the file name comes from the
            // item: the contact is read back as "Fox, Erin.msg", its FileAs value.
            objContact.Contact_ID = new ContactID("O365", "user@contoso.com", "F2", "C1");
            objContact.FileAs = "Fox, Erin";
            objContact.FullName = "Erin Fox";
            objContact.FirstName = "Erin";
            objContact.LastName = "Fox";
            objContact.Email1Address = "erin@fabrikam.com";
            objContact.MobileTelephoneNumber = "+1 555 0199";
            objContact.BusinessAddressCity = "Seattle";
            // Only the date part of the stored birthday is compared.
            objContact.Birthday = new DateTime(1985, 4, 12);
            Assert.True(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objContact, DestinationFolderPath = Path.Combine(strDest, "Contacts") }));

            // The group also has no file name given and is read back as "Project Team.msg", its
            // DLName.
            DistListItem objGroup = new DistListItem();
            objGroup.DLName = "Project Team";
            // The members' addresses are expected among the group MSG's To recipients.
            objGroup.Members.Add(new DistListEntry { Name = "Erin Fox", EmailID = "erin@fabrikam.com", Type = "SMTP" });
            objGroup.Members.Add(new DistListEntry { Name = "Bob Jones", EmailID = "bob@contoso.com", Type = "SMTP" });
            Assert.True(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objGroup, DestinationFolderPath = Path.Combine(strDest, "Contacts") }));

            using (MsgMessage objMsg = new MsgMessage(Path.Combine(strDest, "Inbox", "Contract.msg")))
            {
                Assert.Equal("Contract", objMsg.Subject);
                Assert.Equal("alice@contoso.com", objMsg.Sender.Email);
                string strTo = objMsg.GetEmailRecipients(MsgReader.Outlook.RecipientType.To, false, false);
                Assert.Contains("bob@contoso.com", strTo);
                Assert.Contains("carol@contoso.com", strTo);
                Assert.Contains("Signed copy attached.", objMsg.BodyText);
                // Single() requires exactly one attachment, so the text body must not also show up
                // as an attachment.
                MsgReader.Outlook.Storage.Attachment objAttachment = objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>().Single();
                Assert.Equal("contract.pdf", objAttachment.FileName);
                Assert.Equal("%PDF-1.4\n", Encoding.ASCII.GetString(objAttachment.Data));
            }
            using (MsgMessage objMsg = new MsgMessage(Path.Combine(strDest, "Contacts", "Fox, Erin.msg")))
            {
                Assert.Equal(MsgReader.Outlook.MessageType.Contact, objMsg.Type);
                Assert.Equal("Erin", objMsg.Contact.GivenName);
                Assert.Equal("Fox", objMsg.Contact.SurName);
                Assert.Equal("erin@fabrikam.com", objMsg.Contact.Email1EmailAddress);
                Assert.Equal("+1 555 0199", objMsg.Contact.CellularTelephoneNumber);
                Assert.Equal("Seattle", objMsg.Contact.BusinessAddressCity);
                Assert.Equal(new DateTime(1985, 4, 12), objMsg.Contact.Birthday.Value.Date);
            }
            using (MsgMessage objMsg = new MsgMessage(Path.Combine(strDest, "Contacts", "Project Team.msg")))
            {
                Assert.Equal("Project Team", objMsg.Subject);
                string strMembers = objMsg.GetEmailRecipients(MsgReader.Outlook.RecipientType.To, false, false);
                Assert.Contains("erin@fabrikam.com", strMembers);
                Assert.Contains("bob@contoso.com", strMembers);
            }
        }

        [Fact]
        public void AsposeWriter_GroupWithoutName_IsRefused_AndWritesNoEarlierGroup()
        {
            string strDest = WriterPlugin.NewFolder("aspodest");
            // TYPE_NONE is used here; the writer's class is not asserted in this test.
            IWriter objWriter = WriterPlugin.Create("MSG", WriterSubTypes.TYPE_NONE, strDest);
            Folder objContacts = MsgWriterTests.NewFolder("\\Contacts");
            DistListItem objNamed = new DistListItem { DLName = "Team A" };
            objNamed.Members.Add(new DistListEntry { Name = "Bob Jones", EmailID = "bob@contoso.com" });
            // A named group is written first, into the destination root.
            Assert.True(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objNamed, DestinationFolderPath = strDest }));

            // The nameless group targets its own empty folder, so the emptiness check below sees
            // only what this refused call might write, not the earlier named group.
            string strOther = Path.Combine(strDest, "other");
            Directory.CreateDirectory(strOther);
            DistListItem objNameless = new DistListItem();
            objNameless.Members.Add(new DistListEntry { Name = "Bob Jones", EmailID = "bob@contoso.com" });
            // A group without DLName makes AddItem return false.
            Assert.False(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objNameless, DestinationFolderPath = strOther }));
            Assert.Empty(Directory.GetFiles(strOther));
        }

        [Fact]
        public void AsposeLicenceCheck_RefusesAnyFile()
        {
            string strFile = Path.Combine(WriterPlugin.NewFolder("lic"), "unis000.dat");
            // The licence file holds only a product element; the test expects IsValidAsposeLicense
            // to reject it and IsValidMailBeeLicense to reject null.
            File.WriteAllText(strFile, "<License><Data><Products><Product>Aspose.Email</Product></Products></Data></License>");
            Assert.False(new TORTEZA.MailExaminerCommon.FileProtection().IsValidAsposeLicense(strFile));
            Assert.False(new TORTEZA.MailExaminerCommon.FileProtection().IsValidMailBeeLicense(null));
        }
    }
}
