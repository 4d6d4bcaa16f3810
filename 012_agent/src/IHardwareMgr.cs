/*
 * Hardware record store; SqliteAgentMgr builds one per agent UUID and clears it.
 */
namespace dBAccess
{
    public interface IHardwareMgr
    {
        int Insert(Hardware hardware);
        void Gets(ref Hardware hardware);
        int Clear();
    }
}
