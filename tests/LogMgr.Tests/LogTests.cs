/*
 * Checks that LogMgr.Log appends lines to a per-user file in the console's data folder while the
 * registry switch is "1", and adds nothing while it is "0". The constructor records which part of
 * the data folder path and which part of the registry path did not exist yet, and what value the
 * switch had. Dispose undoes exactly that: it deletes the log file, removes the folder and key the
 * test had to create, and otherwise puts the old switch value back or removes it.
 */
using System;
using System.IO;
using CommLib;
using LogMgr;
using Microsoft.Win32;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LogMgr.Tests
{
    /// <summary>
    /// LogMgr.Log writes into the console's data folder only while HKLM CommDef._RegPath_Log \ _RegKey_Log is "1".
    /// The test restores the registry and removes what it created in the data folder.
    /// </summary>
    public class LogTests : IDisposable
    {
        private readonly string _strDataDir = CommDef.DBPath().Replace('\\', Path.DirectorySeparatorChar);
        private readonly string _strCreatedDir;
        private readonly object _oldSwitch;
        private readonly string _strCreatedKey;
        private readonly string _strLogFile;

        public LogTests()
        {
            // The test expects Log to put the user name and an underscore in front of the file
            // name it is given.
            _strLogFile = Path.Combine(_strDataDir, Environment.UserName + "_LogMgrTests.txt");
            string strDir = _strDataDir;
            // Walks up until a folder exists, and the last missing one seen is the topmost folder
            // this test creates. For example, with only C:\A present and the data in C:\A\B\C,
            // _strCreatedDir ends as C:\A\B.
            while (!Directory.Exists(strDir))
            {
                _strCreatedDir = strDir;
                strDir = Path.GetDirectoryName(strDir);
            }
            Directory.CreateDirectory(_strDataDir);
            string strKey = CommDef._RegPath_Log;
            // The same walk for the registry path: each step cuts off the last segment, and
            // Math.Max turns a path with no backslash into an empty string, which ends the loop.
            while (strKey.Length > 0 && Registry.LocalMachine.OpenSubKey(strKey) == null)
            {
                _strCreatedKey = strKey;
                strKey = strKey.Substring(0, Math.Max(strKey.LastIndexOf('\\'), 0));
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CommDef._RegPath_Log))
            {
                // This is null both when the key is missing and when the value is missing, so
                // Dispose then deletes the value rather than restoring one.
                _oldSwitch = key == null ? null : key.GetValue(CommDef._RegKey_Log);
            }
        }

        public void Dispose()
        {
            File.Delete(_strLogFile);
            if (_strCreatedDir != null)
            {
                Directory.Delete(_strCreatedDir, true);
            }
            // A key the test created is removed whole; it had no earlier value to put back, so the
            // method returns here.
            if (_strCreatedKey != null)
            {
                Registry.LocalMachine.DeleteSubKeyTree(_strCreatedKey, false);
                return;
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath_Log))
            {
                if (_oldSwitch == null)
                {
                    key.DeleteValue(CommDef._RegKey_Log, false);
                }
                else
                {
                    key.SetValue(CommDef._RegKey_Log, _oldSwitch);
                }
            }
        }

        private static void SetSwitch(string strValue)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath_Log))
            {
                key.SetValue(CommDef._RegKey_Log, strValue);
            }
        }

        [Fact]
        public void Log_WritesIntoTheDataFolderOnlyWhenTheRegistrySwitchIsOn()
        {
            SetSwitch("1");
            Log log = new Log("LogMgrTests.txt", true);
            log.WriteLog(LogLevel.DEBUG, "first line");
            log.WriteLog(LogLevel.ERROR, "second line");
            log.WriteLog(LogLevel.Fatal, "third line");
            string[] lines = File.ReadAllLines(_strLogFile);
            Assert.Equal(3, lines.Length);
            // DEBUG is written with the Info tag and Fatal with the Exception tag. Each tag is
            // padded to nine characters inside its brackets and followed by a second bracketed
            // field, then the message.
            Assert.StartsWith("[Info     ][", lines[0]);
            Assert.EndsWith("] first line", lines[0]);
            Assert.StartsWith("[Error    ][", lines[1]);
            Assert.StartsWith("[Exception][", lines[2]);

            SetSwitch("0");
            // A new Log made after the switch went to "0" writes nothing, so the count stays at
            // three.
            new Log("LogMgrTests.txt", true).WriteLog(LogLevel.ERROR, "not written");
            Assert.Equal(3, File.ReadAllLines(_strLogFile).Length);
        }
    }
}
