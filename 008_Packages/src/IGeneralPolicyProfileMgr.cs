/*
 * Declares a single Set/Get pair for one general-profile boolean switch.
 */
namespace SysPfMgr
{
    public interface IGeneralPolicyProfileMgr
    {
        void SetGeneralEnable(bool Enable);
        bool GetGeneralEnable();
    }
}
