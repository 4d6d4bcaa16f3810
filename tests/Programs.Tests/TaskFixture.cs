using System;
using System.Collections.Generic;
using System.IO;
using CommLib;
using Microsoft.Win32;
using XMLParser;

namespace Programs.Tests
{
    /// <summary>
    /// Keeps the console's TaskScheduler.xml (in DBPath) and the log switch as they were before a test,
    /// and adds tasks to the XML as the service does.
    /// </summary>
    public abstract class TaskTestBase : IDisposable
    {
        protected readonly string XmlPath = CommDef.DBPath() + "\\TaskScheduler.xml";
        private readonly string _savedXml;
        private readonly bool _createdDBPath;
        private readonly object _savedLogSwitch;
        protected readonly List<string> Cleanup = new List<string>();

        protected TaskTestBase()
        {
            _createdDBPath = !Directory.Exists(CommDef.DBPath());
            Directory.CreateDirectory(CommDef.DBPath());
            if (File.Exists(XmlPath))
            {
                _savedXml = File.ReadAllText(XmlPath);
                File.Delete(XmlPath);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath_Log))
            {
                _savedLogSwitch = key.GetValue(CommDef._RegKey_Log);
                key.SetValue(CommDef._RegKey_Log, "1");
            }
        }

        public virtual void Dispose()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CommDef._RegPath_Log))
            {
                if (_savedLogSwitch == null) key.DeleteValue(CommDef._RegKey_Log, false);
                else key.SetValue(CommDef._RegKey_Log, _savedLogSwitch);
            }
            File.Delete(XmlPath);
            if (_savedXml != null) File.WriteAllText(XmlPath, _savedXml);
            foreach (string path in Cleanup)
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else if (File.Exists(path)) File.Delete(path);
            }
            if (_createdDBPath) Directory.Delete(CommDef.DBPath(), true);
        }

        protected TaskData AddTask(string name, TaskXMLParserConst.ActionType action, params string[] actionData)
        {
            TaskData task = new TaskData
            {
                Name = name,
                GUID = Guid.NewGuid().ToString(),
                Enable = true,
                trigertype = TaskXMLParserConst.TrigerType.Daily,
                listDays = new List<int>(),
                StartDate = DateTime.Today.AddDays(-1).AddHours(9),
                EndDate = DateTime.Today.AddYears(1),
                NextRunTime = DateTime.Today.AddHours(9),
                LastRunTime = new DateTime(2000, 1, 1),
                actiontype = action,
                actionDataList = new List<string>(actionData),
                targettype = TaskXMLParserConst.TargetType.AllAgents,
                groupList = new List<string>(),
                agentList = new List<string>()
            };
            TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(CommDef.DBPath()).Add(task);
            return task;
        }

        protected static string LogText(string file)
        {
            string path = CommDef.DBPath() + "\\" + Environment.UserName + "_" + file;
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }
}
