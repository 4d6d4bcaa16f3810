using System;
using System.IO;
using CommLib;
using Microsoft.Win32;
using SysPfMgr;
using Xunit;

namespace SysEng.Tests
{
    public class PolicyBackupTests
    {
        private const string Desktop = @"Control Panel\Desktop";
        private const string Zones = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\";

        [Fact]
        public void BacksUpThisMachineIntoProfileZero()
        {
            string dir = Path.Combine(Path.GetTempPath(), "SysEngTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (RegistrySeed.Windows("6.1")
                .Set(Registry.CurrentUser, Desktop, "Wallpaper", @"C:\Windows\Web\Wallpaper\img0.jpg")
                .Set(Registry.CurrentUser, Desktop, "SCRNSAVE.EXE", @"C:\Windows\system32\Bubbles.scr")
                .Set(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\Main", "Start Page", "http://intranet.example/")
                .Set(Registry.CurrentUser, Zones + "1", "CurrentLevel", 0x11000)
                .Set(Registry.CurrentUser, Zones + "2", "CurrentLevel", 0x10000)
                .Set(Registry.CurrentUser, Zones + "3", "CurrentLevel", 0x12000)
                .Set(Registry.CurrentUser, Zones + "4", "CurrentLevel", 0x12000)
                .Set(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Explorer\AutoplayHandlers", "DisableAutoplay", 1))
            {
                try
                {
                    Assert.True(PolicyBackup.GeneratePolicyProfile(dir, false));

                    PolicyProfile profile = PolicyFactory.GetPolicyProfileMgr(dir, "0").QueryProfile("0");

                    // registry
                    Assert.Equal(@"C:\Windows\Web\Wallpaper\img0.jpg", profile.GenSysWallpaper);
                    Assert.Equal(@"C:\Windows\system32\Bubbles.scr", profile.GenSysScrSaver);
                    Assert.Equal("http://intranet.example/", profile.GenSysHomepage);
                    Assert.False(profile.GenSysAutoplayValue);
                    Assert.Equal(IESecLevel.ENUM_MEDIUM, profile.SecIEIntranetLvl);
                    Assert.Equal(IESecLevel.ENUM_LOW, profile.SecIETrustedSiteLvl);
                    Assert.Equal(IESecLevel.ENUM_HIGH, profile.SecIEInternetLvl);
                    Assert.Equal(IESecLevel.ENUM_HIGH, profile.SecIERestrictedSiteLvl);
                    // account policy (WMI root\rsop\computer)
                    Assert.Equal(new object[] { 42, 1, 8, true, 5, 30 },
                                 new object[] { profile.SecOSUserPwMaxAge, profile.SecOSUserPwMinAge, profile.SecOSUserPwMinLen,
                                                profile.SecOSUserPwComplexValue, profile.SecOSUserPwLockBadCount, profile.SecOSUserLockPwDuration });
                    // power plan (minutes)
                    StPwrPlanPolicy plan = new StPwrPlanPolicy();
                    PowerPlan.GetPowerPlanPolicy(-1, ref plan);
                    Assert.Equal(plan.wACSleep / 60, profile.SleepPluggedIn);
                    Assert.Equal(plan.wDCOffDisplay / 60, profile.TurnOffDisplayOnBattery);
                    // BIOS
                    BIOSSettings bios = BIOSSettings.GetInstance(false);
                    string tag = "";
                    bios.GetAssetTag(ref tag);
                    Assert.Equal(tag, profile.BIOSAssetTag);
                    Assert.True(profile.DevCTLUSBValue);
                    Assert.False(profile.DevCTL3GValue);
                    Assert.False(profile.DevCTLWimaxValue);
                }
                finally
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
