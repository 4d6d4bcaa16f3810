/*
 * Declares the IE security section of a policy profile: a switch for the whole section, then, for
 * each of four zones (Internet, intranet, trusted sites, restricted sites), its own enable flag
 * and a CommLib.IESecLevel value.
 */
namespace SysPfMgr
{
    public interface IIESecurityPolicyProfileMgr
    {
        void SetIESecurityEnable(bool Enable);
        bool GetIESecurityEnable();

        void SetInternetZoneEnable(bool Enable);
        bool GetInternetZoneEnable();

        /// <summary>
        /// The SetInteretZone/GetInteretZone pair holds the Internet zone's level and is used under
        /// this spelling.
        /// </summary>
        void SetInteretZone(CommLib.IESecLevel eLevel);
        CommLib.IESecLevel GetInteretZone();

        void SetIntranetZoneEnable(bool Enable);
        bool GetIntranetZoneEnable();

        void SetIntranetZone(CommLib.IESecLevel eLevel);
        CommLib.IESecLevel GetIntranetZone();

        void SetTrustedSitesZoneEnable(bool Enable);
        bool GetTrustedSitesZoneEnable();

        void SetTrustedSitesZone(CommLib.IESecLevel eLevel);
        CommLib.IESecLevel GetTrustedSitesZone();

        void SetRestrictedSitesZoneEnable(bool Enable);
        bool GetRestrictedSitesZoneEnable();

        void SetRestrictedSitesZone(CommLib.IESecLevel eLevel);
        CommLib.IESecLevel GetRestrictedSitesZone();
    }
}
