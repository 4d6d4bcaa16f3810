/*
 * Gives IHWComponentBaseMgr over BLUETOOTH its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWBluetoothMgr : IHWComponentBaseMgr<BLUETOOTH>
    {
    }
}
