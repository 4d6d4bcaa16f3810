namespace CommLib
{
    /// <summary>Power plan times of a policy (plugged in and on battery).</summary>
    public class PowerPlanSetting
    {
        public int DimDisplay_PlugIn { get; set; }
        public int DimDisplay_Battery { get; set; }
        public int TurnOffDisplay_Plug { get; set; }
        public int TurnOffDisplay_Battery { get; set; }
        public int S3_PlugIn { get; set; }
        public int S3_Battery { get; set; }
    }
}
