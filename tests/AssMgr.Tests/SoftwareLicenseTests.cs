/*
 * Checks software license keys end to end. Keys are written through managers from XMLSWLicFactory,
 * one per software name, and read back through the asset manager's SoftLicAssMgr on the same
 * _dbPath. The computer names and group names the assertions expect are not part of the inserted
 * keys, so they must come from the data the constructor seeds under that path. Dispose deletes
 * SWLicense.xml from _dbPath before the base fixture's cleanup, so the next test starts without
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SWLicMgr;
using Xunit;

namespace AssMgr.Tests
{
    /// <summary>
    /// Software license keys: XMLSWLicFactory as the console's license dialogs use it, read back through SoftLicAssMgr
    /// </summary>
    public class SoftwareLicenseTests : GeneralDbFixture
    {
        private readonly DateTime _due = new DateTime(2026, 12, 31);

        public SoftwareLicenseTests()
        {
            Seed();
        }

        public override void Dispose()
        {
            System.IO.File.Delete(_dbPath + "/SWLicense.xml");
            base.Dispose();
        }

        private ISWLicense Lic(string sw)
        {
            // Builds a new manager for every call, so each step works from what earlier steps
            // stored under _dbPath and not from one instance kept in memory.
            return new XMLSWLicFactory().CreateSWLicMgr(_dbPath, sw);
        }

        [Fact]
        public void Keys_AddAssignQuotaRemoveAndList()
        {
            List<LicenseKey> keys = new List<LicenseKey> { new LicenseKey("OFF-1", UUID1, _due), new LicenseKey("OFF-1", UUID2, _due) };
            Lic("Office 2010").Insert(ref keys);
            Lic("Office 2010").SetQuotaOfKey("OFF-1", 5);
            Lic("7-Zip").Insert(new LicenseKey("ZIP-1", "", _due));

            ISoftLicAssMgr mgr = new AssMgrFactory().CreateAssMgr().GetSoftLicAssMgr(_dbPath);
            // The list is sorted before comparing because the test does not rely on the order
            // GetAllSoftware returns.
            Assert.Equal(new[] { "7-Zip", "Office 2010" }, mgr.GetAllSoftware().OrderBy(s => s));
            List<AssSoftwareLicense> office = mgr.Query("Office 2010");
            Assert.Equal(new[] { "NB-0001", "PC-0002" }, office.Select(l => l.ComputerName).OrderBy(n => n));
            // The quota set on OFF-1 is expected on both of its owners, and it reads back as the
            // string "5".
            Assert.All(office, l => Assert.Equal("5", l.Quota));
            // The due date 2026-12-31 reads back in yyyyMMdd form, giving 20261231.
            Assert.Equal("20261231", office[0].DueDateString);
            Assert.Equal("Sales", office.Single(l => l.Owner == UUID1).GroupName);
            // The 7-Zip key has an empty owner, so its computer name is empty, and the lower-case
            // keyword "zip" is expected to match exactly that one entry.
            Assert.Equal(string.Empty, Assert.Single(mgr.QueryWithKeyword("zip")).ComputerName);

            // assigning another key to an owner takes his old one back
            Lic("Office 2010").AssignKey(new LicenseKey("OFF-2", UUID2, _due));
            LicenseKey held = new LicenseKey();
            Lic("Office 2010").GetLicKeyByOwner(UUID2, ref held);
            Assert.Equal("OFF-2", held.LicKey);
            List<LicenseKey> owners = new List<LicenseKey>();
            // The software name is written in lower case here and is still expected to find the
            // Office 2010 keys; after OFF-2 went to UUID2, only UUID1 holds OFF-1.
            Lic("office 2010").GetOwnersByLicKey("OFF-1", ref owners);
            Assert.Equal(UUID1, Assert.Single(owners).Owner);

            // Removing UUID1's entry and the only 7-Zip key leaves Office 2010 with OFF-2 alone,
            // and that is what Query() with no argument returns.
            Lic("Office 2010").Remove(UUID1);
            Lic("7-Zip").RemoveSpecifiedKey("ZIP-1");
            Assert.Equal(new List<string> { "Office 2010" }, mgr.GetAllSoftware());
            Assert.Equal("OFF-2", Assert.Single(mgr.Query()).LicKey);
        }

        [Fact]
        public void InsertIfNotExistAndReplaceUsers_KeepOneEntryAnOwner()
        {
            Lic("Office").InsertIfNotExist(new LicenseKey("K", UUID1, _due));
            // The second identical insert must not add an entry.
            Lic("Office").InsertIfNotExist(new LicenseKey("K", UUID1, _due));
            List<LicenseKey> list = new List<LicenseKey>();
            Lic("Office").Gets(ref list);
            Assert.Single(list);

            List<LicenseKey> mixed = new List<LicenseKey> { new LicenseKey("K", UUID2, _due), new LicenseKey("L", UUID1, _due) };
            // A list that names two different keys, K and L, is refused with false.
            Assert.False(Lic("Office").ReplaceUsersBelongedOneKey(ref mixed));
            List<LicenseKey> replace = new List<LicenseKey> { new LicenseKey("K", UUID2, _due) };
            // With a single key in the list, the owners of K are replaced: UUID1 gives way to
            // UUID2, which leaves one entry.
            Assert.True(Lic("Office").ReplaceUsersBelongedOneKey(ref replace));
            list.Clear();
            Lic("Office").Gets(ref list);
            Assert.Equal(UUID2, Assert.Single(list).Owner);

            // Remove with no argument clears every key of this software, and the software then
            // drops out of GetAllSoftware.
            Lic("Office").Remove();
            Assert.Empty(new AssMgrFactory().CreateAssMgr().GetSoftLicAssMgr(_dbPath).GetAllSoftware());
        }
    }
}
