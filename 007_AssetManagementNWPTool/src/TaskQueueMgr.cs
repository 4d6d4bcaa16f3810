/*
 * Keeps a queue of pending tasks in a TaskQueue.xml file under a given folder, with one WaitTask
 * element per task keyed by UUID and numeric category, and its arguments stored encrypted as Item
 * elements. The factory hands out a manager that holds only the file path, and every call loads
 * the whole file, queries or changes it and saves it back, so no task state stays in memory
 * between calls. Insert goes through Edit, which removes or merges an earlier task of the same
 * UUID and category and then calls InsertDirectly to append the element. Reads decrypt the
 * arguments back into TaskQueueEntry objects.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using CommLib;
using LogMgr;
using System.Security.Principal;
using System.Security.AccessControl;
namespace XMLParser
{
    /// <summary>
    /// Each call builds a new manager, so two managers on the same folder share nothing but the
    /// file.
    /// </summary>
    public static class TaskQueueFactory
    {
        public static ITaskQueueMgr GetTaskQueueMgr(string strPath)
        {
            return new TaskQueueMgr(strPath);
        }
    }

    internal class TaskQueueMgr : ITaskQueueMgr
    {
        private string _path;
        private string _fullPath;
        public TaskQueueMgr(string strPath)
        {
            _path = strPath;
            // The path is built by plain concatenation, so a folder C:\q gives C:\q\TaskQueue.xml.
            _fullPath = _path + @"\" + "TaskQueue.xml";

            // An existing file is kept with its tasks and rights. Only a missing one is created,
            // with the empty TaskQueue root that all queries below expect.
            if (!File.Exists(_fullPath))
            {
                XDocument xDoc =
                    new XDocument(new XElement("TaskQueue"));
                xDoc.Save(_fullPath);
                try // Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights
                {
                FileInfo filInfo = new FileInfo(_fullPath);
                FileSecurity filSecurity = filInfo.GetAccessControl();
                // Adds an allow rule giving the current process user full control, on top of the
                // rights the new file inherited.
                filSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, AccessControlType.Allow));
                filInfo.SetAccessControl(filSecurity);
                }
                catch (PlatformNotSupportedException) { }
            }
        }

        /// <summary>
        /// Appends a WaitTask element with an empty Argument child, then encrypts each argument
        /// with CommFunc.EncryptPassword and places it under an Argument element. Queries elsewhere
        /// read UUID, Category, Task and Argument without null checks, so every element must carry
        /// all four.
        /// </summary>
        protected void InsertDirectly(TaskQueueEntry tskEntry)
        {
            // to make the task queue element be created now, use these following codes .
            XElement xTaskQueue = XElement.Load(_fullPath);
            xTaskQueue.Add(new XElement("WaitTask",
                                        new XAttribute("UUID", tskEntry.UUID),
                                        new XAttribute("Category", ((int)tskEntry.Category).ToString()),
                                        new XAttribute("Task", ((int)tskEntry.Task).ToString()),
                                        new XElement("Argument")));

            if (tskEntry.Argument.Count > 0)
            {
                // add argument
                var els =
                xTaskQueue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == tskEntry.UUID && e1.Attribute("Category").Value == ((int)tskEntry.Category).ToString());
                // The query runs over the in-memory root, so it already includes the element just
                // added, which sits last in document order.
                if (els.Count() > 0 && tskEntry.Argument.Count > 0)
                {
                    // to remove if the same task can't appear in task queue twice.
                    // and push argument at the same time.
                    if (tskEntry.Category == TaskQueueCategory.SoftwareLicense && IsTaskExist(tskEntry.UUID, TaskQueueCategory.SoftwareLicense))
                    {
                        // IsTaskExist reads the file on disk, so it sees only earlier license
                        // entries, not the unsaved new one. Each argument goes to the first
                        // matching element that still has fewer than two items. Because els is
                        // re-run and Get re-reads the counts, an earlier entry with one item and
                        // arguments [a, b] gives a to the earlier entry and b to the new one.
                        foreach (string strArgv in tskEntry.Argument)
                        {
                            foreach (XElement ele in els)
                            {
                                TaskQueueEntry entry = Get(ele);
                                if (entry != null && entry.Argument.Count < 2)
                                {
                                    ele.Element("Argument").Add(
                                                    new XElement("Item",
                                                        new XAttribute("Data", CommFunc.EncryptPassword(strArgv))));
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // to push argument and encrypt.
                        foreach (string strArgv in tskEntry.Argument)
                        {
                            // Every argument goes to the first match in document order. When Edit
                            // has already removed the earlier match, that first match is the
                            // element just added.
                            els.ElementAt(0).Element("Argument").Add(
                                            new XElement("Item",
                                                new XAttribute("Data", CommFunc.EncryptPassword(strArgv))));
                        }
                    }
                }
            }

            // Nothing is written until this save, so an exception from encryption or a query
            // leaves the file unchanged.
            xTaskQueue.Save(_fullPath);
        }

        /// <summary>
        /// Insert data in the task queue
        /// </summary>
        /// <param name="tskEntry"></param>
        public void Insert(TaskQueueEntry tskEntry)
        {
            // here use the edit method to avoid the task duplicate.
            Edit(tskEntry.UUID, tskEntry.Category, tskEntry);
        }

        /// <summary>
        /// check whether same task exists, if exists, then replace it, or insert it. 
        /// </summary>
        /// <param name="tskEntry"></param>
        public void Edit(string strUUID, TaskQueueCategory eCategory, TaskQueueEntry tskEntry)
        {
            // if task exists, then delete it (for software license task exception)
            if (IsTaskExist(strUUID, eCategory) && eCategory != TaskQueueCategory.Unknown && eCategory != TaskQueueCategory.ChangePassword)
            {
                // A license task is matched on its first argument as well, so several licenses can
                // stay queued for one UUID and only the one naming the same software is replaced.
                // A license entry without arguments removes nothing.
                if (eCategory == TaskQueueCategory.SoftwareLicense)
                {
                    if (tskEntry.Argument.Count > 0)
                    {
                        DeleteSoftwareLicenseIfExist(strUUID, tskEntry.Argument[0]);
                    }
                }
                else
                {
                    // Removes every element with this UUID and category before the new one is
                    // appended, so a later insert replaces an earlier one.
                    Delete(strUUID, eCategory);
                }
            }

            // a pending password change keeps the old key the agent still holds and takes the newest key
            if (eCategory == TaskQueueCategory.Unknown || eCategory == TaskQueueCategory.ChangePassword)
            {
                // Unknown and ChangePassword tasks are never deleted above. They are merged here
                // with the first stored task of the same UUID and category.
                TaskQueueEntry entry = Get(tskEntry.UUID, tskEntry.Category);
                if (entry == null)
                {
                    InsertDirectly(tskEntry);
                    return;
                }

                if (entry.Argument.Count > 1 && tskEntry.Argument.Count > 1)
                {
                    // Only the second argument is replaced. Stored [k1, k2] merged with new [x,
                    // k3] becomes [k1, k3].
                    entry.Argument[1] = tskEntry.Argument[1];
                    Delete(entry.UUID, entry.Category);
                    // Deleting and then reinserting moves the merged task to the end of the queue
                    // and re-encrypts its arguments. When either side has fewer than two
                    // arguments, neither branch runs and the queue is left unchanged.
                    InsertDirectly(entry);
                    return;
                }
            }
            else
            {
                // Every other category is appended right away, after the deletion above.
                InsertDirectly(tskEntry);
                return;
            }
        }

        /// <summary>
        /// delete a task from the task queue.
        /// </summary>
        /// <param name="strUUID"></param>
        public void Delete(string strUUID)
        {
            XElement xue = XElement.Load(_fullPath);
            var els =         
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID);
            // els is a lazy query that ElementAt re-runs on the current children. Removing from
            // the last index down keeps the lower indices pointing at the same elements, while a
            // forward loop would shift them and skip matches.
            for (int i = els.Count() - 1; i >= 0;--i )
            {
                els.ElementAt(i).Remove();
            }
            xue.Save(_fullPath);
        }

        /// <summary>
        /// delete a task from the task queue.
        /// </summary>
        /// <param name="strUUID"></param>
        /// <param name="eCategory"></param>
        public void Delete(string strUUID, TaskQueueCategory eCategory)
        {
            XElement xue = XElement.Load(_fullPath);
            var els = 
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID && e1.Attribute("Category").Value == ((int)eCategory).ToString());
            // Same backward removal as in Delete(string), limited to one category.
            for (int i = els.Count() - 1; i >= 0; --i)
            {
                els.ElementAt(i).Remove();
            }
            xue.Save(_fullPath);
        }

        /// <summary>
        /// clear all elements in the task queue.
        /// </summary>
        public void Clear()
        {
            XElement xue = XElement.Load(_fullPath);
            // RemoveNodes drops every child but keeps the TaskQueue root, so the saved file stays
            // a valid empty queue.
            xue.RemoveNodes();
            xue.Save(_fullPath);
        }

        /// <summary>
        /// check whether a task exists or not.
        /// </summary>
        /// <param name="strUUID"></param>
        public bool IsTaskExist(string strUUID)
        {
            XElement xue = XElement.Load(_fullPath);
            var els = 
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID);
            if (els.Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the category by its integer text, the same form InsertDirectly writes.
        /// </summary>
        public bool IsTaskExist(string strUUID, TaskQueueCategory eCategory)
        {
            bool bResult = false;
            XElement xue = XElement.Load(_fullPath);
            var els =
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID && e1.Attribute("Category").Value == ((int)eCategory).ToString());
            if (els.Count() > 0)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// get all elements from task queue.
        /// </summary>
        public List<TaskQueueEntry> Get()
        {
            XElement xue = XElement.Load(_fullPath);
            var els =
                xue.Elements().
                Select(e1 => e1);
            // Returns an empty list for an empty queue. Elements come back in file order, which is
            // the order they were appended.
            return Get(ref els);
        }

        /// <summary>
        /// get task from the task queue.
        /// </summary>
        /// <param name="strUUID"></param>
        public List<TaskQueueEntry> Get(string strUUID)
        {
            XElement xue = XElement.Load(_fullPath);
            var els = 
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID);
            return Get(ref els);
        }

        protected List<TaskQueueEntry> Get(ref IEnumerable<XElement> elements)
        {
            List<TaskQueueEntry> lstTskEntry = new List<TaskQueueEntry>();
            for (int i = 0; i < elements.Count(); i++)
            {
                // Each index re-enumerates the query, which is harmless here because nothing is
                // removed while reading.
                lstTskEntry.Add(Get(elements.ElementAt(i)));
            }
            return lstTskEntry;
        }

        protected TaskQueueEntry Get(XElement xele)
        {
            // Items are read in document order, so argument positions survive a round trip through
            // the file.
            var decryptArgv = xele.Element("Argument").Elements().Select(e1 => e1.Attribute("Data").Value);
            List<string> lstArgv = new List<string>(decryptArgv);
            for (var i = 0; i < lstArgv.Count; i++)
            {
                lstArgv[i] = CommFunc.DecryptPassword(lstArgv[i]);
            }
            // Category and Task are stored as integer text. Convert.ToInt32 throws FormatException
            // on text that is not a number.
            TaskQueueEntry taskEntry = new TaskQueueEntry(
                        xele.Attribute("UUID").Value,
                        (TaskQueueCategory)Convert.ToInt32(xele.Attribute("Category").Value),
                        (TaskQueueItem)Convert.ToInt32(xele.Attribute("Task").Value),
                        lstArgv);
            return taskEntry;
        }

        /// <summary>
        /// Returns only the first match in document order, or null when none exists. Edit relies on
        /// this null to decide on a fresh insert.
        /// </summary>
        protected TaskQueueEntry Get(string strUUID, TaskQueueCategory eCategory)
        {
            XElement xue = XElement.Load(_fullPath);
            var els =
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID && e1.Attribute("Category").Value == ((int)eCategory).ToString());
            if (els.Count() > 0)
            {
                return Get(els.ElementAt(0));
            }

            return null;
        }

        /// <summary>
        /// Collects every license entry for the UUID, in file order, with decrypted arguments.
        /// </summary>
        protected List<TaskQueueEntry> GetSoftwareLicense(string strUUID)
        {
            XElement xue = XElement.Load(_fullPath);
            var els =
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID && e1.Attribute("Category").Value == ((int)TaskQueueCategory.SoftwareLicense).ToString());
            List<TaskQueueEntry> lstEntry = new List<TaskQueueEntry>();
            foreach (XElement ele in  els)
            {
                lstEntry.Add(Get(ele));
            }

            return lstEntry;
        }

        protected void DeleteSoftwareLicenseIfExist(string strUUID,string strSoftware)
        {
            XElement xue = XElement.Load(_fullPath);
            var els =
                xue.Elements().
                Where(e1 => e1.Attribute("UUID").Value == strUUID && e1.Attribute("Category").Value == ((int)TaskQueueCategory.SoftwareLicense).ToString());
            // Scanning from the end removes the last matching license entry in document order, and
            // only that one.
            for (int i = els.Count() - 1; i >= 0; --i)
            {
                TaskQueueEntry entry = Get(els.ElementAt(i));
                // The software name is compared without regard to case, so Foo and FOO count as
                // the same license.
                if(entry.Argument.Count > 0 &&  entry.Argument[0].ToLower()==strSoftware.ToLower())
                {
                    els.ElementAt(i).Remove();
                    // The file is saved only when an entry was removed. With no match, the loop
                    // ends and the file is left untouched.
                    xue.Save(_fullPath);
                    return;
                }
            }
        }
    }
}
