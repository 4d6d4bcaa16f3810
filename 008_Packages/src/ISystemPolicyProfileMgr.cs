/*
 * Declares the system section of a policy profile: a switch for the section, plus wallpaper and
 * screen saver values, each with its own enable flag and a string.
 */
namespace SysPfMgr
{
    public interface ISystemPolicyProfileMgr
    {
        void SetSystemEnable(bool Enable);
        bool GetSystemEnable();

        void SetWallpaperEnable(bool Enable);
        bool GetWallpaperEnable();

        void SetWallpaper(string wallpaper);
        string GetWallpaper();

        void SetScreenSaverEnable(bool Enable);
        bool GetScreenSaverEnable();

        void SetScreenSaver(string screensaver);
        string GetScreenSaver();
    }
}
