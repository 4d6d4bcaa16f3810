/*
 * Tests per-agent asset tables and the console's own settings in the test database. System
 * configuration, software, hotfix and twelve hardware lists are stored for one agent and read back
 * equal. The AMT version is changed in place, and clearing hardware affects only that agent. Mail
 * settings and the machine key are stored through their managers, read back plain, and then read
 * raw from General.db to show that secrets are not stored as given.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using dBAccess;
using Xunit;

namespace dBAccess.Tests
{
    /// <summary>
    /// per-agent assets (BRAVATRAFactory, ADBHWInnerFactory) and the console's own settings
    /// </summary>
    public class AssetAndSettingTests : DbTestBase
    {
        [Fact]
        public void Assets_AreStoredAndReadBackPerAgent()
        {
            SysConfiguration sc = Filled<SysConfiguration>("a");
            sc.FirstBootTime = new DateTime(2012, 3, 4);
            List<SysConfiguration> listSc = new List<SysConfiguration> { sc };
            // Insert takes the list by ref and returns the number of rows written, one here.
            Assert.Equal(1, BRAVATRAFactory.CreateSysConfiguration(_dir, "uuid-01").Insert(ref listSc));
            Software sw = Filled<Software>("a");
            List<Software> listSw = new List<Software> { sw };
            Assert.Equal(1, BRAVATRAFactory.CreateSoftware(_dir, "uuid-01").Insert(ref listSw));
            Hotfix hf = Filled<Hotfix>("a");
            // One field is left null, so the round trip also covers a null column.
            hf.kbnumber = null;
            List<Hotfix> listHf = new List<Hotfix> { hf };
            Assert.Equal(1, BRAVATRAFactory.CreateHotfix(_dir, "uuid-01").Insert(ref listHf));
            Hardware hw = FilledHardware("a");
            // One row is written for each of the twelve hardware lists read back below.
            Assert.Equal(12, BRAVATRAFactory.CreateHardwareMgr(_dir, "uuid-01").Insert(hw));
            // A second agent's assets, so the counts at the end show that each manager is bound to
            // the UUID it was made for.
            SeedAssets("uuid-02");

            listSc = new List<SysConfiguration>();
            BRAVATRAFactory.CreateSysConfiguration(_dir, "uuid-01").GetSysConfigurations(ref listSc);
            AssertSameStrings(sc, Assert.Single(listSc));
            Assert.Equal(sc.FirstBootTime, listSc[0].FirstBootTime);
            listSw = new List<Software>();
            BRAVATRAFactory.CreateSoftware(_dir, "uuid-01").GetSoftwares(ref listSw);
            AssertSameStrings(sw, Assert.Single(listSw));
            listHf = new List<Hotfix>();
            BRAVATRAFactory.CreateHotfix(_dir, "uuid-01").GetHotFixes(ref listHf);
            AssertSameStrings(hf, Assert.Single(listHf));

            Hardware hwRead = new Hardware();
            // Gets fills a fresh Hardware object in place.
            BRAVATRAFactory.CreateHardwareMgr(_dir, "uuid-01").Gets(ref hwRead);
            AssertSameStrings(hw.cpus[0], Assert.Single(hwRead.cpus));
            AssertSameStrings(hw.rams[0], Assert.Single(hwRead.rams));
            AssertSameStrings(hw.vgas[0], Assert.Single(hwRead.vgas));
            AssertSameStrings(hw.hdds[0], Assert.Single(hwRead.hdds));
            AssertSameStrings(hw.odds[0], Assert.Single(hwRead.odds));
            AssertSameStrings(hw.networks[0], Assert.Single(hwRead.networks));
            AssertSameStrings(hw.modems[0], Assert.Single(hwRead.modems));
            AssertSameStrings(hw.batterys[0], Assert.Single(hwRead.batterys));
            AssertSameStrings(hw.bluetoothes[0], Assert.Single(hwRead.bluetoothes));
            AssertSameStrings(hw.chipsets[0], Assert.Single(hwRead.chipsets));
            AssertSameStrings(hw.sounddeices[0], Assert.Single(hwRead.sounddeices));
            AssertSameStrings(hw.intelamts[0], Assert.Single(hwRead.intelamts));

            // the AMT version is updated in place, as the AMT engine does
            ADBHWInnerFactory.CreateIntelAMTMgr(_dir, "uuid-01").UpdateVersion("9.5");
            List<INTELAMT> listAmt = new List<INTELAMT>();
            // Reading through a new manager shows that the update was stored.
            ADBHWInnerFactory.CreateIntelAMTMgr(_dir, "uuid-01").Gets(ref listAmt);
            Assert.Equal("9.5", Assert.Single(listAmt).Version);

            // Clear returns the 12 hardware rows it removed; the three other rows of uuid-01 and
            // all 15 of uuid-02 stay.
            Assert.Equal(12, BRAVATRAFactory.CreateHardwareMgr(_dir, "uuid-01").Clear());
            Assert.Equal(3, AssetCount("uuid-01"));
            Assert.Equal(15, AssetCount("uuid-02"));
        }

        [Fact]
        public void MailSettingAndMachineKey_AreStoredEncryptedAndReadBackPlain()
        {
            IEmailSetting mail = BRAVATRAFactory.CreateMailSetting(_dir);
            mail.Insert(new MailSetting("admin@example.com", "old", "127.0.0.1", "25", "False"));
            // A second Insert replaces the first setting: it returns 1, and the table holds a
            // single row afterwards.
            Assert.Equal(1, mail.Insert(new MailSetting("admin@example.com", "p@ss w0rd", "127.0.0.1", "2525", "True")));
            MailSetting read = new MailSetting();
            mail.Get(ref read);
            Assert.Equal("p@ss w0rd", read.Password);
            Assert.Equal("2525", read.Port);
            Assert.Equal("True", read.SSL);

            IMachineKey key = BRAVATRAFactory.CreateMachineKey(_dir);
            Assert.Equal(1, key.Insert(new MachineKey("Secret-Key-123", "the usual")));
            MachineKey readKey = new MachineKey();
            key.GetMachineKey(ref readKey);
            Assert.Equal("Secret-Key-123", readKey.machineKey);
            Assert.Equal("the usual", readKey.PasswordHint);

            // These queries read the database file directly, bypassing the managers, to see what
            // is actually stored.
            Assert.Equal(new[] { "1" }, RawColumn("SELECT COUNT(*) FROM EMailSetting;"));
            string strStoredPassword = RawColumn("SELECT Password FROM EMailSetting;")[0];
            string strStoredKey = RawColumn("SELECT M_Key FROM MachineKey;")[0];
            // The stored password differs from the plain one.
            Assert.NotEqual("p@ss w0rd", strStoredPassword);
            Assert.DoesNotContain("Secret-Key-123", strStoredKey);
            // The key is stored in a form that CommLib.CommFunc.DecryptPassword turns back into
            // the plain key.
            Assert.Equal("Secret-Key-123", CommLib.CommFunc.DecryptPassword(strStoredKey));
        }

        /// <summary>
        /// Opens General.db in the test folder, runs the query and returns the first column of each
        /// row as text; the path is joined with a backslash.
        /// </summary>
        private List<string> RawColumn(string strSQL)
        {
            List<string> listValue = new List<string>();
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}\\General.db;Version=3;", _dir)))
            {
                conn.Open();
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = strSQL;
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            listValue.Add(reader[0].ToString());
                        }
                    }
                }
            }
            return listValue;
        }
    }
}
