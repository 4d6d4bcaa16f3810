/*
 * UserAccountPolicy carries the password and lockout values. GetUserAccountPolicy fills it from
 * the local resultant set of policy with two WMI queries, first the numeric settings and then the
 * boolean complexity flag. Only fields whose setting is found are written; the others keep
 * whatever the caller put in.
 */
using System;
using System.Management;
using LogMgr;

namespace SysEng
{
    /// <summary>
    /// Password and lockout policy of this machine's user accounts.
    /// </summary>
    public class UserAccountPolicy
    {
        public int MaxPasswordAge { get; set; }      // days
        public int MinPasswordAge { get; set; }      // days
        public int MinPasswordLength { get; set; }
        public bool PasswordComplexity { get; set; }
        public int LockoutBadCount { get; set; }
        public int LockoutDuration { get; set; }     // minutes
    }

    public static class OSUserAccount
    {
        /// <summary>
        /// Get the account policy in force, from the resultant set of policy (WMI root\rsop\computer).
        /// </summary>
        public static bool GetUserAccountPolicy(ref UserAccountPolicy _policy)
        {
            // Becomes true once at least one recognised setting is read, so the method returns
            // false when the policy holds none of them.
            bool bFound = false;
            try
            {
                // Connect throws when the namespace cannot be reached, and the catch below logs
                // the error.
                ManagementScope mgntScope = new ManagementScope(@"\root\rsop\computer");
                mgntScope.Connect();

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgntScope,
                    new WqlObjectQuery("select * from RSOP_SecuritySettingNumeric where precedence = 1"));
                foreach (ManagementObject obj in searcher.Get())
                {
                    int nSetting = Convert.ToInt32(obj["Setting"]);
                    switch (Convert.ToString(obj["KeyName"]))
                    {
                        case "MaximumPasswordAge": _policy.MaxPasswordAge = nSetting; break;
                        case "MinimumPasswordAge": _policy.MinPasswordAge = nSetting; break;
                        case "MinimumPasswordLength": _policy.MinPasswordLength = nSetting; break;
                        case "LockoutBadCount": _policy.LockoutBadCount = nSetting; break;
                        case "LockoutDuration": _policy.LockoutDuration = nSetting; break;
                        // Unknown keys skip the bFound update, so they cannot make the result
                        // true.
                        default: continue;
                    }
                    bFound = true;
                }
                searcher.Dispose();

                searcher = new ManagementObjectSearcher(mgntScope,
                    new WqlObjectQuery("select * from RSOP_SecuritySettingBoolean where KeyName = 'PasswordComplexity' and precedence = 1"));
                foreach (ManagementObject obj in searcher.Get())
                {
                    _policy.PasswordComplexity = Convert.ToBoolean(obj["Setting"]);
                    bFound = true;
                }
                searcher.Dispose();
            }
            catch (Exception ex)
            {
                // Any error returns false, even if some fields were already filled before the
                // exception.
                new Log("SysEng.txt", false).WriteLog(LogLevel.Error, "OSUserAccount->GetUserAccountPolicy(): " + ex.Message);
                return false;
            }
            return bFound;
        }
    }
}
