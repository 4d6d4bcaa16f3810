/*
 * Declares the get/set pairs a policy profile uses for its green (power saving) section: one
 * switch for the whole section, plus display dimming, display off and sleep timeouts, each held
 * separately for battery and plugged-in power.
 */
namespace SysPfMgr
{
    public interface IGreenPolicyProfileMgr
    {
        void SetGreenEnable(bool Enable);
        bool GetGreenEnable();

        /// <summary>
        /// The value is named Minutes, and each power setting has its own on-battery and plugged-in
        /// pair.
        /// </summary>
        void SetDimDisplayOnBattery(int Minutes);
        int GetDimDisplayOnBattery();

        void SetDimDisplayPluggedIn(int Minutes);
        int GetDimDisplayPluggedIn();

        void SetTurnOffDisplayOnBattery(int Minutes);
        int GetTurnOffDisplayOnBattery();

        void SetTurnOffDisplayPluggedIn(int Minutes);
        int GetTurnOffDisplayPluggedIn();

        void SetComputerSleepOnBattery(int Minutes);
        int GetComputerSleepOnBattery();

        void SetComputerSleepPluggedIn(int Minutes);
        int GetComputerSleepPluggedIn();
    }
}
