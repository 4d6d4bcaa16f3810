/*
 * Tests the logbook store in the temp folder. Entries are inserted, counted, paged by start index
 * and count, and cleared. When a file holds 5000 entries, the next insert starts a second file,
 * and paging and counting run across both files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommLib;
using XMLParser;
using Xunit;

namespace XMLParser.Tests
{
    public class LogbookTests : TempFolder
    {
        private static readonly DateTime T0 = new DateTime(2018, 3, 6, 9, 30, 15, 123);

        private static LogbookEntry Entry(int i)
        {
            // Entry i is stamped i seconds after T0, and its UUID, computer name and argument all
            // carry i, so a page's contents show which positions it returned.
            return new LogbookEntry(T0.AddSeconds(i), "uuid-" + i, "PC-" + i, LogbookAction.RenameAgent, LogbookResult.Success, new List<string> { "arg" + i });
        }

        [Fact]
        public void InsertCountPageAndClear()
        {
            ILogbook logbook = LogbookFactory.GetLogbookMgr(Dir);
            for (int i = 0; i < 3; i++) { logbook.Insert(Entry(i)); }

            Assert.Equal(3, logbook.GetAllLogbookEntryCount());
            // Get(start, count) is zero-based: start 1 with count 1 yields the second entry
            // inserted, whose Seq is 1.
            LogbookEntry second = logbook.Get(1, 1).Single();
            Assert.Equal(1, second.Seq);
            Assert.Equal(T0.AddSeconds(1), second.EntryDatetime);
            Assert.Equal("uuid-1", second.UUID);
            Assert.Equal("PC-1", second.AgentComputerName);
            Assert.Equal(LogbookAction.RenameAgent, second.LogAction);
            Assert.Equal(LogbookResult.Success, second.LogResult);
            Assert.Equal(new[] { "arg1" }, second.Argument);
            // Get with only a start index returns from that index to the end, here entries 1 and
            // 2.
            Assert.Equal(new[] { "PC-1", "PC-2" }, logbook.Get(1).Select(e => e.AgentComputerName));

            logbook.Clear();
            Assert.Equal(0, logbook.GetAllLogbookEntryCount());
            Assert.Empty(logbook.Get(0, 10));
        }

        [Fact]
        public void A5000EntryFileRollsToANewFileAndPagingCrossesFiles()
        {
            ILogbook logbook = LogbookFactory.GetLogbookMgr(Dir);
            logbook.Insert(Entry(0));
            // The first file is filled by cloning its single entry 4999 times, reaching 5000
            // entries without 5000 inserts.
            string first = Path.Combine(Dir, "Logbook", "Logbook_000000.xml");   // fill it up to 5000 entries
            XElement root = XElement.Load(first);
            XElement entry = root.Elements().Single();
            for (int i = 1; i < 5000; i++) { root.Add(new XElement(entry)); }
            root.Save(first);

            logbook.Insert(Entry(1));

            Assert.Equal(2, logbook.GetFileCount());
            Assert.Equal(5001, logbook.GetAllLogbookEntryCount());
            List<LogbookEntry> page = logbook.Get(4999, 2);
            Assert.Equal(new[] { "PC-0", "PC-1" }, page.Select(e => e.AgentComputerName));
            // The page from index 4999 takes the last entry of the first file and the first entry
            // of the second. Seq counts within a file, so that second entry has Seq 0.
            Assert.Equal(0, page[1].Seq);
            // Index 5000 is the 5001st entry, the only one in the second file.
            Assert.Equal("PC-1", logbook.Get(5000).Single().AgentComputerName);
        }
    }
}
