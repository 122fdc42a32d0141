// The per-folder export report AppManager keeps (Office365Export.Classes.FoldExportReport): one row per folder,
// counts added as items are written or fail, saved as CSV at the end.
using System;
using System.IO;
using Office365Export.Classes;
using Xunit;

namespace Office365Export.Tests.Export
{
    public class FoldExportReportTests
    {
        [Fact]
        public void Report_OneRowPerFolder_CountsAdded_CsvSafePaths()
        {
            // A GUID in the name keeps concurrent runs from sharing a file.
            string strFile = Path.Combine(Path.GetTempPath(), "foldreport-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                FoldExportReport objReport = new FoldExportReport(strFile);
                objReport.AddRow("F1", @"\\user@x\Inbox\", 0, 0, 0);
                // The first AddRow for an ID wins; the path and counts of the later call are
                // dropped.
                objReport.AddRow("F1", @"\\user@x\Other\", 9, 9, 9);          // a folder found again keeps its row
                // The comma in this path becomes an underscore in the CSV, and the trailing
                // backslash is removed.
                objReport.AddRow("F2", @"\\user@x\Sales, 2026\", 0, 0, 0);
                objReport.UpdateCount("F1", 0, 1, 0);                            // an item written
                objReport.UpdateCount("F1", 0, 0, 1);                            // an item failed
                // Counts add up, so F1 ends at total 2, exported 1, failed 1; GetItemCount still
                // gives 1.
                objReport.UpdateCount("F1", 2, 0, 0);                            // the folder's item count at its end
                objReport.UpdateCount("F9", 5, 5, 5);                            // an unknown folder changes nothing
                Assert.Equal(1, objReport.GetItemCount("F1"));
                // An unknown folder gives 0 rather than an error.
                Assert.Equal(0, objReport.GetItemCount("F9"));

                objReport.SaveFolderReport();
                // Rows keep the order in which they were added.
                Assert.Equal(new[] { "Folder Path,Total Items,Exported Items,Failed Items", @"\\user@x\Inbox,2,1,1", @"\\user@x\Sales_ 2026,0,0,0" },
                    File.ReadAllLines(strFile));
            }
            finally
            {
                File.Delete(strFile);
            }
        }
    }
}
