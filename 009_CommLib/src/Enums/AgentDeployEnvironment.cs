namespace CommLib
{
    /// <summary>
    /// Whether an agent meets the environment a deployment asks for. A new agent
    /// passes until the console's OS filter says otherwise.
    /// The callers' spellings of one value are aliases (the value is only compared).
    /// </summary>
    public enum AgentDeployEnvironment
    {
        OSFilterPass = 0,
        NoAgentDeployEnvironment = OSFilterPass,
        win = OSFilterPass,

        OSFilterNotPass = 1,
        win_doesnot_meet_environment = OSFilterNotPass,
    }
}
