using System.Collections.Generic;

namespace CommLib
{
    /// <summary>The sheet name and column titles of one sheet of an asset export.</summary>
    public class ExportColumnAndSheetName
    {
        public string SheetName { get; set; }
        public List<string> columns = new List<string>();
    }
}
