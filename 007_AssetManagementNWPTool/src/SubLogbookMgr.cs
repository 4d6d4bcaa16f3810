/*
 * Keeps one logbook file as an XML document with a Logbook root and one Entry element per record.
 * Every operation loads the whole file, works on the tree, and saves it back when it changes
 * something. Entries are found by their timestamp, written in the round-trip "o" format, so
 * lookups, edits and deletes depend on an exact string match. A missing file is treated as an
 * empty logbook for reads. Delete and Clear return early, while Insert creates the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

using CommLib;


namespace XMLParser
{
    /// <summary>
    /// One logbook file (Logbook_NNNNNN.xml): its entries in the order they were inserted.
    /// The file is written by the first Insert.
    /// </summary>
    class SubLogbookMgr : ISubLogbook
    {
        /// <summary>
        /// Full path of the XML file; set once in the constructor.
        /// </summary>
        private string strFileName;     // the logbook file

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strFile">the logbook file</param>
        public SubLogbookMgr( string strFile )
        {
            strFileName = strFile;
        }

        #region Private function

        private XElement Load()
        {
            // A missing file gives an empty root instead of throwing. Reads then see zero entries,
            // and Insert's Save creates the file.
            if( false == File.Exists( strFileName ) ) { return new XElement( "Logbook" ); }
            return XElement.Load( strFileName );
        }

        private static string DateToString( DateTime dt )
        {
            // The "o" format keeps all ticks and the Kind. A Utc value ends in Z and a Local one
            // carries an offset, so the same instant in different Kinds gives different strings
            // and will not match in Find.
            return dt.ToString( "o", CultureInfo.InvariantCulture );
        }

        private static XElement ToElement( LogbookEntry logbookEntry )
        {
            // Null UUID, computer name and argument items are stored as empty strings, so reading
            // them back gives "" rather than null.
            XElement xEntry = new XElement( "Entry",
                                    new XAttribute( "Seq", logbookEntry.Seq ),
                                    new XAttribute( "DateTime", DateToString( logbookEntry.EntryDatetime ) ),
                                    new XAttribute( "UUID", logbookEntry.UUID ?? string.Empty ),
                                    new XAttribute( "ComputerName", logbookEntry.AgentComputerName ?? string.Empty ),
                                    new XAttribute( "Category", ( int )logbookEntry.LogCategory ),
                                    new XAttribute( "Action", ( int )logbookEntry.LogAction ),
                                    new XAttribute( "Result", ( int )logbookEntry.LogResult ),
                                    new XElement( "Argument" ) );
            if( null != logbookEntry.Argument )
            {
                foreach( string strArgv in logbookEntry.Argument )
                {
                    xEntry.Element( "Argument" ).Add( new XElement( "Item", new XAttribute( "Data", strArgv ?? string.Empty ) ) );
                }
            }
            return xEntry;
        }

        private static LogbookEntry ToEntry( XElement xEntry )
        {
            // RoundtripKind restores the Kind written by DateToString. Seq and Category are not
            // constructor arguments and are set separately below.
            LogbookEntry logbookEntry = new LogbookEntry(
                                    DateTime.Parse( xEntry.Attribute( "DateTime" ).Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind ),
                                    xEntry.Attribute( "UUID" ).Value,
                                    xEntry.Attribute( "ComputerName" ).Value,
                                    ( LogbookAction )Convert.ToInt32( xEntry.Attribute( "Action" ).Value ),
                                    ( LogbookResult )Convert.ToInt32( xEntry.Attribute( "Result" ).Value ),
                                    xEntry.Element( "Argument" ).Elements().Select( e1 => e1.Attribute( "Data" ).Value ).ToList() );
            logbookEntry.Seq = Convert.ToInt32( xEntry.Attribute( "Seq" ).Value );
            logbookEntry.LogCategory = ( LogbookCategory )Convert.ToInt32( xEntry.Attribute( "Category" ).Value );
            return logbookEntry;
        }

        private IEnumerable<XElement> Find( XElement root, DateTime dtEntry )
        {
            string strDate = DateToString( dtEntry );
            // ToList makes a snapshot, so callers can remove the returned elements while iterating
            // without breaking the enumeration.
            return root.Elements( "Entry" ).Where( e1 => e1.Attribute( "DateTime" ).Value == strDate ).ToList();
        }
        #endregion

        #region ISubLogbook Members

        public void Insert( LogbookEntry logbookEntry )
        {
            XElement root = Load();
            // The new entry is appended after existing ones, so Get returns entries in insertion
            // order.
            root.Add( ToElement( logbookEntry ) );
            root.Save( strFileName );
        }

        public LogbookEntry Get( DateTime dtEntry )
        {
            XElement xEntry = Find( Load(), dtEntry ).FirstOrDefault();
            // With duplicate timestamps only the first match in file order is returned.
            return null == xEntry ? null : ToEntry( xEntry );
        }

        public List<LogbookEntry> Get()
        {
            return Get( 0 );
        }

        public List<LogbookEntry> Get( int iStart )
        {
            // Skips the first iStart entries. On a file of 10 entries, Get(3) returns the last 7,
            // and Get(12) returns an empty list.
            return Load().Elements( "Entry" ).Skip( iStart ).Select( ToEntry ).ToList();
        }

        public void Delete( DateTime dtEntry )
        {
            Delete( new List<DateTime>() { dtEntry } );
        }

        public void Delete( List<DateTime> listDtEntry )
        {
            if( false == File.Exists( strFileName ) ) { return; }
            XElement root = Load();
            foreach( DateTime dtEntry in listDtEntry )
            {
                // Removes every entry whose timestamp matches, not only the first, so duplicates
                // go together.
                foreach( XElement xEntry in Find( root, dtEntry ) ) { xEntry.Remove(); }
            }
            root.Save( strFileName );
        }

        public void Delete( string strUUID )
        {
            if( false == File.Exists( strFileName ) ) { return; }
            XElement root = Load();
            // Removes all entries of that UUID in one pass, using the Remove extension on the
            // element sequence.
            root.Elements( "Entry" ).Where( e1 => e1.Attribute( "UUID" ).Value == strUUID ).Remove();
            root.Save( strFileName );
        }

        public bool IsExist( DateTime dtEntry )
        {
            return Find( Load(), dtEntry ).Any();
        }

        public bool Edit( DateTime dtEntry, LogbookEntry logbookEntry )
        {
            XElement root = Load();
            XElement xEntry = Find( root, dtEntry ).FirstOrDefault();
            if( null == xEntry ) { return false; }
            // Only the first match is replaced, and the new element's DateTime is written as
            // given, so the entry may afterwards be found under a different timestamp.
            xEntry.ReplaceWith( ToElement( logbookEntry ) );
            root.Save( strFileName );
            return true;
        }

        public void Clear()
        {
            if( false == File.Exists( strFileName ) ) { return; }
            XElement root = Load();
            // Removes every child of the root, leaving an empty Logbook element in a file that
            // still exists.
            root.RemoveNodes();
            root.Save( strFileName );
        }

        public int GetCount()
        {
            return Load().Elements( "Entry" ).Count();
        }

        public DateTime GetFirstDateOfThisFile()
        {
            List<LogbookEntry> listEntry = Get();
            // An empty or missing file gives default(DateTime), which is DateTime.MinValue.
            // Otherwise it gives the first inserted entry's time, which need not be the earliest.
            return 0 == listEntry.Count ? new DateTime() : listEntry[ 0 ].EntryDatetime;
        }
        #endregion
    }
}
