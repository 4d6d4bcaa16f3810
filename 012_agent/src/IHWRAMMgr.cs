/*
 * Gives IHWComponentBaseMgr over RAM its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWRAMMgr : IHWComponentBaseMgr<RAM>
    {
    }
}
