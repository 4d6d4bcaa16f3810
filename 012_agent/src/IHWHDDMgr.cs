/*
 * Gives IHWComponentBaseMgr over HDD its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWHDDMgr : IHWComponentBaseMgr<HDD>
    {
    }
}
