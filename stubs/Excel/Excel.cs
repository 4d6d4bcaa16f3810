// Stand-in for Microsoft Excel COM interop (Microsoft.Office.Interop.Excel) : Excel is a host program that cannot run
// here. Only what AssReport12 calls: a workbook of worksheets of cells, kept in memory; SaveAs / SaveCopyAs write
// every sheet to the file as plain text so a report can be read back:
//     [Sheet] <name>
//     <A1>\t<B1>\t...        one line a row; a line break inside a cell is written as \n, a tab as \t, a backslash as \\
// Styles (colours, fonts, borders, widths, number formats) are accepted and ignored.
// The "Excel installed" checks of the callers read HKCR\Excel.Application and HKCR\Excel.Application.<version>:
// ExcelStandIn.Register() writes them into Mono's registry (run "mono Excel.StandIn.exe [version]" or call it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetType
    {
        xlChart = -4109,
        xlDialogSheet = -4116,
        xlExcel4IntlMacroSheet = 4,
        xlExcel4MacroSheet = 3,
        xlWorksheet = -4167,
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2,
    }

    public enum XlBorderWeight
    {
        xlHairline = 1,
        xlMedium = -4138,
        xlThick = 4,
        xlThin = 2,
    }

    public enum XlColorIndex
    {
        xlColorIndexAutomatic = -4105,
        xlColorIndexNone = -4142,
    }

    /// <summary>
    /// Set-up of the stand-in: registers Excel as installed in Mono's registry.
    /// </summary>
    public static class ExcelStandIn
    {
        /// <summary>
        /// Writes HKCR\Excel.Application and HKCR\Excel.Application.[version] (default 14 = Excel 2010, a version both AssMgr and
        /// the logbook export hand to AssReport12).
        /// </summary>
        public static void Register(string version = "14")
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("Excel.Application"))
            {
                key.SetValue(string.Empty, "Microsoft Excel Application");
            }
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("Excel.Application." + version))
            {
                key.SetValue(string.Empty, "Microsoft Excel Application");
            }
        }

        /// <summary>
        /// Removes what Register wrote.
        /// </summary>
        public static void Unregister()
        {
            foreach (string name in Registry.ClassesRoot.GetSubKeyNames().Where(n => n.StartsWith("Excel.Application", StringComparison.OrdinalIgnoreCase)))
            {
                Registry.ClassesRoot.DeleteSubKeyTree(name, false);
            }
        }

        public static int Main(string[] args)
        {
            Register(args.Length > 0 ? args[0] : "14");
            Console.WriteLine("Excel stand-in registered in HKCR (Excel.Application)");
            return 0;
        }
    }

    public interface _Application
    {
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        bool DisplayAlerts { get; set; }
        void Quit();
    }

    public class Application : _Application
    {
        private readonly Workbooks _workbooks;

        public Application()
        {
            _workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks
        {
            get { return _workbooks; }
        }

        public Workbook ActiveWorkbook
        {
            get { return _workbooks.Active; }
        }

        /// <summary>Whether Excel would ask before closing unsaved work; nothing asks here.</summary>
        public bool DisplayAlerts { get; set; }

        public void Quit()
        {
            _workbooks.Clear();
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly List<Workbook> _list = new List<Workbook>();

        internal Workbooks(Application app)
        {
        }

        internal Workbook Active { get; private set; }

        /// <summary>
        /// A new workbook with three empty worksheets, as Excel makes it.
        /// </summary>
        public Workbook Add(object Template)
        {
            // Template is ignored in this stub, so every call gives the same three-sheet workbook.
            // In Excel, Template names a template file or a sheet type that decides the new
            // workbook's sheets.
            Workbook wb = new Workbook();
            _list.Add(wb);
            Active = wb;
            return wb;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        internal void Clear()
        {
            _list.Clear();
            Active = null;
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }

    public interface _Workbook
    {
        Sheets Worksheets { get; }
        Sheets Sheets { get; }
        object ActiveSheet { get; }
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
                    object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru,
                    object TextCodepage, object TextVisualLayout, object Local);
        void SaveCopyAs(object Filename);
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public class Workbook : _Workbook
    {
        private readonly Sheets _sheets;
        private string _fullName;

        internal Workbook()
        {
            _sheets = new Sheets();
            for (int i = 1; i <= 3; i++)
            {
                _sheets.Append(new Worksheet(this, "Sheet" + i));
            }
        }

        public Sheets Worksheets
        {
            get { return _sheets; }
        }

        public Sheets Sheets
        {
            get { return _sheets; }
        }

        public object ActiveSheet
        {
            get { return _sheets.Active; }
        }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
                           object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru,
                           object TextCodepage, object TextVisualLayout, object Local)
        {
            // Only Filename is used here. FileFormat, passwords and AccessMode are ignored, while
            // Excel applies them.
            _fullName = Convert.ToString(Filename);
            Write(_fullName);
        }

        public void SaveCopyAs(object Filename)
        {
            Write(Convert.ToString(Filename));
        }

        /// <summary>
        /// SaveChanges true writes the workbook to Filename (or where it was saved) first.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // Unlike Excel, the closed workbook stays in Workbooks and is still returned by
            // ActiveWorkbook.
            if (SaveChanges is bool && (bool)SaveChanges)
            {
                string file = Filename is string ? (string)Filename : _fullName;
                if (!string.IsNullOrEmpty(file))
                {
                    Write(file);
                }
            }
        }

        private void Write(string file)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Worksheet ws in _sheets)
            {
                sb.Append("[Sheet] ").Append(ws.Name).Append('\n');
                ws.WriteText(sb);
            }
            File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
        }
    }

    public class Sheets : IEnumerable
    {
        private readonly List<Worksheet> _list = new List<Worksheet>();

        internal Worksheet Active
        {
            get { return _list.FirstOrDefault(s => s.IsSelected) ?? _list.FirstOrDefault(); }
        }

        internal void Append(Worksheet ws)
        {
            _list.Add(ws);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// 1-based index or sheet name
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Sheet")]
        public object this[object Index]
        {
            get { return get_Item(Index); }
        }

        public object get_Item(object Index)
        {
            if (Index is string)
            {
                return _list.First(s => s.Name == (string)Index);
            }
            return _list[Convert.ToInt32(Index) - 1];
        }

        /// <summary>
        /// Adds Count (default 1) worksheets before Before or after After (default: before the active sheet).
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            // Type is ignored, so asking for a chart or macro sheet still adds a worksheet, and
            // the added sheet is not made active. In Excel, Type picks the kind of sheet and the
            // new sheet becomes the active one.
            int n = Count is int ? (int)Count : 1;
            int pos;
            if (After is Worksheet)
            {
                pos = _list.IndexOf((Worksheet)After) + 1;
            }
            else if (Before is Worksheet)
            {
                pos = _list.IndexOf((Worksheet)Before);
            }
            else
            {
                pos = Math.Max(0, _list.IndexOf(Active));
            }
            Worksheet added = null;
            for (int i = 0; i < n; i++)
            {
                added = new Worksheet(null, "Sheet" + (_list.Count + 1));
                _list.Insert(pos, added);
            }
            return added;
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }

    public class Worksheet
    {
        private readonly Dictionary<long, object> _cells = new Dictionary<long, object>();

        internal Worksheet(Workbook wb, string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        internal bool IsSelected { get; private set; }

        public void Select(object Replace)
        {
            // Replace is ignored and no other sheet is deselected, so Sheets.Active keeps
            // returning the first selected sheet in list order. In Excel, Select with Replace true
            // or omitted leaves this as the only selected sheet.
            IsSelected = true;
        }

        public Range Cells
        {
            get { return new Range(this, 1, 1, int.MaxValue, int.MaxValue); }
        }

        /// <summary>
        /// "A1" or "A1:C3"
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            // Cell2 is ignored here. In Excel, a second address or range given there becomes the
            // opposite corner of the returned range.
            string[] parts = Convert.ToString(Cell1).Split(':');
            int row1, col1, row2, col2;
            ParseAddress(parts[0], out row1, out col1);
            if (parts.Length > 1)
            {
                ParseAddress(parts[1], out row2, out col2);
            }
            else
            {
                row2 = row1;
                col2 = col1;
            }
            return new Range(this, row1, col1, row2, col2);
        }

        internal object GetCell(int row, int col)
        {
            object value;
            return _cells.TryGetValue(Key(row, col), out value) ? value : null;
        }

        internal void SetCell(int row, int col, object value)
        {
            _cells[Key(row, col)] = value;
        }

        internal void WriteText(StringBuilder sb)
        {
            if (_cells.Count == 0)
            {
                return;
            }
            int maxRow = _cells.Keys.Max(k => (int)(k >> 32));
            int maxCol = _cells.Keys.Max(k => (int)(k & 0xFFFFFFFF));
            for (int r = 1; r <= maxRow; r++)
            {
                for (int c = 1; c <= maxCol; c++)
                {
                    if (c > 1)
                    {
                        sb.Append('\t');
                    }
                    object v = GetCell(r, c);
                    if (v != null)
                    {
                        sb.Append(Convert.ToString(v).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", string.Empty).Replace("\n", "\\n"));
                    }
                }
                sb.Append('\n');
            }
        }

        private static long Key(int row, int col)
        {
            return ((long)row << 32) | (uint)col;
        }

        private static void ParseAddress(string address, out int row, out int col)
        {
            int i = 0;
            col = 0;
            while (i < address.Length && char.IsLetter(address[i]))
            {
                col = col * 26 + (char.ToUpperInvariant(address[i]) - 'A' + 1);
                i++;
            }
            row = int.Parse(address.Substring(i));
        }
    }

    public class Range
    {
        private readonly Worksheet _sheet;
        private readonly int _row1, _col1, _row2, _col2;

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2)
        {
            _sheet = sheet;
            _row1 = row1;
            _col1 = col1;
            _row2 = row2;
            _col2 = col2;
            Interior = new Interior();
            Font = new Font();
        }

        /// <summary>
        /// Cells[row, col] (relative to this range): reading gives the cell's Range, assigning sets the cell's value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = _row1 + Convert.ToInt32(RowIndex) - 1;
                int c = _col1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(_sheet, r, c, r, c);
            }
            set
            {
                object v = value is Range ? ((Range)value).Value2 : value;
                _sheet.SetCell(_row1 + Convert.ToInt32(RowIndex) - 1, _col1 + Convert.ToInt32(ColumnIndex) - 1, v);
            }
        }

        /// <summary>
        /// Value of the range's first cell; setting fills every cell of the range.
        /// </summary>
        public object Value2
        {
            // For a range of more than one cell, this stub returns only the top-left value, where
            // Excel returns a two-dimensional array of all the values.
            get { return _sheet.GetCell(_row1, _col1); }
            set
            {
                // An array value is stored whole in each cell here, where Excel spreads the
                // array's elements over the range's cells.
                for (int r = _row1; r <= _row2; r++)
                {
                    for (int c = _col1; c <= _col2; c++)
                    {
                        _sheet.SetCell(r, c, value);
                    }
                }
            }
        }

        public Interior Interior { get; private set; }
        public Font Font { get; private set; }
        public object NumberFormat { get; set; }
        public object ColumnWidth { get; set; }

        public Range EntireColumn
        {
            get { return new Range(_sheet, 1, _col1, int.MaxValue, _col2); }
        }

        public object AutoFit()
        {
            return true;
        }

        public object BorderAround(object LineStyle, XlBorderWeight Weight, XlColorIndex ColorIndex, object Color)
        {
            return true;
        }
    }

    public class Interior
    {
        public object Color { get; set; }
    }

    public class Font
    {
        public object Color { get; set; }
        public object Name { get; set; }
    }
}
