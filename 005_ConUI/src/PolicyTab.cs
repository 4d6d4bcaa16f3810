namespace ConUI
{
    /// <summary>The tab the policy editor (Window_AddProfile) opens on.</summary>
    public enum PolicyTab
    {
        General = 0,
        Security,
        Green,
        BIOS,
        Device,

        /// <summary>
        /// These aliases share values with earlier members: WindowSetting equals General (0) and
        /// DevCTL equals Device (4).
        /// </summary>
        WindowSetting = General,
        DevCTL = Device,
    }
}
