/*
 * Declares the get/set pair for the IE homepage section of a policy profile: a switch for the
 * section and the homepage text.
 */
namespace SysPfMgr
{
    public interface IIEHomepagePolicyProfileMgr
    {
        void SetIEHomepageEnable(bool Enable);
        bool GetIEHomepageEnable();

        void SetIEHomepage(string homepage);
        string GetIEHomepage();
    }
}
