/*
 * Gives IHWComponentBaseMgr over SOUNDDEVICE its own interface name and adds no members.
 */
namespace dBAccess
{
    public interface IHWSoundDeviceMgr : IHWComponentBaseMgr<SOUNDDEVICE>
    {
    }
}
