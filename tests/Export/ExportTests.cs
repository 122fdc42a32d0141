using System;
using System.IO;
using System.Linq;
using Office365Export.Classes;
using Office365Export.Tests.UI;
using Xunit;
using Xunit.Abstractions;

namespace Office365Export.Tests.Export
{
    [Collection("UI")]
    public class ExportTests
    {
        private readonly ITestOutputHelper m_out;
        public ExportTests(ITestOutputHelper o) { m_out = o; }

        [Fact]
        public void Pst_ExportsTheChosenFolders()
        {
            using (ExportRun objRun = new ExportRun(false))
            {
                bool bl = objRun.Start(objRun.Params(Common.Writer.PST), ExportRun.User(ExportRun.Folders(ExportRun.USER, "Inbox", "Inbox\\Projects", "Sent Items", "Calendar", "Contacts", "Tasks")));
                m_out.WriteLine("done=" + bl + " status=" + objRun.Main.m_objExportReport.lblMsg.Text + " alerts=" + string.Join("|", objRun.Alerts.Messages));
                foreach (string c in new[] { "Mails", "Calendars", "Tasks", "Contacts", "Progress" }) m_out.WriteLine(c + "=" + objRun.Cell(0, c));
                foreach (string f in Directory.GetFiles(objRun.Dest, "*", SearchOption.AllDirectories)) { m_out.WriteLine(f); }
                Assert.True(bl);
            }
        }
    }
}
