/*
 * Creates the logbook and sub-logbook managers for a path and returns them through their
 * interfaces, so callers never name the concrete classes.
 */
using System.Xml.XPath;
using dBAccess;
using CommLib;
using LogMgr;
using XMLParser;

namespace XMLParser
{
    /// <summary>
    /// logbook creation factory
    /// </summary>
    public static class LogbookFactory
    {
        public static ILogbook GetLogbookMgr(string strPath)
        {
            return new LogbookMgr(strPath);
        }

        public static ISubLogbook GetSubLogbookMgr(string strPath)
        {
            return new SubLogbookMgr(strPath);
        }
    }
}
