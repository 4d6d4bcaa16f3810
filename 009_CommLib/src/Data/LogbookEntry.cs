/*
 * Holds one logbook record; each shorter constructor chains into the full one, filling in the
 * current local time or an empty argument list, so every entry built here has a non-null Argument.
 */
using System;
using System.Collections.Generic;

namespace CommLib
{
    /// <summary>
    /// One entry of the console's logbook: when, which agent, what was done and how it ended.
    /// </summary>
    [Serializable]
    public class LogbookEntry
    {
        /// <summary>
        /// DateTime.Now stamps the entry in local time, not UTC.
        /// </summary>
        public LogbookEntry(string uuid, string computerName, LogbookAction action, LogbookResult result)
            : this(DateTime.Now, uuid, computerName, action, result, new List<string>())
        {
        }

        public LogbookEntry(DateTime entryDatetime, string uuid, string computerName, LogbookAction action, LogbookResult result)
            : this(entryDatetime, uuid, computerName, action, result, new List<string>())
        {
        }

        public LogbookEntry(DateTime entryDatetime, string uuid, string computerName, LogbookAction action, LogbookResult result, List<string> argument)
        {
            EntryDatetime = entryDatetime;
            UUID = uuid;
            AgentComputerName = computerName;
            LogAction = action;
            LogResult = result;
            // A null list becomes a new empty one; a passed list is kept by reference, so the
            // caller's later changes to it show here.
            Argument = argument ?? new List<string>();
        }

        /// <summary>
        /// No constructor sets Seq or LogCategory: they stay 0 and the enum's zero value until
        /// assigned.
        /// </summary>
        public int Seq { get; set; }
        public DateTime EntryDatetime { get; set; }
        public string UUID { get; set; }
        public string AgentComputerName { get; set; }
        public LogbookCategory LogCategory { get; set; }
        public LogbookAction LogAction { get; set; }
        public LogbookResult LogResult { get; set; }
        public List<string> Argument { get; set; }
    }
}
