/*
 * Declares the get/set pair for the single switch of the security section of a policy profile.
 */
namespace SysPfMgr
{
    public interface ISecurityPolicyProfileMgr
    {
        void SetSecurityEnable(bool Enable);
        bool GetSecurityEnable();
    }
}
