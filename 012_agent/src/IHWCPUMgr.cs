/*
 * Gives IHWComponentBaseMgr over CPU its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWCPUMgr : IHWComponentBaseMgr<CPU>
    {
    }
}
