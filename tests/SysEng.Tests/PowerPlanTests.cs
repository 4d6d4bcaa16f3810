using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SysEng.Tests
{
    public class PowerPlanTests
    {
        [Fact]
        public void SetTimeoutsAreReadBackFromTheActivePlan()
        {
            using (RegistrySeed.Windows("6.1"))
            {
                Assert.True(PowerPlan.SetDimDisplay(4, 2));
                Assert.True(PowerPlan.SetTurnoffDisplay(10, 5));
                Assert.True(PowerPlan.SetComputerSleep(45, 20));

                StPwrPlanPolicy policy = new StPwrPlanPolicy();
                Assert.True(PowerPlan.GetPowerPlanPolicy(-1, ref policy));

                Assert.Equal(new[] { 240, 120, 600, 300, 2700, 1200 },
                             new[] { policy.wACDimDisplay, policy.wDCDimDisplay, policy.wACOffDisplay, policy.wDCOffDisplay, policy.wACSleep, policy.wDCSleep });
            }
        }

        [Fact]
        public void WindowsXPHasNoDimDisplay()
        {
            using (RegistrySeed.Windows("5.1"))
            {
                Assert.False(PowerPlan.SetDimDisplay(4, 2));
                Assert.True(PowerPlan.SetTurnoffDisplay(15, 5));

                StPwrPlanPolicy policy = new StPwrPlanPolicy();
                PowerPlan.GetPowerPlanPolicy(-1, ref policy);
                Assert.Equal(0, policy.wACDimDisplay);
                Assert.Equal(900, policy.wACOffDisplay);
            }
        }
    }
}
