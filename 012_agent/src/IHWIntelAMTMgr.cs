/*
 * Adds a version update to the generic component store for INTELAMT entries.
 */
namespace dBAccess
{
    public interface IHWIntelAMTMgr : IHWComponentBaseMgr<INTELAMT>
    {
        void UpdateVersion(string strVersion);
    }
}
