/*
 * Gives IHWComponentBaseMgr over VGA its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWVGAMgr : IHWComponentBaseMgr<VGA>
    {
    }
}
