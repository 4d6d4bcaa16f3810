/*
 * Gives IHWComponentBaseMgr over CHIPSET its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWChipsetMgr : IHWComponentBaseMgr<CHIPSET>
    {
    }
}
