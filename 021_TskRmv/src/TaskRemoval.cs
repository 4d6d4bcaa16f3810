/*
 * Deletes the scheduled tasks listed in TaskScheduler.xml, which sits in a log folder under the
 * common application data directory. The constructor builds one Name_GUID task name per child
 * element of the XML root. On Windows versions whose major number is below 6, it passes each name
 * to the native DeleteTask export. Otherwise it deletes each name from the scheduler's root
 * folder, but only after FindTask confirms it is registered there.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using System.Linq;
using System.Runtime.InteropServices;

namespace TskRmv
{
    public class TaskRemoval
    {
        /// <summary>
        /// Native export used only on versions before 6; the caller ignores its returned bool.
        /// </summary>
        [DllImport("TskMgr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeleteTask(StringBuilder _taskname);

        /// <summary>
        /// All work happens at construction; a missing folder or XML file ends it early with
        /// nothing deleted, and any exception is swallowed.
        /// </summary>
        public TaskRemoval()
        {
            #region task
            try
            {
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                path = path + "\\OEM\\Office Manager Console\\Log";
                if (!System.IO.Directory.Exists(path))
                {
                    return;
                }
                else
                {
                    List<string> taskNames = new List<string>();
                    string xmlPath = path + @"\" + @"TaskScheduler.xml";
                    if (System.IO.File.Exists(xmlPath))
                    {
                        XElement xmlConfig = XElement.Load(xmlPath);                        
                        var xmlSec = xmlConfig.Elements().Select(t1 => t1);
                        //Count tasks in TaskScheduler.xml
                        for (int x = 0; x < xmlSec.Count(); x++)
                        {
                            // Each child element needs Name and GUID attributes, or the outer
                            // catch aborts every deletion; Name Backup with GUID 42 gives
                            // Backup_42.
                            string taskName = string.Format("{0}_{1}",xmlSec.ElementAt(x).Attribute("Name").Value, xmlSec.ElementAt(x).Attribute("GUID").Value) ;
                            taskNames.Add(taskName);
                        }
                    }
                    else
                        return; //Nothing to delete if TaskScheduler.xml doesn't exist

                    if( taskNames.Count >0)
                    {
                        //Both XP and Non-Vista/7 OS (Server 2003, etc.) is asssumed to be < 6.0
                        if (System.Environment.OSVersion.Version.Major < 6)   
                        {
                            foreach (string tskName in taskNames)
                            {
                                // A failure for one name is ignored so the remaining names are
                                // still tried.
                                try
                                {
                                    StringBuilder _tskName = new StringBuilder(tskName);
                                    DeleteTask(_tskName);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            TaskScheduler.TaskSchedulerClass scheduler = new TaskScheduler.TaskSchedulerClass();
                            scheduler.Connect(null, null, null, null);
                            TaskScheduler.ITaskFolder folder = scheduler.GetFolder(@"\");

                            for (int x = 0; x < taskNames.Count; x++)
                            {
                                if (FindTask(taskNames[x]))
                                {
                                    // Checking FindTask first keeps an unregistered name from
                                    // throwing into the outer catch and skipping the names after
                                    // it.
                                    folder.DeleteTask(taskNames[x], 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            #endregion
        }

        /// <summary>
        /// Returns whether a task with exactly this name exists in the root folder, opening its own
        /// scheduler connection on every call.
        /// </summary>
        public bool FindTask(string _taskName)
        {
            bool flgFind = false;
            TaskScheduler.TaskSchedulerClass scheduler = new TaskScheduler.TaskSchedulerClass();
            scheduler.Connect(null, null, null, null);
            TaskScheduler.ITaskFolder folder = scheduler.GetFolder(@"\");
            TaskScheduler.IRegisteredTaskCollection collection = folder.GetTasks(0);
            for (int i = 0; i < collection.Count; i++)
            {
                // The COM collection is indexed from 1, so the 0-based counter is shifted by one.
                if (collection[i + 1].Name == _taskName)
                {
                    flgFind = true;
                    break;
                }
            }
            return flgFind;
        }
    }
}
