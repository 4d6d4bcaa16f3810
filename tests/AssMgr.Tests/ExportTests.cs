/*
 * Exports the seeded assets and a list grid through IAssMgr, then reads back what ExcelStandIn
 * writes: a "[Sheet] name" line for each sheet, followed by one tab-separated line per row. The
 * constructor seeds General.db, registers ExcelStandIn and creates a private output folder.
 * Dispose undoes the last two steps before the fixture's own cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommLib;
using Microsoft.Office.Interop.Excel;
using XMLParser;
using Xunit;

namespace AssMgr.Tests
{
    /// <summary>
    /// Asset report and list view export (AssMgr -> AssReport12 -> Excel stand-in, which writes the cells as text)
    /// </summary>
    public class ExportTests : GeneralDbFixture
    {
        private readonly IAssMgr _mgr;
        private readonly string _outDir = Path.Combine(Path.GetTempPath(), "AssMgrExport_" + Guid.NewGuid().ToString("N"));

        public ExportTests()
        {
            Seed();
            ExcelStandIn.Register();
            Directory.CreateDirectory(_outDir);
            _mgr = new AssMgrFactory().CreateAssMgr();
        }

        public override void Dispose()
        {
            ExcelStandIn.Unregister();
            Directory.Delete(_outDir, true);
            base.Dispose();
        }

        /// <summary>
        /// Builds the sheet description that Export takes: the sheet's name and its column headers,
        /// in order.
        /// </summary>
        private static ExportColumnAndSheetName Sheet(string name, params string[] columns)
        {
            ExportColumnAndSheetName s = new ExportColumnAndSheetName { SheetName = name };
            s.columns.AddRange(columns);
            return s;
        }

        [Fact]
        public void Export_WritesSystemSoftwareAndHotfixSheets()
        {
            Dictionary<AssetExport, ExportColumnAndSheetName> param = new Dictionary<AssetExport, ExportColumnAndSheetName>
            {
                { AssetExport.SysInfoData_With_HW_Column, Sheet("System", "Computer", "Group", "Model", "Manufacturer", "Serial", "UUID", "OS", "OS version", "BIOS", "Asset tag",
                                                                "CPU", "RAM", "Chipset", "VGA", "HDD", "ODD", "LAN", "LAN MAC", "WLAN", "WLAN MAC", "MBB", "MBB MAC", "Modem", "BT", "Battery", "Sound") },
                { AssetExport.SoftwareInfo_Column, Sheet("Software", "Computer", "Group", "Name", "Publisher", "Version", "Date") },
                { AssetExport.HotfixInfo_Column, Sheet("Hotfix", "Computer", "Group", "Program", "Hotfix", "Date") },
            };
            string file = _outDir + "\\report.xls";

            Assert.Equal(AssstExportErrorCode.OkExport, _mgr.Export(file, param, false));

            // The file is requested as report.xls but read back as report.xlsx, so the export adds
            // an x to the name.
            string[] lines = File.ReadAllLines(file + "x");
            Assert.Equal("[Sheet] System", lines[0]);
            Assert.StartsWith("Computer\tGroup\tModel", lines[1]);
            Assert.Contains("NB-0001\tSales\tOEM Notebook N4520\tOEM Computer Inc.\tNXV8TTA0014250BD4E7600\t" + UUID1, lines[2]);
            // Agent 1's two collected memory modules appear as one total in GB.
            Assert.Contains("8 GB", lines[2]);
            // A cell that holds several chipsets joins them with a backslash-n sequence in the
            // written text.
            Assert.Contains("Intel(R) 8 Series Chipset Family SATA AHCI Controller\\nIntel(R) 8 Series USB Enhanced", lines[2]);
            // Agent 2 has no group, so its group cell is empty and two tabs follow the computer
            // name.
            Assert.StartsWith("PC-0002\t\t", lines[3]);
            Assert.Contains("[Sheet] Software", lines);
            Assert.Contains("PC-0002\t\t7-Zip 9.20\tIgor Pavlov\t9.20\t20150101", lines);
            Assert.Contains("[Sheet] Hotfix", lines);
            Assert.Contains("NB-0001\tSales\tMicrosoft Office 2010\tSecurity Update for Microsoft Office 2010 (KB2553)\t20140401", lines);
        }

        [Fact]
        public void ExportListView_WritesTheGrid()
        {
            string[,] data = { { "Computer", "Result" }, { "NB-0001", "OK" } };
            Assert.Equal(AssstExportErrorCode.OkExport, _mgr.ExportListView(_outDir + "\\list.xls", "Logbook", ref data));
            // The grid fills the named sheet, and two empty sheets follow it.
            Assert.Equal(new[] { "[Sheet] Logbook", "Computer\tResult", "NB-0001\tOK", "[Sheet] Sheet2", "[Sheet] Sheet3" }, File.ReadAllLines(_outDir + "\\list.xlsx"));
        }

        [Fact]
        public void LogbookExport_WritesItsFiles()
        {
            string logDir = Path.Combine(_outDir, "log");
            Directory.CreateDirectory(logDir);
            ILogbook logbook = LogbookFactory.GetLogbookMgr(logDir);
            logbook.Insert(new LogbookEntry(new DateTime(2018, 3, 6, 9, 30, 15), UUID1, "NB-0001", LogbookAction.RenameAgent, LogbookResult.Success, new List<string> { "NB-0001" }));

            // The logbook's export reports success with its own code, not the OkExport that
            // IAssMgr returns.
            Assert.Equal(AssstExportErrorCode.AssstExportErrorSucc, logbook.Export(_outDir));

            // The file name is built from the inserted entry's time: date digits, an underscore,
            // then time digits.
            string text = File.ReadAllText(Path.Combine(_outDir, "Logbook_20180306_093015.xls"));
            Assert.Contains("NB-0001", text);
        }

        [Fact]
        public void Export_BadPathOrNoExcel_GivesItsErrorCode()
        {
            string[,] data = { { "a" } };
            Assert.Equal(AssstExportErrorCode.InvalidPath, _mgr.ExportListView(_outDir + "\\missing\\list.xls", "x", ref data));
            // A file name with no folder part is refused in the same way as one whose folder is
            // missing.
            Assert.Equal(AssstExportErrorCode.InvalidPath, _mgr.ExportListView("list.xls", "x", ref data));
            Assert.Equal(AssstExportErrorCode.InvalidPath, _mgr.Export(_outDir + "\\missing\\r.xls", new Dictionary<AssetExport, ExportColumnAndSheetName>(), false));

            ExcelStandIn.Unregister();
            Assert.False(_mgr.CheckExcelInstalled());
            // Without Excel, the export fails with its own code and writes no file.
            Assert.Equal(AssstExportErrorCode.OfficeIsNotInstalled, _mgr.ExportListView(_outDir + "\\list.xls", "x", ref data));
            Assert.False(File.Exists(_outDir + "\\list.xlsx"));

            // Registering again with version 12 maps to Excel2007. It also leaves Excel
            // registered, so Dispose can unregister it.
            ExcelStandIn.Register("12");
            Assert.Equal(ExcelVersion.Excel2007, _mgr.GetExcelVersion());
        }
    }
}
