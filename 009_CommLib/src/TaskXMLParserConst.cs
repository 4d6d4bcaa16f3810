namespace CommLib
{
    /// <summary>
    /// The kinds of a scheduled task and their names in TaskScheduler.xml. One name per value: the
    /// writer stores ToString() of each kind and the reader compares it with the name arrays below,
    /// which hold, at the index the reader looks at, the name of the kind it returns.
    /// ActionType's numbers are the console's action list (index + 1), TrigerType's its duration list.
    /// Callers that spell a kind otherwise use these names (see the README / commit); do not add alias members.
    /// </summary>
    public static class TaskXMLParserConst
    {
        public enum ActionType
        {
            Unknown = 0,
            DeployPolicy = 1,
            DeploySWPkg = 2,
            EnterSleep = 3,
            EnterHibernate = 4,
            ShutDown = 5,
            WakeOn = 6,
            GenerateAssetReport = 7,
            BootupCommandFile = 8,
            BootupWithParaCommandFile = 9,
            CreateShareFolder = 10,
            DeleteShareFolder = 11,
            SendEmail = 12,
            SendSyslog = 13,
            RunOneRunOnceCR8Script = 14,
        }

        public enum TrigerType
        {
            Unknown = 0,
            Once = 1,
            Daily = 2,
            WeekDay = 3,
            MonthDay = 4,
            EVERYDAY = 5,
        }

        public enum TargetType
        {
            Unknown = 0,
            SpecialAgents = 1,
            AllAgents = 2,
            FTAgents = 3,
            DatagenAgents = 4,
            AllGrouped = 5,
            AllNotGroup = 6,
        }

        public enum LastRunResult
        {
            Unknown = 0,
            OK = 1,
            Error = 2,
        }

        public static readonly string[] StrActionTypeArr = new string[]
        {
            ActionType.Unknown.ToString(),
            ActionType.BootupCommandFile.ToString(),
            ActionType.BootupWithParaCommandFile.ToString(),
            ActionType.CreateShareFolder.ToString(),
            ActionType.DeleteShareFolder.ToString(),
            ActionType.SendEmail.ToString(),
            ActionType.SendSyslog.ToString(),
            ActionType.RunOneRunOnceCR8Script.ToString(),
        };

        public static readonly string[] StrTrigerTypeArr = new string[]
        {
            TrigerType.Unknown.ToString(),
            TrigerType.Once.ToString(),
            TrigerType.Daily.ToString(),
            TrigerType.MonthDay.ToString(),
            TrigerType.WeekDay.ToString(),
        };

        public static readonly string[] StrTargetTypeArr = new string[]
        {
            TargetType.Unknown.ToString(),
            TargetType.SpecialAgents.ToString(),
            TargetType.AllAgents.ToString(),
            TargetType.FTAgents.ToString(),
            TargetType.DatagenAgents.ToString(),
        };
    }
}
