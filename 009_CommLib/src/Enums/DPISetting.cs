namespace CommLib
{
    /// <summary>Screen DPI the console's images are chosen for.</summary>
    public enum DPISetting
    {
        DPISetting_96 = 96,
        DPISetting_144 = 144,
        DPISetting_192 = 192,
    }
}
