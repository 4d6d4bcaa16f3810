/*
 * System-configuration list store, which SqliteAgentMgr builds per agent UUID and clears when that
 * agent is deleted.
 */
using System.Collections.Generic;

namespace dBAccess
{
    public interface ISysConfiguration
    {
        int Insert(ref List<SysConfiguration> listSysConfiguration);
        void GetSysConfigurations(ref List<SysConfiguration> listSysConfiguration);
        int Clear();
    }
}
