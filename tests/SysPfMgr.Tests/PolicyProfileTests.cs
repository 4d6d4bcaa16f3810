using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CommLib;
using SysPfMgr;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SysPfMgr.Tests
{
    /// <summary>
    /// System policy profiles through PolicyFactory, as the UI, the service, MigMgr and SysEng use them; each test gets its own data folder.
    /// </summary>
    public class PolicyProfileTests : IDisposable
    {
        private readonly string _dir;

        public PolicyProfileTests()
        {
            // Each test gets a folder of its own, named by a fresh GUID ("N" gives 32 hex digits
            // and no hyphens), so no store file carries over from another test.
            _dir = Path.Combine(Path.GetTempPath(), "SysPfMgrTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so a file still held open does not hide the test's
            // result; other failures still surface.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private IPolicyProfileMgr Mgr()
        {
            // The manager is asked for anew at each step, so no test holds one instance across its
            // writes and reads.
            return PolicyFactory.GetPolicyProfileMgr(_dir);
        }

        /// <summary>
        /// a profile with every section set away from the defaults: neighbouring switches alternate, numbers and texts differ per property
        /// </summary>
        private static PolicyProfile Filled(string tag, bool flip)
        {
            PolicyProfile p = new PolicyProfile();
            int i = 0;
            // i counts every writable property, including the enum and list ones, so the numbers
            // depend on the order reflection returns. For example, a fifth writable property of
            // type int gets 25.
            foreach (PropertyInfo prop in typeof(PolicyProfile).GetProperties().Where(x => x.CanWrite))
            {
                i++;
                // The XOR makes every switch in a "flip" profile the opposite of the same switch
                // in the other, so reading one profile's switches as the other's fails. Numbers
                // are equal in both; only texts and switches tell them apart.
                if (prop.PropertyType == typeof(bool)) prop.SetValue(p, (i % 2 == 0) ^ flip, null);
                else if (prop.PropertyType == typeof(int)) prop.SetValue(p, 20 + i, null);
                else if (prop.PropertyType == typeof(string)) prop.SetValue(p, prop.Name + "#" + tag, null);
            }
            // Enum and list properties are left alone by the loop, so they are set here. These
            // levels differ from the defaults checked below: Internet MEDIUM_HIGH, restricted
            // HIGH.
            p.SecIEInternetLvl = IESecLevel.ENUM_LOW;
            p.SecIEIntranetLvl = IESecLevel.ENUM_HIGH;
            p.SecIETrustedSiteLvl = IESecLevel.ENUM_MEDIUM_LOW;
            p.SecIERestrictedSiteLvl = IESecLevel.ENUM_MEDIUM;
            // All six devices appear once each, in an order unlike the default one.
            p.BIOSBootSeq = new List<BootSeqDev> { BootSeqDev.USBFDD, BootSeqDev.NETWORK, BootSeqDev.HDD, BootSeqDev.USBODD, BootSeqDev.ODD, BootSeqDev.USBHDD };
            return p;
        }

        private static void AssertSameProfile(PolicyProfile expected, PolicyProfile actual)
        {
            // The boot list is left out here because Equals on a List compares references. It is
            // compared element by element below.
            foreach (PropertyInfo prop in typeof(PolicyProfile).GetProperties().Where(x => x.PropertyType != typeof(List<BootSeqDev>)))
            {
                Assert.True(Equals(prop.GetValue(expected, null), prop.GetValue(actual, null)),
                    string.Format("{0}: expected {1}, read {2}", prop.Name, prop.GetValue(expected, null), prop.GetValue(actual, null)));
            }
            Assert.Equal(expected.BIOSBootSeq, actual.BIOSBootSeq);
        }

        [Fact]
        public void NewProfile_EverySection_ReadsBackEqual()
        {
            PolicyProfile a = Filled("a", false);
            PolicyProfile b = Filled("b", true);

            Assert.True(Mgr().NewProfile("Office", a));
            Assert.True(Mgr().NewProfile("Lab", b));

            AssertSameProfile(a, Mgr().QueryProfile("Office"));
            // "lab" in lower case: lookup by name ignores case.
            AssertSameProfile(b, Mgr().QueryProfile("lab"));
        }

        [Fact]
        public void BiosPasswords_EncryptedAtRest()
        {
            PolicyProfile a = Filled("a", false);
            Mgr().NewProfile("Office", a);

            // In the store, each child of the root is a profile and each of its children is a
            // section, both picked out by their Name attribute.
            XElement bios = XElement.Load(Path.Combine(_dir, "SysPolicyProfile.xml")).Elements()
                .Single(e => (string)e.Attribute("Name") == "Office").Elements().Single(e => (string)e.Attribute("Name") == "BIOS");
            string text = bios.ToString();
            foreach (string plain in new[] { a.BIOSSupervisorPw, a.BIOSSupervisorPwPrevious, a.BIOSUserPw, a.BIOSUserPwPrevious })
            {
                Assert.DoesNotContain(plain, text);
            }
            // The supervisor value must also be non-empty, so the check above cannot pass merely
            // because the field was dropped.
            Assert.NotEqual(string.Empty, (string)bios.Elements().Single(e => (string)e.Attribute("Name") == "SupervisorPassword").Attribute("Value"));
        }

        [Fact]
        public void EditProfile_RenamesAndReplacesSettings()
        {
            Mgr().NewProfile("Office", Filled("a", false));
            PolicyProfile b = Filled("b", true);

            Assert.True(Mgr().EditProfile("Office", "Office2", b));

            Assert.Equal(new List<string> { "Office2" }, Mgr().GetAllProfileName());
            AssertSameProfile(b, Mgr().QueryProfile("Office2"));
            // An edit of a name that does not exist returns false and leaves the store as it was.
            Assert.False(Mgr().EditProfile("Missing", "Other", b));
            Assert.Equal(new List<string> { "Office2" }, Mgr().GetAllProfileName());

            PolicyProfile c = Filled("c", false);
            Mgr().NewProfile("Lab", c);
            // Renaming onto a name that is taken is refused, and both profiles keep their own
            // settings.
            Assert.False(Mgr().EditProfile("Office2", "Lab", Filled("d", true)));
            Assert.Equal(new List<string> { "Lab", "Office2" }, Mgr().GetAllProfileName());
            AssertSameProfile(b, Mgr().QueryProfile("Office2"));
            AssertSameProfile(c, Mgr().QueryProfile("Lab"));
        }

        [Fact]
        public void DeleteProfile_RemovesOnlyThatProfile()
        {
            Mgr().NewProfile("Office", Filled("a", false));
            PolicyProfile b = Filled("b", true);
            Mgr().NewProfile("Lab", b);

            // Delete matches the name regardless of case, and a second delete of it returns false.
            Assert.True(Mgr().DeleteProfile("office"));

            Assert.Equal(new List<string> { "Lab" }, Mgr().GetAllProfileName());
            AssertSameProfile(b, Mgr().QueryProfile("Lab"));
            Assert.False(Mgr().DeleteProfile("Office"));
        }

        [Fact]
        public void ProfileNames_SortedWithoutTheDefault_AndDefaultHoldsItsValues()
        {
            Mgr().NewProfile("Zeta", Filled("z", false));
            Mgr().NewProfile("Alpha", Filled("a", true));

            // "Zeta" was added first, so this shows sorting; the default profile is never listed.
            Assert.Equal(new List<string> { "Alpha", "Zeta" }, Mgr().GetAllProfileName());

            // With no name given, the default profile is returned.
            PolicyProfile def = Mgr().QueryProfile();
            Assert.False(def.GenEnable);
            Assert.True(def.GenSysClassEnable);
            Assert.Equal(IESecLevel.ENUM_MEDIUM_HIGH, def.SecIEInternetLvl);
            Assert.Equal(IESecLevel.ENUM_HIGH, def.SecIERestrictedSiteLvl);
            Assert.Equal(5, def.DimDisplayOnBattery);
            Assert.Equal(30, def.SleepPluggedIn);
            Assert.Equal(string.Empty, def.BIOSSupervisorPw);
            Assert.Equal(new List<BootSeqDev> { BootSeqDev.HDD, BootSeqDev.ODD, BootSeqDev.USBHDD, BootSeqDev.USBODD, BootSeqDev.NETWORK, BootSeqDev.USBFDD }, def.BIOSBootSeq);
        }

        [Fact]
        public void NewProfile_NameThatExists_IsRefused()
        {
            PolicyProfile a = Filled("a", false);
            Mgr().NewProfile("Office", a);

            // The duplicate check ignores case.
            Assert.False(Mgr().NewProfile("OFFICE", Filled("b", true)));

            Assert.Equal(new List<string> { "Office" }, Mgr().GetAllProfileName());
            AssertSameProfile(a, Mgr().QueryProfile("Office"));
        }

        [Fact]
        public void NamedFile_KeepsItsProfilesApart()
        {
            PolicyProfile a = Filled("a", false);

            // The second argument names the store file: "0" gives 0.xml beside
            // SysPolicyProfile.xml, and each file sees only its own profiles.
            Assert.True(PolicyFactory.GetPolicyProfileMgr(_dir, "0").NewProfile("Backup", a));

            Assert.True(File.Exists(Path.Combine(_dir, "0.xml")));
            Assert.Empty(Mgr().GetAllProfileName());
            AssertSameProfile(a, PolicyFactory.GetPolicyProfileMgr(_dir, "0").QueryProfile("Backup"));
        }
    }
}
