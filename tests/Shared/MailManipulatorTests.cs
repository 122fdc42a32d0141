/*
 * Checks MailManipulator. convertEmailItemToEml must write a Mail to an .eml file that MimeKit
 * parses back field by field. GetMD5Value must give a 32-character hash that changes with the
 * subject, body, attachment name or a single non-ASCII letter. MakeMail builds the same sample on
 * each call, so only the field under test differs. The EML tests write to a unique temporary path
 * and delete it in finally even when an assertion fails.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using MimeKit;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Office365Export.Tests.Shared
{
    public class MailManipulatorTests
    {
        /// <summary>
        /// A fresh Mail on each call: one bare To address, one name-and-address pair, one CC, a
        /// CRLF body and a single ASCII text attachment.
        /// </summary>
        private static Mail MakeMail(string p_strSubject)
        {
            Mail objMail = new Mail();
            objMail.Subject = p_strSubject;
            objMail.SenderName = "Ann Sender";
            objMail.SenderEmailAddress = "ann@example.test";
            // Semicolon-separated recipients that mix a bare address with the name <address> form;
            // the EML test expects two separate mailboxes.
            objMail.To = "bob@example.test; Carl <carl@example.test>";
            objMail.CC = "dora@example.test";
            objMail.Body = "Hello Bob,\r\nthe report is attached.";
            objMail.SentOn = new DateTime(2024, 3, 5, 10, 30, 0);
            objMail.ReceivedDateTime = objMail.SentOn;
            Attachment objAttachment = new Attachment();
            objAttachment.FileName = "report.txt";
            objAttachment.AsArray = System.Text.Encoding.ASCII.GetBytes("quarterly numbers");
            objMail.Attachments.Add(objAttachment);
            return objMail;
        }

        [Fact]
        public void MailWithAttachment_WrittenToEml_ReadsBackTheSame()
        {
            string strEml = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml");
            try
            {
                Mail objMail = MakeMail("Quarterly report");
                // objMail is passed by ref, so the later Body comparison reads whatever objMail
                // refers to after the call.
                Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strEml, Path.GetTempPath()));

                MimeMessage objRead = MimeMessage.Load(strEml);
                Assert.Equal("Quarterly report", objRead.Subject);
                // Single also requires exactly one From mailbox.
                MailboxAddress objFrom = objRead.From.Mailboxes.Single();
                Assert.Equal("ann@example.test", objFrom.Address);
                Assert.Equal("Ann Sender", objFrom.Name);
                // Order is kept: the bare address first, then the named one, with the display name
                // dropped from the comparison.
                Assert.Equal(new[] { "bob@example.test", "carl@example.test" }, objRead.To.Mailboxes.Select(m => m.Address).ToArray());
                Assert.Equal("dora@example.test", objRead.Cc.Mailboxes.Single().Address);
                // Line endings are normalised on both sides and trailing newlines trimmed from the
                // parsed body, since the MIME text part may use CRLF and end with a line break.
                Assert.Equal(objMail.Body.Replace("\r\n", "\n"), objRead.TextBody.Replace("\r\n", "\n").TrimEnd('\n'));
                MimePart objPart = (MimePart)objRead.Attachments.Single();
                Assert.Equal("report.txt", objPart.FileName);
                using (MemoryStream objStream = new MemoryStream())
                {
                    // DecodeTo undoes the transfer encoding, such as base64, so the original bytes
                    // are compared.
                    objPart.Content.DecodeTo(objStream);
                    Assert.Equal("quarterly numbers", System.Text.Encoding.ASCII.GetString(objStream.ToArray()));
                }
            }
            finally
            {
                if (File.Exists(strEml))
                    File.Delete(strEml);
            }
        }

        [Fact]
        public void GetMD5Value_EqualMailsHashEqual_DifferentMailsDoNot()
        {
            MailManipulator objManipulator = new MailManipulator();
            string strFirst = objManipulator.GetMD5Value(MakeMail("Quarterly report"));
            string strSame = objManipulator.GetMD5Value(MakeMail("Quarterly report"));
            Mail objOtherBody = MakeMail("Quarterly report");
            objOtherBody.Body = "Another text.";
            Mail objOtherAttachment = MakeMail("Quarterly report");
            ((Attachment)objOtherAttachment.Attachments[0]).FileName = "other.txt";

            // 32 is the length of an MD5 digest written as hexadecimal: 16 bytes at two digits
            // each.
            Assert.Equal(32, strFirst.Length);
            // Two separate objects with equal content hash the same, so the value depends on
            // content, not identity.
            Assert.Equal(strFirst, strSame);
            Assert.NotEqual(strFirst, objManipulator.GetMD5Value(MakeMail("Annual report")));
            Assert.NotEqual(strFirst, objManipulator.GetMD5Value(objOtherBody));
            Assert.NotEqual(strFirst, objManipulator.GetMD5Value(objOtherAttachment));
            // The subjects differ in one non-ASCII letter; the hashes differ only if those letters
            // reach the hash as different bytes.
            Assert.NotEqual(objManipulator.GetMD5Value(MakeMail("Größe")), objManipulator.GetMD5Value(MakeMail("Grüße")));
        }

        [Fact]
        public void RecipientNameWithComma_WrittenToEml_StaysOneAddress()
        {
            string strEml = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml");
            try
            {
                Mail objMail = MakeMail("Quarterly report");
                // A display name that contains a comma, separated from the next recipient by a
                // semicolon.
                objMail.To = "Doe, John <john@example.test>; bob@example.test";
                Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strEml, Path.GetTempPath()));

                // The comma forces the name into quotes, and the recipients are joined with a
                // comma, the header's list separator, so the line reads as two addresses rather
                // than three.
                Assert.Contains("To: \"Doe, John\" <john@example.test>, bob@example.test", File.ReadAllText(strEml));
            }
            finally
            {
                if (File.Exists(strEml))
                    File.Delete(strEml);
            }
        }
    }
}
