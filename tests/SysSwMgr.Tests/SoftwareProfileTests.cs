/*
 * Tests the software profile store and the deploy manager against the real data folder returned by
 * CommDef.DBPath(), so the assembly runs its tests one at a time. The constructor records which
 * folders on the way to the store's subfolders are missing and whether the profile XML exists, so
 * that Dispose removes only what the run created. NewPackage writes a source file to a private
 * temp folder, tags the profile name with a per-run suffix and records the name for cleanup. Each
 * test saves profiles through a fresh manager from SoftwareFactory and then checks what a new
 * manager or a DeployManager reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CommLib;
using SysSwMgr;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SysSwMgr.Tests
{
    /// <summary>
    /// Software deployment profiles and packages as the UI and the service use them: the profile store and the copied sources live
    /// in CommDef.DBPath() (the code names it), so each test uses package names of its own and removes what it made.
    /// </summary>
    public class SoftwareProfileTests : IDisposable
    {
        /// <summary>
        /// Eight hex characters of a new GUID, appended to every package name so this run's
        /// profiles cannot clash with ones already in the shared store; the sort test also filters
        /// on it.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _srcDir;
        /// <summary>
        /// For each subfolder that did not exist at construction, the highest missing folder on its
        /// path; deleting it recursively in Dispose removes everything the run created under it.
        /// </summary>
        private readonly List<string> _madeFolders = new List<string>();
        /// <summary>
        /// True when the profile XML did not exist at construction, so Dispose deletes the whole
        /// file instead of leaving behind a store this run created.
        /// </summary>
        private readonly bool _madeStore;
        private readonly List<string> _names = new List<string>();

        public SoftwareProfileTests()
        {
            // Backslashes become the platform separator so that Path.GetDirectoryName can walk up
            // the path one level at a time; on Windows this changes nothing.
            string data = CommDef.DBPath().Replace('\\', Path.DirectorySeparatorChar);
            foreach (string leaf in new[] { "Software Deployment", "SoftwareTemp" })
            {
                string top = null;
                // Climbs from data/leaf until a folder exists, so top ends as the highest missing
                // one. If data exists but the leaf does not, top is data/leaf; if data itself is
                // missing, top is data or a folder above it; if the leaf exists, top stays null.
                for (string d = Path.Combine(data, leaf); !Directory.Exists(d); d = Path.GetDirectoryName(d))
                {
                    top = d;
                }
                // When the data folder is missing, both leaves give the same top, and it is
                // recorded once.
                if (top != null && !_madeFolders.Contains(top)) _madeFolders.Add(top);
            }
            // Runs after the walk above, so a data folder created here has already been recorded
            // for deletion.
            Directory.CreateDirectory(CommDef.DBPath());
            _madeStore = !File.Exists(Path.Combine(CommDef.DBPath(), "SysSoftwareProfile.xml"));
            _srcDir = Path.Combine(Path.GetTempPath(), "SysSwMgrTests_" + _tag);
            Directory.CreateDirectory(_srcDir);
        }

        public void Dispose()
        {
            // Each recorded profile is deleted first and its result ignored, since some names were
            // never saved or a test already deleted them; the copied source folder is then removed
            // if it is still there.
            ISoftwaresProfileMgr mgr = SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath());
            foreach (string name in _names)
            {
                mgr.DeleteProfile(name);
                string folder = SourceFolder(name);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            if (_madeStore) File.Delete(Path.Combine(CommDef.DBPath(), "SysSoftwareProfile.xml"));
            foreach (string d in _madeFolders.Where(Directory.Exists))
            {
                Directory.Delete(d, true);
            }
            Directory.Delete(_srcDir, true);
        }

        private static ISoftwaresProfileMgr Mgr()
        {
            return SoftwareFactory.GetSoftwareProfileMgr(CommDef.DBPath());
        }

        private static string SourceFolder(string name)
        {
            // Built from the same backslash string as NewPackage's sourceCopyPath, so both name
            // the same folder.
            return Path.Combine(CommDef.DBPath(), "Software Deployment\\Source\\" + name);
        }

        /// <summary>
        /// a profile as Window_AddSoftware saves it: the picked file as source, its copy under the data folder
        /// </summary>
        private SoftwareProfile NewPackage(string name, SoftwareProfile.softwareType type, string fileName)
        {
            name = name + "_" + _tag;
            _names.Add(name);
            string source = Path.Combine(_srcDir, fileName);
            // The content carries the tagged name, so a test can tell which file was copied.
            File.WriteAllText(source, "payload of " + name);

            SoftwareProfile p = new SoftwareProfile();
            p.name = name;
            p.type = type;
            p.sourcePath = source;
            // The place the test expects the manager to copy the source to; the assertions compare
            // read-back paths with this string.
            p.sourceCopyPath = Path.Combine(CommDef.DBPath(), "Software Deployment\\Source\\" + name + "\\" + fileName);
            // All three sections are filled whatever the type; the theory checks only the section
            // that matches the type.
            p._software.s_filePath = source;
            p._software.s_command = "/S /quiet";
            p._software.s_x64 = true;
            p._software.s_w8 = true;
            p._bios.b_filePath = source;
            p._bios.b_model = "Model-" + name;
            p._hotfix.h_filePath = source;
            p._hotfix.h_command = "/quiet /norestart";
            p._hotfix.h_x86 = true;
            p._hotfix.h_w81later = true;
            return p;
        }

        [Theory]
        [InlineData("SOFTWARE", "setup.exe")]
        [InlineData("BIOS", "bios.zip")]
        [InlineData("HOTFIX", "kb123.msu")]
        public void NewProfile_CopiesSourceAndReadsBack(string typeName, string fileName)
        {
            SoftwareProfile.softwareType type = (SoftwareProfile.softwareType)Enum.Parse(typeof(SoftwareProfile.softwareType), typeName);
            SoftwareProfile p = NewPackage("Pkg", type, fileName);

            Assert.True(Mgr().NewProfile(p, false));

            // The copy holds the source's content, so NewProfile copied the file into the data
            // folder.
            Assert.Equal("payload of " + p.name, File.ReadAllText(p.sourceCopyPath));
            SoftwareProfile q = Mgr().QueryProfile(p.name);
            Assert.Equal(type, q.type);
            // The stored source path is the copy, not the temp file the profile was built from.
            Assert.Equal(p.sourceCopyPath, q.sourcePath);
            if (type == SoftwareProfile.softwareType.SOFTWARE)
            {
                // Order is x64, x86, w7, w8, w81later: NewPackage set only x64 and w8, so the rest
                // read back false, and the file path now points at the copy.
                Assert.Equal(new object[] { p.sourceCopyPath, "/S /quiet", true, false, false, true, false },
                    new object[] { q._software.s_filePath, q._software.s_command, q._software.s_x64, q._software.s_x86, q._software.s_w7, q._software.s_w8, q._software.s_w81later });
            }
            else if (type == SoftwareProfile.softwareType.BIOS)
            {
                Assert.Equal(new object[] { p.sourceCopyPath, p._bios.b_model }, new object[] { q._bios.b_filePath, q._bios.b_model });
            }
            else
            {
                // For a hotfix NewPackage set x86 and w81later, giving false, true, false, false,
                // true.
                Assert.Equal(new object[] { p.sourceCopyPath, "/quiet /norestart", false, true, false, false, true },
                    new object[] { q._hotfix.h_filePath, q._hotfix.h_command, q._hotfix.h_x64, q._hotfix.h_x86, q._hotfix.h_w7, q._hotfix.h_w8, q._hotfix.h_w81later });
            }
        }

        [Fact]
        public void EditProfile_SameSource_ChangesSettings()
        {
            SoftwareProfile p = NewPackage("Pkg", SoftwareProfile.softwareType.SOFTWARE, "setup.exe");
            Mgr().NewProfile(p, false);

            SoftwareProfile edited = Mgr().QueryProfile(p.name);
            // A snapshot of the stored state taken before the edits below, passed to EditProfile
            // as the old profile.
            SoftwareProfile old = new SoftwareProfile(edited);
            edited._software.s_command = "/verysilent";
            edited._software.s_w7 = true;
            // Keeps the copy path already in use, so the edit changes settings without a new
            // source.
            edited.sourceCopyPath = p.sourceCopyPath;

            Assert.True(Mgr().EditProfile(old, edited));

            SoftwareProfile q = Mgr().QueryProfile(p.name);
            Assert.Equal("/verysilent", q._software.s_command);
            Assert.True(q._software.s_w7);
            Assert.Equal(p.sourceCopyPath, q._software.s_filePath);
            Assert.True(File.Exists(p.sourceCopyPath));
        }

        [Fact]
        public void EditProfile_Rename_IntoAnExistingFolder_KeepsThePackage()
        {
            SoftwareProfile p = NewPackage("Pkg", SoftwareProfile.softwareType.SOFTWARE, "setup.exe");
            Mgr().NewProfile(p, false);
            string newName = "Renamed_" + _tag;
            // Recorded before the edit so that Dispose also removes the renamed profile and its
            // folder.
            _names.Add(newName);
            // The target folder exists before the rename, so the rename must succeed even into a
            // folder that is already present.
            Directory.CreateDirectory(SourceFolder(newName));

            SoftwareProfile edited = Mgr().QueryProfile(p.name);
            SoftwareProfile old = new SoftwareProfile(edited);
            edited.name = newName;
            edited.sourceCopyPath = Path.Combine(SourceFolder(newName), "setup.exe");

            Assert.True(Mgr().EditProfile(old, edited));

            // The content still names the old profile, so the file was carried over rather than
            // written again.
            Assert.Equal("payload of " + p.name, File.ReadAllText(edited.sourceCopyPath));
            Assert.Equal(edited.sourceCopyPath, Mgr().QueryProfile(newName).sourcePath);
            Assert.DoesNotContain(p.name, Mgr().GetAllProfileName());
        }

        [Fact]
        public void DeleteProfile_RemovesItsSourceFolder()
        {
            SoftwareProfile p = NewPackage("Pkg", SoftwareProfile.softwareType.HOTFIX, "kb1.msu");
            Mgr().NewProfile(p, false);

            Assert.True(Mgr().DeleteProfile(p.name));

            Assert.False(Directory.Exists(SourceFolder(p.name)));
            Assert.DoesNotContain(p.name, Mgr().GetAllProfileName());
            // A second delete of the same name reports false.
            Assert.False(Mgr().DeleteProfile(p.name));
        }

        [Fact]
        public void ProfileNames_SortedWithoutTheDefault_AndANameThatExistsIsRefused()
        {
            SoftwareProfile b = NewPackage("B", SoftwareProfile.softwareType.SOFTWARE, "b.exe");
            SoftwareProfile a = NewPackage("A", SoftwareProfile.softwareType.BIOS, "a.zip");
            // B is saved before A, so an alphabetical result comes from the manager, not from the
            // order of insertion.
            Mgr().NewProfile(b, false);
            Mgr().NewProfile(a, false);

            // Only this run's names are kept, because the shared store may hold other profiles.
            List<string> names = Mgr().GetAllProfileName().Where(n => n.EndsWith(_tag)).ToList();
            Assert.Equal(new List<string> { a.name, b.name }, names);
            Assert.DoesNotContain(XMLSoftwareProfileMgr.DefaultName, Mgr().GetAllProfileName());

            SoftwareProfile again = NewPackage("A", SoftwareProfile.softwareType.HOTFIX, "x.msu");
            // Upper case changes both the base and the hex tag, yet the name must still be refused
            // as a duplicate.
            again.name = a.name.ToUpper();
            Assert.False(Mgr().NewProfile(again, false));
            // The refused save left the existing profile's type unchanged.
            Assert.Equal(SoftwareProfile.softwareType.BIOS, Mgr().QueryProfile(a.name).type);
        }

        [Fact]
        public void StartDeploySteps_BuildsHashNamedPasswordZip()
        {
            SoftwareProfile p = NewPackage("Pkg", SoftwareProfile.softwareType.SOFTWARE, "setup.exe");
            Mgr().NewProfile(p, false);
            DeployManager dm = new DeployManager(p.name);
            try
            {
                Assert.Equal(LogbookResult.OK, dm.StartDeploySteps());

                Assert.Equal(dm._packageHashCode + ".zip", Path.GetFileName(dm._packageHashCodeFileFullPath));
                Assert.True(File.Exists(dm._packageHashCodeFileFullPath));
                Assert.True(dm.CheckFinalZipFileHealth());
                byte[] zip = File.ReadAllBytes(dm._packageHashCodeFileFullPath);
                // Byte 6 starts the general-purpose flag field of the first local file header in
                // the zip format, and its bit 0 marks the entry as encrypted.
                Assert.Equal(1, zip[6] & 1); // first entry encrypted: a password zip
                using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
                {
                    // Entry names stay readable in an encrypted zip, so ZipArchive can list them;
                    // only file names are compared, sorted, whatever folder they sit in.
                    Assert.Equal(new[] { "Script.xml", "setup.exe" }, archive.Entries.Select(e => Path.GetFileName(e.FullName)).OrderBy(n => n));
                }
                SoftwareProfile script = dm.GetTempScriptProfile();
                Assert.Equal(p.name, script.name);
                Assert.Equal(SoftwareProfile.softwareType.SOFTWARE, script.type);
            }
            finally
            {
                // Runs even when an assertion fails, so the temp folder is always removed.
                dm.DeleteTempFolder();
            }
        }

        [Fact]
        public void StartDeploySteps_MissingSource_GivesItsResult()
        {
            SoftwareProfile p = NewPackage("Pkg", SoftwareProfile.softwareType.HOTFIX, "kb2.msu");
            Mgr().NewProfile(p, false);
            // The saved profile now points at a missing file; an unknown profile name must give
            // the same result.
            File.Delete(p.sourceCopyPath);

            Assert.Equal(LogbookResult.PackageTypeFilesNotDefine, new DeployManager(p.name).StartDeploySteps());
            Assert.Equal(LogbookResult.PackageTypeFilesNotDefine, new DeployManager("Unknown_" + _tag).StartDeploySteps());
        }
    }
}
