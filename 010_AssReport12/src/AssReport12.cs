/*
 * Builds Excel workbooks through COM interop from string tables and saves them to disk. Export
 * writes one worksheet per dictionary entry from jagged arrays, and ExportListView writes a single
 * sheet from a rectangular array. Both switch the thread culture to en-US, start Excel, add a
 * workbook and call WirteToSheet, which styles and fills each cell at an address built by
 * GetCellToString. They then save, and in finally they quit Excel, release COM references through
 * releaseObject and restore the culture. A failure in one cell is logged and skipped, while any
 * other failure is rethrown after alerts are turned off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using System.Drawing;
using System.Linq;
using LogMgr;
using CommLib;

namespace AssReport12
{
    public class AssReport12
    {
        /// <summary>
        /// A single static log shared by every export call in the process.
        /// </summary>
        private static LogMgr.Log _log = new LogMgr.Log("AssReport12.txt", true);

        /// <summary>
        /// 导出Excel报表函数
        /// </summary>
        /// <param name="fullpathFileName">完整文件名</param>
        /// <param name="param">设置项参数</param>
        /// <param name="isService">是否是服务客户端</param>
        /// <returns>导出结果</returns>
        public static AssstExportErrorCode Export(string fullpathFileName, Dictionary<AssetExport, ExportColumnAndSheetNameAndData> param, bool isService)
        {
            _log.WriteLog(LogLevel.INFO, "Export() Start");
            // The saved culture is put back in finally, so the thread's culture is restored even
            // when an exception escapes.
            CultureInfo oldDate = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // Both are declared null outside try so that catch and finally can tell how far setup
            // got before a failure.
            _Application oExcel = null;
            _Workbook oWorkBook = null;
            try
            {
            oExcel = new Application();
            //获取工作簿
            oWorkBook = oExcel.Workbooks.Add(Missing.Value);

            Worksheet sheet1 = (Worksheet)oExcel.ActiveWorkbook.Sheets[1];//取得sheet1
            sheet1.Select(Type.Missing);

            //循环增加sheet表
            if (param.Count > oWorkBook.Worksheets.Count)
            {
                // For example, if the new workbook has 3 sheets and param has 5 entries, addCount
                // is 2 and two sheets are appended; if param has fewer entries, the extra default
                // sheets stay empty.
                int addCount = param.Count - oWorkBook.Worksheets.Count;
                for (int i = addCount; i > 0; i--)
                {
                    // Passing the current last sheet as the After argument appends each new sheet
                    // at the end, so sheet positions line up with the order the dictionary is
                    // enumerated in.
                    oWorkBook.Worksheets.Add(Type.Missing, oWorkBook.Worksheets.get_Item(oWorkBook.Worksheets.Count), Type.Missing, XlSheetType.xlWorksheet);
                }
            }

            int sheetIndex = 0;
            foreach (var item in param)
            {
                // Worksheets is 1-based, and the pre-increment gives index 1 for the first entry.
                Worksheet owsn = oWorkBook.Worksheets.get_Item(++sheetIndex) as Worksheet;
                // This line is outside WirteToSheet's per-cell try, so an exception here (for
                // example if Excel rejects the name) propagates to the outer catch.
                owsn.Name = item.Value.SheetName;

                string[][] datas = item.Value.datas;
                WirteToSheet(ref datas, ref owsn);

                // Each sheet's COM reference is released as soon as it is filled, rather than all
                // being released at the end.
                releaseObject(owsn);
            }

            ((Worksheet)oExcel.ActiveWorkbook.Sheets[1]).Select(Type.Missing);

            // In the service case SaveCopyAs writes the file and the workbook is closed without
            // saving; otherwise SaveAs uses shared access mode and Close saves again to the same
            // path.
            if (isService)
            {
                oWorkBook.SaveCopyAs(fullpathFileName);
                oWorkBook.Close(false, Type.Missing, Type.Missing);
            }
            else
            {
                oWorkBook.SaveAs(fullpathFileName, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing,
                XlSaveAsAccessMode.xlShared, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                oWorkBook.Close(true, fullpathFileName, Type.Missing);
            }

            }
            catch
            {
                // Turning alerts off keeps the Quit in finally from stopping on a save prompt for
                // the unsaved workbook.
                if (oExcel != null) oExcel.DisplayAlerts = false;
                throw;
            }
            finally
            {
                // Quit runs before the references are released, and it is skipped when Excel never
                // started.
                if (oExcel != null) oExcel.Quit();

                releaseObject(oWorkBook);
                releaseObject(oExcel);
                Thread.CurrentThread.CurrentCulture = oldDate;
            }
            _log.WriteLog(LogLevel.INFO, "Export() End");
            // Success is the only code returned here; failures reach the caller as exceptions.
            return AssstExportErrorCode.ERROR_SUCCESS;
        }

        /// <summary>
        /// 导出ListView数据到Excel报表
        /// </summary>
        /// <param name="fullpathFileName">完整文件名</param>
        /// <param name="sheetName">sheet名字</param>
        /// <param name="listviewData">数据</param>
        /// <returns></returns>
        public static AssstExportErrorCode ExportListView(string fullpathFileName, string sheetName, ref string[,] listviewData)
        {
            _log.WriteLog(LogLevel.INFO, "ExportListView() Start");
            CultureInfo oldDate = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            _Application oExcel = null;
            _Workbook oWorkBook = null;
            Worksheet sheet1 = null;
            try
            {
            oExcel = new Application();
            //获取工作簿
            oWorkBook = oExcel.Workbooks.Add(Missing.Value);

            // The active sheet of the freshly added workbook is the one that gets renamed and
            // filled.
            sheet1 = oWorkBook.ActiveSheet as Worksheet;

            ((Worksheet)oExcel.ActiveWorkbook.Sheets[1]).Select(Type.Missing);

            sheet1.Name = sheetName;
            WirteToSheet(ref listviewData, ref sheet1);

            oWorkBook.SaveAs(fullpathFileName, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            XlSaveAsAccessMode.xlShared, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            oWorkBook.Close(true, fullpathFileName, Type.Missing);

            }
            catch
            {
                if (oExcel != null) oExcel.DisplayAlerts = false;
                throw;
            }
            finally
            {
                if (oExcel != null) oExcel.Quit();

                // sheet1 can still be null if setup failed early; releaseObject swallows the
                // resulting exception.
                releaseObject(sheet1);
                releaseObject(oWorkBook);
                releaseObject(oExcel);

                Thread.CurrentThread.CurrentCulture = oldDate;
            }
            _log.WriteLog(LogLevel.INFO, "ExportListView() End");
            return AssstExportErrorCode.ERROR_SUCCESS;
        }

        /// <summary>
        /// Row 0 is styled as the header row. Rows may differ in length because each inner array is
        /// walked separately. A null cell makes Contains throw, and the per-cell catch logs it and
        /// moves on, leaving that cell blank.
        /// </summary>
        private static void WirteToSheet(ref string[][] excelData, ref Worksheet oSheet)
        {
            //数据写入excel
            for (int i = 0; i < excelData.Length; i++)
            {
                for (int j = 0; j < excelData[i].Length; j++)
                {
                    try
                    {
                        #region 换行符

                        bool hasWrap = false;
                        if (excelData[i][j].Contains('\n'))
                        {
                            hasWrap = true;
                        }

                        #endregion

                        #region 样式
                        // GetCellToString takes the column first and then the row, both 1-based,
                        // so cell [0][2] maps to "C1".
                        Range oRange = oSheet.get_Range(GetCellToString(j + 1, i + 1), Type.Missing);

                        if (i == 0)//标题行
                        {
                            oRange.Interior.Color = ColorTranslator.ToOle(Color.DarkCyan);
                            oRange.Font.Color = ColorTranslator.ToOle(Color.White);
                        }
                        else
                        {
                            oRange.Interior.Color = ColorTranslator.ToOle(Color.AliceBlue);
                        }
                        oRange.Font.Name = "Arial"; //字体  
                        oRange.BorderAround(Type.Missing, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing);
                        #endregion

                        #region NumberFormat
                        try
                        {
                            // Cells without a newline get the text format "@", and cells with one
                            // get General; the empty catch lets the value still be written if
                            // setting the format fails.
                            if (hasWrap)
                            {
                                oRange.NumberFormat = "General";
                            }
                            else
                            {
                                oRange.NumberFormat = "@";
                            }
                        }
                        catch
                        {
                        }
                        #endregion

                        // The value is written through Cells with 1-based row and column, which
                        // addresses the same cell as oRange.
                        oSheet.Cells[i + 1, j + 1] = excelData[i][j];

                        #region AutoFit

                        // AutoFit resizes the whole column each time, so a later cell in the same
                        // column can override the width set for an earlier one.
                        if (!hasWrap)
                        {
                            oRange.EntireColumn.AutoFit();
                        }
                        else
                        {
                            var contentArray = excelData[i][j].Split('\n');
                            oRange.ColumnWidth = contentArray.Max(m => m.Length) * 1.2;
                        }
                        #endregion
                    }
                    catch (Exception exp)
                    {
                        _log.WriteLog(LogLevel.ERROR, string.Format("WirteToSheet([][]) Cell({0},{1}) exMsg: {2}", i, j, exp.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Same per-cell steps as the jagged overload, but every row has GetLength(1) columns, so
        /// the output is a full rectangle.
        /// </summary>
        private static void WirteToSheet(ref string[,] excelData, ref Worksheet oSheet)
        {
            //数据写入excel
            for (int i = 0; i < excelData.GetLength(0); i++)
            {
                for (int j = 0; j < excelData.GetLength(1); j++)
                {
                    try
                    {
                        #region 换行符

                        bool hasWrap = false;
                        if (excelData[i, j].Contains('\n'))
                        {
                            hasWrap = true;
                        }

                        #endregion

                        #region 样式
                        Range oRange = oSheet.get_Range(GetCellToString(j + 1, i + 1), Type.Missing);

                        if (i == 0)//标题行
                        {
                            oRange.Interior.Color = ColorTranslator.ToOle(Color.DarkCyan);
                            oRange.Font.Color = ColorTranslator.ToOle(Color.White);
                        }
                        else
                        {
                            oRange.Interior.Color = ColorTranslator.ToOle(Color.AliceBlue);
                        }
                        oRange.Font.Name = "Arial"; //字体  
                        oRange.BorderAround(Type.Missing, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing);
                        #endregion

                        #region NumberFormat
                        try
                        {
                            if (hasWrap)
                            {
                                oRange.NumberFormat = "General";
                            }
                            else
                            {
                                oRange.NumberFormat = "@";
                            }
                        }
                        catch
                        {
                        }
                        #endregion

                        oSheet.Cells[i + 1, j + 1] = excelData[i, j];

                        #region AutoFit

                        if (!hasWrap)
                        {
                            oRange.EntireColumn.AutoFit();
                        }
                        else
                        {
                            var contentArray = excelData[i, j].Split('\n');
                            oRange.ColumnWidth = contentArray.Max(m => m.Length) * 1.2;
                        }
                        #endregion
                    }
                    catch (Exception exp)
                    {
                        _log.WriteLog(LogLevel.ERROR, string.Format("WirteToSheet([,]) Cell({0},{1}) exMsg: {2}", i, j, exp.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// 返回单元位置，如A1,B12,C24
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        static string GetCellToString(int i, int j)
        {
            // Converts a 1-based column number to letters in bijective base 26 and appends the row
            // number. For i = 28: n becomes 27, y = 1 gives 'B' and n = 1; next pass n becomes 0,
            // y = 0 gives 'A'; the result is "AB" followed by j. For i = 26 the result is "Z".
            string ColumnID = string.Empty;
            var n = i;
            do
            {
                // Decrementing before taking the remainder makes 1 map to 'A' and 26 to 'Z', since
                // the digits have no zero.
                n--;
                int y = n % 26;
                // Letters are prepended because the least significant digit comes out first.
                ColumnID = (char)(y + 65) + ColumnID;
                n = n / 26;
            }
            while (n > 0);
            ColumnID += j.ToString();
            return ColumnID;
        }

        private static void releaseObject(object obj)
        {
            try
            {
                // Decrements the runtime callable wrapper's reference count on the COM object, so
                // Excel can exit once all references are gone.
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception)
            {
                obj = null;
            }
            finally
            {
                // A full garbage collection runs after every release, including once per worksheet
                // in Export, whether or not the release succeeded.
                GC.Collect();
            }
        }
    }
}
