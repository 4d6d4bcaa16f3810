// Stand-in for the Task Scheduler 2.0 COM types (taskschd.dll, imported as namespace TaskScheduler):
// the scheduler, its root folder and the registered tasks, read from and changed in the task store
// (TaskStore) that TskMgr2 and the native TskMgr.dll write. Only the members the project calls.
using System;
using System.Collections.Generic;

namespace TaskScheduler
{
    public interface IRegisteredTask
    {
        string Name { get; }
    }

    public interface IRegisteredTaskCollection
    {
        int Count { get; }

        /// <summary>1-based, as the COM collection.</summary>
        IRegisteredTask this[object index] { get; }
    }

    public interface ITaskFolder
    {
        IRegisteredTaskCollection GetTasks(int flags);

        void DeleteTask(string Name, int flags);
    }

    public class TaskSchedulerClass
    {
        private bool _connected = false;

        public void Connect(object serverName, object user, object domain, object password)
        {
            // Any non-empty server name throws here, whereas Task Scheduler 2.0 connects to remote
            // machines; user, domain and password are ignored.
            if (serverName != null && !String.IsNullOrEmpty(serverName.ToString()))
            {
                throw new NotSupportedException("Only the scheduler of this machine is served.");
            }
            _connected = true;
        }

        public ITaskFolder GetFolder(string Path)
        {
            if (!_connected)
            {
                throw new InvalidOperationException("Connect has not been called.");
            }
            // Only the root folder exists in this stub; the real scheduler also opens subfolders.
            if (Path != @"\")
            {
                throw new System.IO.FileNotFoundException("No such task folder: " + Path);
            }
            return new RootFolder();
        }

        private class RootFolder : ITaskFolder
        {
            /// <summary>
            /// flags is ignored here; the real GetTasks leaves out hidden tasks unless flags
            /// includes TASK_ENUM_HIDDEN (1).
            /// </summary>
            public IRegisteredTaskCollection GetTasks(int flags)
            {
                return new TaskCollection(TaskStore.Load());
            }

            public void DeleteTask(string Name, int flags)
            {
                if (!TaskStore.Delete(Name))
                {
                    throw new System.IO.FileNotFoundException("No such task: " + Name);
                }
            }
        }

        private class TaskCollection : IRegisteredTaskCollection
        {
            private readonly List<StoredTask> _tasks;

            public TaskCollection(List<StoredTask> tasks)
            {
                _tasks = tasks;
            }

            public int Count
            {
                get { return _tasks.Count; }
            }

            public IRegisteredTask this[object index]
            {
                get
                {
                    return new RegisteredTask(_tasks[Convert.ToInt32(index) - 1]);
                }
            }
        }

        private class RegisteredTask : IRegisteredTask
        {
            private readonly StoredTask _task;

            public RegisteredTask(StoredTask task)
            {
                _task = task;
            }

            public string Name
            {
                get { return _task.Name; }
            }
        }
    }
}
