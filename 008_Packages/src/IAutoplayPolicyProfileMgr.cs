/*
 * Declares boolean Set/Get pairs for autoplay and autorun flags; InnerPolicyFactory returns an
 * implementation built from a file path and profile name.
 */
namespace SysPfMgr
{
    public interface IAutoplayPolicyProfileMgr
    {
        void SetAutoplayClassEnable(bool Enable);
        bool GetAutoplayClassmEnable();

        void SetAutoplayEnable(bool Enable);
        bool GetAutoplayEnable();

        void SetAutoplay(bool Enable);
        bool GetAutoplay();

        void SetAutoRunEnable(bool Enable);
        bool GetAutoRunEnable();

        void SetAutoRun(bool Enable);
        bool GetAutoRun();
    }
}
