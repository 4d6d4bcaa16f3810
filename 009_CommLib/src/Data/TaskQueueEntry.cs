/*
 * Holds one queued job; its properties have private setters, so they cannot be reassigned once
 * built, and the short constructor chains to the full one with an empty argument list.
 */
using System.Collections.Generic;

namespace CommLib
{
    /// <summary>A job queued for an agent until it is online (TaskQueue.xml).</summary>
    public class TaskQueueEntry
    {
        public TaskQueueEntry(string uuid, TaskQueueCategory category, TaskQueueItem task)
            : this(uuid, category, task, new List<string>())
        {
        }

        public TaskQueueEntry(string uuid, TaskQueueCategory category, TaskQueueItem task, List<string> argument)
        {
            UUID = uuid;
            Category = category;
            Task = task;
            // Null becomes an empty list; a passed list is kept by reference, not copied.
            Argument = argument ?? new List<string>();
        }

        public string UUID { get; private set; }
        public TaskQueueCategory Category { get; private set; }
        public TaskQueueItem Task { get; private set; }
        public List<string> Argument { get; private set; }
    }
}
