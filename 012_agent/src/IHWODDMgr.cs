/*
 * Gives IHWComponentBaseMgr over ODD its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWODDMgr : IHWComponentBaseMgr<ODD>
    {
    }
}
