/*
 * Gives IHWComponentBaseMgr over BATTERY its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWBatteryMgr : IHWComponentBaseMgr<BATTERY>
    {
    }
}
