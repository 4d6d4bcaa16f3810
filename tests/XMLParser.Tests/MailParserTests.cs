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
            // Format is "name server port ssl". Lines starting with '#' and lines with fewer
            // fields are skipped.
            File.WriteAllLines(file, new[]
            {
                "# name server port ssl",
                "Gmail smtp.gmail.com 465 1",
                "#Yahoo smtp.mail.yahoo.com 587 0",
                "Hotmail smtp.live.com 587 0",
                "Broken smtp.broken.com",
            });
            // Seeded with "Old" to show that parsing replaces what the list held before.
            SortedDictionary<string, MailServerData> list = new SortedDictionary<string, MailServerData> { { "Old", new MailServerData() } };

            Assert.True(MailParser.QueryMailParser(file, ref list));

            Assert.Equal(new[] { "Gmail", "Hotmail" }, list.Keys);
            Assert.Equal("smtp.gmail.com", list["Gmail"].Server);
            // The port stays a string, and an ssl flag of "1" reads as true.
            Assert.Equal("465", list["Gmail"].Port);
            Assert.True(list["Gmail"].SSL);
            Assert.False(list["Hotmail"].SSL);
        }

        [Fact]
        public void AMissingFileGivesFalse()
        {
            SortedDictionary<string, MailServerData> list = new SortedDictionary<string, MailServerData>();
            // A missing file gives false rather than an exception.
            Assert.False(MailParser.QueryMailParser(Path.Combine(Dir, "none.txt"), ref list));
        }
    }
}
