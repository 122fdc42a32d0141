/*
 * Drives the vCard writer plug-in as the export application does: it is created through
 * WriterPlugin with the VCard subtype and a fresh destination folder, then ContactItem and
 * DistListItem objects are fed to AddItem one at a time. Each test reads back the .vcf files left
 * on disk and checks their lines, which pins down the property syntax, the folder-to-directory
 * mapping and the file naming. Folders come from ContactsFolder, and their path decides the
 * subdirectory under the destination. Later AddItem calls see what earlier ones wrote, and the
 * duplicate-name and single-file cases rely on that.
 */
using System;
using System.IO;
using System.Linq;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using Office365Export.Tests.MSG;

namespace Office365Export.Tests.VCard
{
    /// <summary>The vCard writer plug-in as AppManager drives it (contacts and groups in MSG mode).</summary>
    public class VCardWriterTests
    {
        /// <summary>
        /// Builds a folder whose id and owner fields are fixed test values. The path is passed once
        /// without its leading backslash and then stored raw in m_folderPath; output for
        /// \\Contacts\\Friends lands in Contacts/Friends under the destination, as the second test
        /// checks.
        /// </summary>
        private static Folder ContactsFolder(string p_strId, string p_strPath)
        {
            Folder objFolder = new Folder(new FolderID("O365", "user@contoso.com", p_strId), "user@contoso.com", "root", p_strPath.TrimStart('\\'));
            objFolder.m_folderPath = p_strPath;
            return objFolder;
        }

        private static string[] Lines(string p_strFile)
        {
            // Checking existence first means a missing output fails with its path in the message,
            // rather than with a FileNotFoundException from ReadAllLines.
            Assert.True(File.Exists(p_strFile), "missing " + p_strFile);
            return File.ReadAllLines(p_strFile);
        }

        [Fact]
        public void VCardWriter_WritesContactsAndGroup_ThroughWriterManager()
        {
            string strDest = WriterPlugin.NewFolder("vcfdest");
            // AppManager.InitializeWriter for MSG: GetVCardWriter with subtype VCard and the destination folder
            IWriter objWriter = WriterPlugin.Create("VCard", WriterSubTypes.VCard, strDest);
            Assert.NotNull(objWriter);
            Folder objFolder = ContactsFolder("F-Contacts", "\\Contacts");

            ContactItem objErin = new ContactItem();
            objErin.FirstName = "Erin";
            objErin.LastName = "Fox";
            objErin.FullName = "Erin Fox";
            objErin.CompanyName = "Fabrikam";
            objErin.Department = "Sales";
            objErin.BusinessAddressStreet = "1 Main St";
            objErin.BusinessAddressCity = "Seattle";
            objErin.BusinessAddressPostalCode = "98101";
            objErin.BusinessAddressCountry = "USA";
            objErin.BusinessTelephoneNumber = "+1 555 0100";
            objErin.MobileTelephoneNumber = "+1 555 0199";
            objErin.Email1Address = "erin@fabrikam.com";
            objErin.Birthday = new DateTime(1985, 4, 12);
            // AddItem returns true on success, and the file is named from
            // DestinationFileNameWithoutExtension plus .vcf inside the folder's subdirectory.
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objErin, DestinationFileNameWithoutExtension = "Erin Fox" }));

            ContactItem objBob = new ContactItem();
            objBob.FirstName = "Bob";
            objBob.LastName = "Jones";
            objBob.FullName = "Bob Jones";
            objBob.HomeAddressStreet = "9 Elm Rd";
            objBob.HomeAddressCity = "Leeds";
            objBob.HomeTelephoneNumber = "+44 113 000";
            objBob.Email1Address = "bob@contoso.com";
            objBob.Email2Address = "bob.jones@home.example";
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objBob, DestinationFileNameWithoutExtension = "Bob Jones" }));

            DistListItem objGroup = new DistListItem();
            objGroup.DLName = "Project Team";
            objGroup.FileAs = "Project Team";
            objGroup.Members.Add(new DistListEntry { Name = "Erin Fox", EmailID = "erin@fabrikam.com" });
            objGroup.Members.Add(new DistListEntry { Name = "Bob Jones", EmailID = "bob@contoso.com" });
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objGroup, DestinationFileNameWithoutExtension = "Project Team" }));

            string[] strErin = Lines(Path.Combine(strDest, "Contacts", "Erin Fox.vcf"));
            Assert.Equal("BEGIN:VCARD", strErin.First());
            // Name and full name are written quoted-printable with a UTF-8 charset, and N puts the
            // last name before the first: Fox;Erin followed by three empty fields.
            Assert.Contains("N;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:Fox;Erin;;;", strErin);
            Assert.Contains("FN;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:Erin Fox", strErin);
            // Company and department share one ORG line, separated by a semicolon.
            Assert.Contains("ORG;CHARSET=utf-8:Fabrikam;Sales", strErin);
            Assert.Contains(strErin, l => l.StartsWith("ADR;WORK") && l.Contains("1 Main St") && l.Contains("Seattle") && l.Contains("98101") && l.Contains("USA"));
            Assert.Contains(strErin, l => l.StartsWith("TEL;WORK;VOICE") && l.EndsWith(":+1 555 0100"));
            Assert.Contains(strErin, l => l.StartsWith("TEL;CELL;VOICE") && l.EndsWith(":+1 555 0199"));
            Assert.Contains(strErin, l => l.StartsWith("EMAIL;PREF;INTERNET") && l.EndsWith(":erin@fabrikam.com"));
            // The birthday is written as yyyyMMdd with no separators, so 12 April 1985 becomes
            // 19850412.
            Assert.Contains("BDAY:19850412", strErin);
            // Only the last non-empty line is compared, since the file may end with a blank line.
            Assert.Equal("END:VCARD", strErin.Last(l => l.Length > 0));

            string[] strBob = Lines(Path.Combine(strDest, "Contacts", "Bob Jones.vcf"));
            // Home address fields follow two empty leading components, with street first and then
            // city.
            Assert.Contains(strBob, l => l.StartsWith("ADR;HOME") && l.Contains(":;;9 Elm Rd;Leeds;"));
            Assert.Contains(strBob, l => l.StartsWith("TEL;HOME;VOICE") && l.EndsWith(":+44 113 000"));
            Assert.Contains(strBob, l => l.EndsWith(":bob.jones@home.example"));
            // Bob has no birthday or anniversary set, so neither property may appear in his card.
            Assert.DoesNotContain(strBob, l => l.StartsWith("BDAY") || l.StartsWith("X-MS-ANNIVERSARY"));

            string[] strGroup = Lines(Path.Combine(strDest, "Contacts", "Project Team.vcf"));
            // A group is written as one card per member in a single file, so two members give two
            // BEGIN:VCARD lines.
            Assert.Equal(2, strGroup.Count(l => l == "BEGIN:VCARD"));
            // Each member card has an empty surname with the member's name in the second N
            // component, and carries the member's address as the preferred email.
            Assert.Contains("N;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:;Erin Fox;", strGroup);
            Assert.Contains("EMAIL;PREF;INTERNET;CHARSET=utf-8:bob@contoso.com;", strGroup);
        }

        [Fact]
        public void VCardWriter_SecondFolderAndSameName_GetTheirOwnFiles()
        {
            string strDest = WriterPlugin.NewFolder("vcfdest");
            IWriter objWriter = WriterPlugin.Create("VCard", WriterSubTypes.VCard, strDest);
            Folder objContacts = ContactsFolder("F1", "\\Contacts");
            Folder objFriends = ContactsFolder("F2", "\\Contacts\\Friends");
            ContactItem objContact = new ContactItem { FirstName = "Ann", FullName = "Ann" };
            Assert.True(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objContact, DestinationFileNameWithoutExtension = "Ann" }));
            // Adding the same name twice to one folder does not overwrite the first file; the
            // second copy gets a (1) suffix before the extension.
            Assert.True(objWriter.AddItem(objContacts, new CreateParams { objGenericMsgItem = objContact, DestinationFileNameWithoutExtension = "Ann" }));
            Assert.True(objWriter.AddItem(objFriends, new CreateParams { objGenericMsgItem = objContact, DestinationFileNameWithoutExtension = "Ann" }));
            Assert.True(File.Exists(Path.Combine(strDest, "Contacts", "Ann.vcf")));
            Assert.True(File.Exists(Path.Combine(strDest, "Contacts", "Ann(1).vcf")));
            Assert.True(File.Exists(Path.Combine(strDest, "Contacts", "Friends", "Ann.vcf")));

            // all the contacts in one vcf: a vcf already in the folder is left alone
            string strSingle = WriterPlugin.NewFolder("vcfsingle");
            // An empty unrelated vcf is placed in the folder first, to show the writer leaves
            // other files already there untouched.
            File.WriteAllText(Path.Combine(strSingle, "a-other.vcf"), "");
            objWriter = WriterPlugin.Create("VCard", WriterSubTypes.VCard, strDest);
            // Setting m_DestinationPath on CreateParamsEx sends output to that folder instead of
            // the writer's destination, and reusing the same name appends a second card to All.vcf
            // rather than creating All(1).vcf.
            CreateParamsEx objAll = new CreateParamsEx { objGenericMsgItem = objContact, DestinationFileNameWithoutExtension = "All", m_DestinationPath = strSingle };
            Assert.True(objWriter.AddItem(objContacts, objAll));
            Assert.True(objWriter.AddItem(objContacts, objAll));
            Assert.Equal("", File.ReadAllText(Path.Combine(strSingle, "a-other.vcf")));
            Assert.Equal(2, Lines(Path.Combine(strSingle, "All.vcf")).Count(l => l == "BEGIN:VCARD"));
        }

        [Fact]
        public void VCardWriter_EmptyGroupOrOtherItem_IsRefused()
        {
            string strDest = WriterPlugin.NewFolder("vcfdest");
            IWriter objWriter = WriterPlugin.Create("VCard", WriterSubTypes.VCard, strDest);
            Folder objFolder = ContactsFolder("F1", "\\Contacts");
            // A group with no members and an item that is neither a contact nor a group are both
            // refused with false.
            Assert.False(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = new DistListItem { FileAs = "Empty" } }));
            Assert.False(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = new TaskItem { Subject = "t" } }));
            // Searching every subdirectory confirms that refused items leave no partial file
            // behind.
            Assert.Empty(Directory.GetFiles(strDest, "*.vcf", SearchOption.AllDirectories));
        }
    }
}
