/*
 * Gives IHWComponentBaseMgr over NETWORK its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWNetworkMgr : IHWComponentBaseMgr<NETWORK>
    {
    }
}
