/*
 * Exercises CommLib's helpers one at a time: UI text lookup by key, the display text of log
 * entries, password-protected zip packages, the two encrypt/decrypt pairs, and the enums written
 * into XML by name. ZipEngTests builds its own folder under the temp path in the constructor and
 * deletes it in Dispose, so every test there starts with the same two files. The assembly
 * attribute runs these tests one after another rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommLib.Tests
{
    public class MUISettingTests
    {
        [Fact]
        public void UIText_IsLookedUpByKey_AndAMissingKeyIsAnError()
        {
            Assert.Equal("OK", MUISetting.GetMUIString("t_OK"));
            // An unknown key is expected to throw KeyNotFoundException rather than return a
            // fallback text.
            Assert.Throws<KeyNotFoundException>(() => MUISetting.GetMUIString("t_NoSuchKey"));
        }
    }

    public class LogTranslateTests
    {
        [Fact]
        public void LogbookEntry_BecomesItsDisplayText()
        {
            LogbookEntry entry = new LogbookEntry(DateTime.Now, "uuid-1", "PC-1", LogbookAction.RenameAgent, LogbookResult.Success,
                new List<string> { "PC-OLD", "PC-NEW" });

            // The two strings in the list fill the old and the new name into the text, in that
            // order.
            Assert.Equal("Renamed client \"PC-OLD\" to \"PC-NEW\"", LogTranslate.GetInstance().GetLogString(entry));
        }

        [Fact]
        public void CallersSpellings_LandOnTheCasesLogTranslateKnows()
        {
            // AddNewAgent writes PAIRING/TIMEOUT, LogTranslate switches on AddAgent/Timeout
            LogbookEntry entry = new LogbookEntry("uuid-1", "PC-1", LogbookAction.PAIRING, LogbookResult.TIMEOUT);

            Assert.Equal("Add client (The client is not responding)", LogTranslate.GetInstance().GetLogString(entry));
        }

        [Fact]
        public void WallpaperAMTAndLicenseLogs_HaveAText()
        {
            LogTranslate translate = LogTranslate.GetInstance();
            foreach (LogbookAction action in new[] { LogbookAction.ChangeWallpaper, LogbookAction.GET_AMT_VERSION, LogbookAction.GENERATE_SW_LIC_KEY })
            {
                // Checks only that some text exists for each action, not what it says.
                Assert.False(string.IsNullOrEmpty(translate.GetLogString(new LogbookEntry("uuid-1", "PC-1", action, LogbookResult.Success))));
            }
        }
    }

    public class ZipEngTests : IDisposable
    {
        private const string Password = "pa$$word";
        /// <summary>
        /// A new GUID for each test instance keeps each test's folder apart from the others and
        /// from earlier runs.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "CommLibZipTests_" + Guid.NewGuid().ToString("N"));

        public ZipEngTests()
        {
            // Gives the packer a folder with one file in it and a script file next to it.
            Directory.CreateDirectory(Path.Combine(_dir, "pkg"));
            File.WriteAllText(Path.Combine(_dir, "pkg", "setup.bat"), "echo install");
            File.WriteAllText(Path.Combine(_dir, "Script.xml"), "<Script/>");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Folder_IsPackedIntoAPasswordZip_NamedByHash_Healthy_AndListed()
        {
            // as DeployManager calls it: the script path joined with "\\"
            string zip = ZipEng.CompressFilesToZip(Path.Combine(_dir, "pkg"), _dir + "\\Script.xml", _dir, "Package", Password);
            // CompressFilesToZip returns the path of the zip it wrote.
            Assert.True(File.Exists(zip));

            string hash = ZipEng.GenZipHashCode(zip);
            // The hash is forty upper-case hex digits, which is a 20-byte digest; hashing the same
            // file twice must give the same text.
            Assert.Matches("^[0-9A-F]{40}$", hash);
            Assert.Equal(hash, ZipEng.GenZipHashCode(zip));

            // Expected to be true with the password used to pack and false with any other.
            Assert.True(ZipEng.CheckZipHealth(zip, Password));
            Assert.False(ZipEng.CheckZipHealth(zip, "wrong"));
            // Ordinal order puts "Script.xml" first because 'S' (0x53) sorts before 'p' (0x70);
            // the folder adds a "pkg/" directory entry as well as its file.
            Assert.Equal(new[] { "Script.xml", "pkg/", "pkg/setup.bat" }, ZipEng.GetZipEntries(zip).OrderBy(s => s, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public void MissingSource_GivesNoZip_SoTheCallerRetries()
        {
            // A missing source yields an empty string instead of an exception, and no Package.zip
            // may be left in the output folder.
            Assert.Equal(string.Empty, ZipEng.CompressFilesToZip(Path.Combine(_dir, "none.exe"), Path.Combine(_dir, "Script.xml"), _dir, "Package", Password));
            Assert.False(File.Exists(Path.Combine(_dir, "Package.zip")));
        }

        [Fact]
        public void AFileThatIsNoZip_IsUnhealthy_AndHasNoEntries()
        {
            string notZip = Path.Combine(_dir, "Script.xml");
            // A file that is not a zip gives false and an empty entry list, not an exception.
            Assert.False(ZipEng.CheckZipHealth(notZip, Password));
            Assert.Empty(ZipEng.GetZipEntries(notZip));
        }
    }

    public class CommFuncTests
    {
        [Fact]
        public void EncryptedText_DecryptsToItself_ForBothPairs()
        {
            // The 'ä' makes the round trip cover a character outside ASCII.
            const string plain = "Secr3t-Pässword";

            string password = CommFunc.EncryptPassword(plain);
            string dbText = CommFunc.DBTxtEnc(plain);

            // Both encodings must differ from the input and decode back to it exactly.
            Assert.NotEqual(plain, password);
            Assert.NotEqual(plain, dbText);
            Assert.Equal(plain, CommFunc.DecryptPassword(password));
            Assert.Equal(plain, CommFunc.DBTxtDec(dbText));
        }
    }

    public class EnumNameTests
    {
        // These are written into XML by ToString() and read back by name: an alias would change the written name.
        [Theory]
        [InlineData(typeof(IESecLevel))]
        [InlineData(typeof(BootSeqDev))]
        [InlineData(typeof(TaskXMLParserConst.ActionType))]
        [InlineData(typeof(TaskXMLParserConst.TrigerType))]
        [InlineData(typeof(TaskXMLParserConst.TargetType))]
        [InlineData(typeof(TaskXMLParserConst.LastRunResult))]
        public void NamesWrittenToXML_HaveOneNamePerValue(Type enumType)
        {
            // Enum.GetValues lists a value once per name, so Distinct shrinks the count only when
            // two names share a value. With A = 0, B = 0, C = 1 there are 3 names but 2 distinct
            // values, and the test fails.
            Assert.Equal(Enum.GetNames(enumType).Length, Enum.GetValues(enumType).Cast<object>().Distinct().Count());
        }
    }
}
