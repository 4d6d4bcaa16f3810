/*
 * Tests the per-agent task queue kept in TaskQueue.xml. Entries are keyed by agent UUID and
 * category, and are found, read and deleted by one or both keys. A new entry with the same agent
 * and category replaces the waiting one. Secret arguments are not written to the file as given,
 * yet come back plain from Get.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommLib;
using XMLParser;
using Xunit;

namespace XMLParser.Tests
{
    public class TaskQueueTests : TempFolder
    {
        [Fact]
        public void QueueFindGetAndDeleteAnAgentsWaitingWork()
        {
            ITaskQueueMgr queue = TaskQueueFactory.GetTaskQueueMgr(Dir);
            queue.Insert(new TaskQueueEntry("uuid-a", TaskQueueCategory.ChangePassword, TaskQueueItem.ChangePassword, new List<string> { "s3cret!" }));
            queue.Insert(new TaskQueueEntry("uuid-a", TaskQueueCategory.RenameAgent, TaskQueueItem.RenameAgent, new List<string> { "PC-2" }));
            queue.Insert(new TaskQueueEntry("uuid-b", TaskQueueCategory.DeleteAgent, TaskQueueItem.DeleteAgent));

            // The password argument must not appear as given anywhere in the file.
            Assert.DoesNotContain("s3cret!", File.ReadAllText(Path.Combine(Dir, "TaskQueue.xml")));
            Assert.True(queue.IsTaskExist("uuid-a", TaskQueueCategory.ChangePassword));
            List<TaskQueueEntry> waiting = queue.Get("uuid-a");
            // Get(uuid) returns that agent's entries in insertion order and leaves out the other
            // agent's entry.
            Assert.Equal(new[] { TaskQueueItem.ChangePassword, TaskQueueItem.RenameAgent }, waiting.Select(e => e.Task).ToArray());
            Assert.Equal(new[] { "s3cret!" }, waiting[0].Argument);

            // Deleting by category removes only that entry; the rename for the same agent stays,
            // so the agent still has waiting work.
            queue.Delete("uuid-a", TaskQueueCategory.ChangePassword);
            Assert.False(queue.IsTaskExist("uuid-a", TaskQueueCategory.ChangePassword));
            Assert.True(queue.IsTaskExist("uuid-a"));
            queue.Delete("uuid-a");
            Assert.False(queue.IsTaskExist("uuid-a"));
            // Get with no UUID returns the whole queue; only the other agent's delete is left.
            Assert.Equal("uuid-b", queue.Get().Single().UUID);
        }

        [Fact]
        public void QueueingTheSameCategoryAgainReplacesTheWaitingEntry()
        {
            ITaskQueueMgr queue = TaskQueueFactory.GetTaskQueueMgr(Dir);
            queue.Insert(new TaskQueueEntry("uuid-a", TaskQueueCategory.RenameAgent, TaskQueueItem.RenameAgent, new List<string> { "PC-1" }));
            queue.Insert(new TaskQueueEntry("uuid-a", TaskQueueCategory.RenameAgent, TaskQueueItem.RenameAgent, new List<string> { "PC-2" }));

            // Only one entry remains, and it carries the newer argument.
            Assert.Equal(new[] { "PC-2" }, queue.Get("uuid-a").Single().Argument);
        }

        [Fact]
        public void ASecondLicenseKeyForTheSameAgentIsStoredEncryptedAndReadBackPlain()
        {
            ITaskQueueMgr queue = TaskQueueFactory.GetTaskQueueMgr(Dir);
            queue.Insert(new TaskQueueEntry("uuid-a", TaskQueueCategory.SoftwareLicense, TaskQueueItem.Unknown, new List<string> { "Office", "KEY-1" }));
            queue.Insert(new TaskQueueEntry("uuid-a", TaskQueueCategory.SoftwareLicense, TaskQueueItem.Unknown, new List<string> { "Visio", "KEY-2" }));

            Assert.DoesNotContain("KEY-2", File.ReadAllText(Path.Combine(Dir, "TaskQueue.xml")));
            // Contains rather than Single: this checks only that the second key is present and
            // read back plain, not how many license entries the agent holds.
            Assert.Contains(queue.Get("uuid-a"), e => e.Argument.SequenceEqual(new[] { "Visio", "KEY-2" }));
        }
    }
}
