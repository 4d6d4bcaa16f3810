/*
 * Dashboard view choices and agent status; the zero-valued members are the defaults.
 */
using System.Windows;
using System.Windows.Controls;
using LogMgr;

namespace ConUI
{
    public enum DashView
    {
        AssetView = 0, LogView
    }

	public enum AgentStatus
	{
		Unknown = 0, Online = 1, Offline = 2
	}
}
