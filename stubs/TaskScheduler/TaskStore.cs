// Stand-in for the Windows Task Scheduler's task store: the tasks that the OS scheduler would keep,
// as one file on this machine. The managed side (TskMgr2, the TaskScheduler COM types) and the native
// TskMgr.dll (native/TskMgr.c) read and change the same file.
// One task a line, UTF-8, fields split by tabs:
//   Name  Enabled(1|0)  Program  Argument  WorkDir  Account  Comment  Schedule
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TaskScheduler
{
    public class StoredTask
    {
        public string Name = string.Empty;
        public bool Enabled;
        public string Program = string.Empty;
        public string Argument = string.Empty;
        public string WorkDir = string.Empty;
        public string Account = string.Empty;
        public string Comment = string.Empty;
        public string Schedule = string.Empty;
    }

    public static class TaskStore
    {
        // Same path as STORE_PATH in native/TskMgr.c (CommonApplicationData is /usr/share under Mono).
        public static readonly string StorePath = "/usr/share/TaskScheduler/Tasks.txt";

        private static readonly object _lock = new object();

        public static List<StoredTask> Load()
        {
            lock (_lock)
            {
                List<StoredTask> tasks = new List<StoredTask>();
                if (!File.Exists(StorePath))
                {
                    return tasks;
                }
                foreach (string line in File.ReadAllLines(StorePath, Encoding.UTF8))
                {
                    string[] f = line.Split('\t');
                    if (f.Length < 8 || f[0].Length == 0)
                    {
                        continue;
                    }
                    tasks.Add(new StoredTask
                    {
                        Name = f[0], Enabled = f[1] == "1", Program = f[2], Argument = f[3],
                        WorkDir = f[4], Account = f[5], Comment = f[6], Schedule = f[7]
                    });
                }
                return tasks;
            }
        }

        public static StoredTask Find(string name)
        {
            return Load().Find(t => t.Name == name);
        }

        /// <summary>Adds the task, or replaces the one of the same name.</summary>
        public static bool Register(StoredTask task)
        {
            return Change(tasks =>
            {
                tasks.RemoveAll(t => t.Name == task.Name);
                tasks.Add(task);
                return true;
            });
        }

        public static bool Delete(string name)
        {
            return Change(tasks => tasks.RemoveAll(t => t.Name == name) > 0);
        }

        public static bool Enable(string name, bool enable)
        {
            return Change(tasks =>
            {
                StoredTask task = tasks.Find(t => t.Name == name);
                if (task == null)
                {
                    return false;
                }
                task.Enabled = enable;
                return true;
            });
        }

        private static bool Change(Func<List<StoredTask>, bool> change)
        {
            lock (_lock)
            {
                List<StoredTask> tasks = Load();
                if (!change(tasks))
                {
                    return false;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
                StringBuilder sb = new StringBuilder();
                foreach (StoredTask t in tasks)
                {
                    sb.Append(Clean(t.Name)).Append('\t').Append(t.Enabled ? "1" : "0").Append('\t')
                      .Append(Clean(t.Program)).Append('\t').Append(Clean(t.Argument)).Append('\t')
                      .Append(Clean(t.WorkDir)).Append('\t').Append(Clean(t.Account)).Append('\t')
                      .Append(Clean(t.Comment)).Append('\t').Append(Clean(t.Schedule)).Append('\n');
                }
                File.WriteAllText(StorePath, sb.ToString(), new UTF8Encoding(false));
                return true;
            }
        }

        private static string Clean(string s)
        {
            return (s ?? string.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }
    }
}
