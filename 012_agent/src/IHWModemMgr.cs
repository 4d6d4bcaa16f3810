/*
 * Gives IHWComponentBaseMgr over MODEM its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWModemMgr : IHWComponentBaseMgr<MODEM>
    {
    }
}
