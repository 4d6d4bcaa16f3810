/*
 * Declares the top-level entry point of the asset module. It has one accessor per asset area, each
 * taking a database path and returning that area's manager. It also declares export of asset data
 * or list-view data to a spreadsheet file, and checks on the installed spreadsheet application.
 */
using System.Collections.Generic;
using AssReport12;

namespace AssMgr
{
    public interface IAssMgr
    {
        /// <summary>
        /// Every accessor takes its own database path, so managers for different areas can be
        /// pointed at different databases.
        /// </summary>
        ISoftLicAssMgr GetSoftLicAssMgr(string strDBPath);
        ISysInfoAssMgr GetSysInfoAssMgr(string strDBPath);

        ISoftwareAssMgr GetSoftwareAssMgr(string strDBPath);
        IHotfixAssMgr GetHotfixAssMgr(string strDBPath);

        /// <summary>
        /// The managers for these hardware kinds are declared with filtered Query overloads taking
        /// search conditions, except that RAM offers no value list.
        /// </summary>
        IHWCPUAssMgr GetHWCPUAssMgr(string strDBPath);
        IHWRAMAssMgr GetHWRAMAssMgr(string strDBPath);
        IHWVGAAssMgr GetHWVGAAssMgr(string strDBPath);
        IHWHDDAssMgr GetHWHDDAssMgr(string strDBPath);
        IHWODDAssMgr GetHWODDAssMgr(string strDBPath);
        IHWNetworkAssMgr GetHWNetworkAssMgr(string strDBPath);
        IHWModemAssMgr GetHWModemAssMgr(string strDBPath);

        /// <summary>
        /// Of this group, only the sound device manager adds a manufacturer list and a filtered
        /// query; the others expose just Query.
        /// </summary>
        IHWBatteryAssMgr GetHWBatteryAssMgr(string strDBPath);
        IHWBluetoothAssMgr GetHWBluetoothAssMgr(string strDBPath);
        IHWChipsetAssMgr GetHWChipsetAssMgr(string strDBPath);
        IHWSoundDeviceAssMgr GetHWSoundDeviceAssMgr(string strDBPath);
        IHWIntelAMTAssMgr GetHWIntelAMTAssMgr(string strDBPath);

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="fullpathFileName">导出文件的地址以及文件名。例如D:/exports/1.xls</param>
        CommLib.AssstExportErrorCode Export(string fullpathFileName, Dictionary<CommLib.AssetExport, CommLib.ExportColumnAndSheetName> param, bool isService);

        /// <summary>
        /// 导出ListView中的数据
        /// </summary>
        /// <param name="listviewData">传入ListView的数据。只支持double，int，long, DateTime,Boolean(即以"TrueFalse"形式保存), string。一维数组为行，二维数组为列</param>
        CommLib.AssstExportErrorCode ExportListView(string fullpathFileName, string sheetName, ref string[,] listviewData);


        /// <summary>
        /// Reports whether the spreadsheet application needed by the export methods is present.
        /// </summary>
        bool CheckExcelInstalled();

        CommLib.ExcelVersion GetExcelVersion();

        /// <summary>
        /// Returns a list of versions, where GetExcelVersion returns a single value.
        /// </summary>
        List<CommLib.ExcelVersion> GetExcelVersionEx();
    }
}
