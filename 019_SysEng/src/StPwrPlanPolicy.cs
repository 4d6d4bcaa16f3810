namespace SysEng
{
    /// <summary>
    /// Timeouts of the active power plan, in seconds, as the vendor power plan DLLs return them (PowerPlan.GetPowerPlanPolicy).
    /// </summary>
    public struct StPwrPlanPolicy
    {
        /// <summary>
        /// AC fields hold the timeouts on mains power, DC fields those on battery.
        /// </summary>
        public int wACDimDisplay;
        public int wDCDimDisplay;
        public int wACOffDisplay;
        public int wDCOffDisplay;
        public int wACSleep;
        public int wDCSleep;
    }
}
