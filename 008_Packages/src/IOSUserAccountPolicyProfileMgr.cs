/*
 * Declares the OS user account section of a policy profile as get/set pairs. It has a switch for
 * the section and groups for password complexity, password age, minimum length and lockout, each
 * with its own enable flag.
 */
namespace SysPfMgr
{
    public interface IOSUserAccountPolicyProfileMgr
    {
        void SetOSUserAccountEnable(bool Enable);
        bool GetOSUserAccountEnable();

        void SetPasswordComplexityEnable(bool Enable);
        bool GetPasswordComplexityEnable();

        void SetPasswordComplexity(bool Enable);
        bool GetPasswordComplexity();

        void SetPasswordAgeEnable(bool Enable);
        bool GetPasswordAgeEnable();

        /// <summary>
        /// Maximum and minimum ages are separate values under the single PasswordAge enable flag.
        /// </summary>
        void SetMaxPasswordAge(int Age);
        int GetMaxPasswordAge();

        void SetMinPasswordAge(int Age);
        int GetMinPasswordAge();

        void SetMinPasswordLenEnable(bool Enable);
        bool GetMinPasswordLenEnable();

        void SetMinPasswordLen(int Len);
        int GetMinPasswordLen();

        void SetPasswordLockEnable(bool Enable);
        bool GetPasswordLockEnable();

        /// <summary>
        /// The bad-attempt count and the minutes value belong to the PasswordLock group.
        /// </summary>
        void SetPasswordBadCount(int count);
        int GetPasswordBadCount();

        void SetPasswordDuration(int minutes);
        int GetPasswordDuration();
    }
}
