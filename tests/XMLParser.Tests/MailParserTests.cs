/*
 * Checks MailParser.QueryMailParser, which reads a text file of whitespace-separated lines (name,
 * server, port, SSL flag) into a SortedDictionary passed by ref. The tests expect lines starting
 * with # and lines with too few fields to be skipped, runs of spaces between fields to be
 * accepted, entries already in the dictionary to be dropped, and false for a file that does not
 * exist. Files are written to Dir from the TempFolder base class.
 */
using System.Collections.Generic;
using System.IO;
using XMLParser;
using Xunit;

namespace XMLParser.Tests
{
    public class MailParserTests : TempFolder
    {
        [Fact]
        public void ParsesTheServerListSkippingComments()
        {
            string file = Path.Combine(Dir, "MailServer.txt");
            File.WriteAllLines(file, new[]
            {
                "# name server port ssl",
                "Gmail smtp.gmail.com 465 1",
                "#Yahoo smtp.mail.yahoo.com 587 0",
                "Hotmail smtp.live.com 587 0",
                "Broken smtp.broken.com",
                "Outlook  smtp.office365.com   587  1",
            });
            // The pre-filled Old entry must be gone afterwards, which shows the parser clears the
            // dictionary.
            SortedDictionary<string, MailServerData> list = new SortedDictionary<string, MailServerData> { { "Old", new MailServerData() } };

            Assert.True(MailParser.QueryMailParser(file, ref list));

            // Yahoo is commented out and Broken has only two fields; the rest come back in sorted
            // key order.
            Assert.Equal(new[] { "Gmail", "Hotmail", "Outlook" }, list.Keys);
            Assert.Equal("smtp.gmail.com", list["Gmail"].Server);
            // The port stays the string "465".
            Assert.Equal("465", list["Gmail"].Port);
            // An SSL field of 1 gives true and 0 gives false.
            Assert.True(list["Gmail"].SSL);
            Assert.False(list["Hotmail"].SSL);
            // Outlook's line has extra spaces between fields and must still parse.
            Assert.Equal("smtp.office365.com", list["Outlook"].Server);
            Assert.Equal("587", list["Outlook"].Port);
            Assert.True(list["Outlook"].SSL);
        }

        [Fact]
        public void AMissingFileGivesFalse()
        {
            SortedDictionary<string, MailServerData> list = new SortedDictionary<string, MailServerData>();
            // A file that does not exist makes the call return false.
            Assert.False(MailParser.QueryMailParser(Path.Combine(Dir, "none.txt"), ref list));
        }
    }
}
