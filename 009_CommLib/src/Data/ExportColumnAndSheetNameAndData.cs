using System.Collections.Generic;

namespace CommLib
{
    /// <summary>One sheet of an asset export: its name, column titles and rows.</summary>
    public class ExportColumnAndSheetNameAndData
    {
        public ExportColumnAndSheetNameAndData(ExportColumnAndSheetName columnAndSheetName)
        {
            SheetName = columnAndSheetName.SheetName;
            columns = columnAndSheetName.columns;
        }

        public string SheetName { get; set; }
        public List<string> columns { get; set; }
        public string[][] datas { get; set; }
    }
}
