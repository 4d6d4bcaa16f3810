/*
 * Stores scheduled task definitions as TaskItem elements in one TaskScheduler.xml file under a
 * given folder, and converts between those elements and TaskData objects. Each method that touches
 * the file loads it from disk, and each change saves the whole file back, so the file is the only
 * shared state and nothing is cached between calls. Add writes a skeleton element through
 * AddNoSub, then fills in trigger days, action data and target agents and groups. Get and
 * GetByBUID read that same layout back through the private parse helpers. Edit is a delete
 * followed by an add, and RemoveDeletedAgent is built on Get, DeleteByGUID and Edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CommLib;

namespace XMLParser
{
    /// <summary>
    /// Keeps no task data in memory: the folder path and the derived file path are its whole state.
    /// </summary>
    public class TaskSchedulerXMLMgr : ITaskScheduleXMLMgr
    {
        #region Private member

        private string _strPath;
        /// <summary>
        /// The folder joined with TaskScheduler.xml by the platform's separator; every instance
        /// method reads and writes only this file.
        /// </summary>
        private string _strFilePath;
        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Creates the file with an empty TaskItems root when it does not exist, so later loads
        /// always find a root element. An existing file is left as it is, including its access
        /// rules.
        /// </summary>
        public TaskSchedulerXMLMgr(string strPath)
        {
            _strPath = strPath;
            _strFilePath = _strPath + System.IO.Path.DirectorySeparatorChar + "TaskScheduler.xml";
            if (!System.IO.File.Exists(_strFilePath))
            {
                //create it
                XDocument doc = new XDocument(
                            new XElement("TaskItems")
                    );
                // The access rule below is applied only on this creation path, never to a file
                // that was already there.
                doc.Save(_strFilePath);

                //Set full control rights (Windows ACLs; Mono throws PlatformNotSupportedException and the file keeps its default rights)
                try
                {
                System.IO.FileInfo FI = new System.IO.FileInfo(_strFilePath);
                System.Security.AccessControl.FileSecurity FS = FI.GetAccessControl();
                // Adds an Allow rule granting FullControl to the well-known World SID on the newly
                // created file.
                FS.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                FI.SetAccessControl(FS);
                }
                catch (PlatformNotSupportedException) { }
            }
        }
        #endregion

        #region Private function
        /// <summary>
        /// Appends a TaskItem skeleton holding all scalar attributes, an empty ActionData, a Triger
        /// holding only its type, and a Target holding two placeholder Items typed UUID and Group.
        /// Add fills those children afterwards. Dates are split: StartDate and EndDate keep only
        /// yyyyMMdd (8 characters), and Time holds StartDate's HHmmss (6 characters), so EndDate's
        /// own time of day is not stored.
        /// </summary>
        private void AddNoSub(ref XElement root, TaskData task, string strEnable)
        {
            root.Add(
                new XElement("TaskItem",
                       new XAttribute("Name", task.Name),
                       new XAttribute("GUID", task.GUID),
                       new XAttribute("Enable", strEnable),
                       new XAttribute("StartDate", task.StartDate.ToString("yyyyMMdd")),
                       new XAttribute("EndDate", task.EndDate.ToString("yyyyMMdd")),
                       new XAttribute("Time", task.StartDate.ToString("HHmmss")),
                       new XAttribute("NextRunTime", task.NextRunTime.ToString("yyyyMMddHHmmss")),
                       new XAttribute("LastRunTime", task.LastRunTime.ToString("yyyyMMddHHmmss")),
                       new XAttribute("LastRunResult", task.LastRunResult.ToString()),
                       new XAttribute("Action", task.actiontype.ToString()),
                       new XElement("ActionData"),
                       new XElement("Triger",
                                        new XAttribute("Type", task.trigertype.ToString())
                        ),
                       new XElement("Target",
                                        new XAttribute("Type", task.targettype.ToString()),
                                        new XElement("Item",
                                                         new XAttribute("Type", "UUID")
                                        ),
                                        new XElement("Item",
                                                         new XAttribute("Type", "Group")
                                        )
                        )
                )
            );
        }
        #endregion

        #region ITaskScheduleXMLMgr Members

        /// <summary>
        /// Returns false without touching the file when a task with the same name exists, compared
        /// ignoring case. Otherwise it appends the task, fills its children and saves.
        /// </summary>
        public bool Add(TaskData task)
        {
            bool bRet = false;
            // Loaded before IsExist, which loads its own copy; this first copy plus the new
            // element is what gets saved.
            XElement root = XElement.Load(_strFilePath);
            if (!IsExist(task.Name))
            {
                // Stored as Yes or No; Get treats only the exact text Yes as enabled.
                string strEnable = string.Empty;
                if (task.Enable)
                {
                    strEnable = "Yes";
                }
                else
                {
                    strEnable = "No";
                }
                AddNoSub(ref root, task, strEnable);

                if (task.trigertype == TaskXMLParserConst.TrigerType.MonthDay || task.trigertype == TaskXMLParserConst.TrigerType.WeekDay)
                {
                    // Finds the element just appended by name. Because IsExist ruled out another
                    // item with that name, the first match is the new one. The query is lazy and
                    // runs again on each ElementAt call.
                    var tTriger = from t1 in root.Elements() where t1.Attribute("Name").Value.ToLower() == task.Name.ToLower() select t1.Element("Triger");
                    // Each day number becomes an Item with a Data attribute under Triger, in list
                    // order; GetDays reads them back in the same order.
                    foreach (int t in task.listDays)
                    {
                        tTriger.ElementAt(0).Add(new XElement(
                                                "Item", new XAttribute("Data", t.ToString())));
                    }
                }

                // This set of six action types must stay identical to the sets in Get and
                // GetByBUID. Otherwise action data written here is not read back, or is looked for
                // under the wrong types.
                if (task.actiontype == TaskXMLParserConst.ActionType.BootupCommandFile || task.actiontype == TaskXMLParserConst.ActionType.BootupWithParaCommandFile || task.actiontype == TaskXMLParserConst.ActionType.RunOneRunOnceCR8Script
                    || task.actiontype == TaskXMLParserConst.ActionType.DeployPolicy || task.actiontype == TaskXMLParserConst.ActionType.DeploySWPkg || task.actiontype == TaskXMLParserConst.ActionType.GenerateAssetReport)
                {
                    var tActionData = from t1 in root.Elements() where t1.Attribute("Name").Value.ToLower() == task.Name.ToLower() select t1.Element("ActionData");
                    foreach (string s in task.actionDataList)
                    {
                        tActionData.ElementAt(0).Add(new XElement(
                                                "Item", new XAttribute("Value", s)));
                    }
                }

                // Only SpecialAgents fills the two placeholder Items; for other target types they
                // stay empty.
                if (task.targettype == TaskXMLParserConst.TargetType.SpecialAgents)
                {
                    var tTarget = from t0 in root.Elements() where t0.Attribute("Name").Value.ToLower() == task.Name.ToLower() select t0.Element("Target");
                    // Group names go under the Item typed Group and agent UUIDs under the Item
                    // typed UUID. Each value is a Data child with a Value attribute, the shape
                    // GetTargetItems reads.
                    var tGp = from gp in tTarget.Elements() where gp.Attribute("Type").Value == "Group" select gp;
                    foreach (string s in task.groupList)
                    {
                        tGp.ElementAt(0).Add(new XElement("Data", new XAttribute("Value", s)));
                    }

                    var tAgent = from agent in tTarget.Elements() where agent.Attribute("Type").Value == "UUID" select agent;
                    foreach (string s in task.agentList)
                    {
                        tAgent.ElementAt(0).Add(new XElement("Data", new XAttribute("Value", s)));
                    }
                }

                // True is returned only after all children are filled; the save follows
                // immediately.
                bRet = true;
                root.Save(_strFilePath);
            }
            return bRet;
        }

        /// <summary>
        /// Tries every task even after a failure and returns false if any Add returned false; an
        /// empty list returns true. Each Add loads and saves the file on its own.
        /// </summary>
        public bool Add(List<TaskData> listTask)
        {
            bool bRet = true;
            foreach (TaskData td in listTask)
            {
                if (!Add(td))
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Compares names ignoring case. An element that throws during the check, such as one
        /// without a Name attribute, is skipped by the empty catch. A null taskName makes every
        /// comparison throw inside the try, so the result is false.
        /// </summary>
        public bool IsExist(string taskName)
        {            
            bool bRet = false;
            XElement root = XElement.Load(_strFilePath);
            var tTask = root.Elements("TaskItem");
            foreach (XElement xe in tTask)
            {
                try{
                    if (xe.Attribute("Name").Value.ToLower() == taskName.ToLower())
                    {
                        bRet = true;
                        break;
                    }
                }
                catch (Exception)
                {
                }
                
            }
            return bRet;
        }

        /// <summary>
        /// Same scan as IsExist, but the GUID must match exactly, including case.
        /// </summary>
        public bool IsExistByGUID(string strGUID)
        {
            bool bRet = false;
            XElement root = XElement.Load(_strFilePath);
            var tTask = root.Elements("TaskItem");
            foreach (XElement xe in tTask)
            {
                try
                {
                    if (xe.Attribute("GUID").Value == strGUID)
                    {
                        bRet = true;
                        break;
                    }
                }
                catch (Exception)
                {
                }

            }
            return bRet;
        }

        /// <summary>
        /// Replaces the stored task whose name matches task.Name by deleting it and adding the new
        /// data. It returns false when no such name exists, so a task cannot be renamed this way:
        /// the lookup already uses the new name. Because Add appends, an edited task moves to the
        /// end of the file.
        /// </summary>
        public bool Edit(TaskData task)
        {
            bool bRet = false;
            if (Delete(task.Name))
            {
                if (Add(task))
                {
                    return true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Removes only the first TaskItem whose name matches ignoring case, then saves. When none
        /// matches it returns false and the file is not written.
        /// </summary>
        public bool Delete(string taskName)
        {
            bool bRet = false;
            XElement root = XElement.Load(_strFilePath);
            if (IsExist(taskName))
            {
                var Ele = from t1 in root.Elements() where t1.Attribute("Name").Value.ToLower() == taskName.ToLower() select t1;
                // The lookup runs over this method's own loaded root, not over the copy IsExist
                // loaded.
                Ele.ElementAt(0).Remove();
                root.Save(_strFilePath);
                bRet = true;
            }
            
            return bRet;
        }

        /// <summary>
        /// Deletes each name in turn and reports false if any single delete failed; an empty list
        /// gives true.
        /// </summary>
        public bool Delete(List<string> listTaskName)
        {
            bool bRet = true;
            foreach (string s in listTaskName)
            {
                if (!Delete(s))
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Needs an exact GUID match and removes only the first matching element.
        /// </summary>
        public bool DeleteByGUID(string strTaskGUID)
        {
            bool bRet = false;
            XElement root = XElement.Load(_strFilePath);
            if (IsExistByGUID(strTaskGUID))
            {
                var Ele = from t1 in root.Elements() where t1.Attribute("GUID").Value == strTaskGUID select t1;
                Ele.ElementAt(0).Remove();
                root.Save(_strFilePath);
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Same aggregation as Delete for a list: every GUID is tried, and one miss makes the
        /// result false.
        /// </summary>
        public bool DeleteByGUID(List<string> listTaskGUID)
        {
            bool bRet = true;
            foreach (string s in listTaskGUID)
            {
                if (!DeleteByGUID(s))
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Removes every child node of the root, comments included, but keeps the TaskItems root so
        /// later loads still succeed.
        /// </summary>
        public void Clear()
        {
            XElement root = XElement.Load(_strFilePath);
            root.RemoveNodes();
            root.Save(_strFilePath);
        }

        /// <summary>
        /// Returns the Name of every child element of the root in file order, so duplicates and
        /// case variants come back exactly as stored.
        /// </summary>
        public List<string> GetAllTaskName()
        {
            XElement root = XElement.Load(_strFilePath);
            var Ele = from n1 in root.Elements() select n1.Attribute("Name").Value;
            return new List<string>(Ele);
        }

        /// <summary>
        /// Same as GetAllTaskName but returns each GUID attribute, in file order.
        /// </summary>
        public List<string> GetAllTaskGUID()
        {
            XElement root = XElement.Load(_strFilePath);
            var Ele = from n1 in root.Elements() select n1.Attribute("GUID").Value;
            return new List<string>(Ele);
        }

        /// <summary>
        /// Returns the first element whose given attribute equals the value, ignoring case.
        /// ElementAt(0) throws ArgumentOutOfRangeException when nothing matches, so callers check
        /// existence first.
        /// </summary>
        private XElement GetTaskElement(string strAttr, string strAttrValue)
        {
            XElement root = XElement.Load(_strFilePath);
            var Ele = from e1 in root.Elements() where e1.Attribute(strAttr).Value.ToLower() == strAttrValue.ToLower() select e1;
            return Ele.ElementAt(0);
        }

        /// <summary>
        /// Attribute returns null for a missing name, so reading Value then throws
        /// NullReferenceException.
        /// </summary>
        private string GetMainAttributeValue(XElement xEle, string strAttr)
        {
            return xEle.Attribute(strAttr).Value;
        }

        /// <summary>
        /// Reads fixed positions: year 0–3, month 4–5, day 6–7, hour 8–9, minute 10–11, second
        /// 12–13. Any length other than 14 gives default(DateTime) instead of an error. Non-digit
        /// text makes Convert.ToInt32 throw FormatException, and an impossible value such as month
        /// 13 makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        private DateTime ParseStringToDateTime_yyyyMMddHHmmss(string strDate)
        {
            if (strDate.Length != 14)
            {
                return default(DateTime);
            }
            else
            {
                int year = Convert.ToInt32(strDate.Substring(0, 4));
                int month = Convert.ToInt32(strDate.Substring(4, 2));
                int day = Convert.ToInt32(strDate.Substring(6, 2));
                int hour = Convert.ToInt32(strDate.Substring(8, 2));
                int minute = Convert.ToInt32(strDate.Substring(10, 2));
                int second = Convert.ToInt32(strDate.Substring(12, 2));
                return new DateTime(year, month, day, hour, minute, second);
            }
        }

        /// <summary>
        /// Checks entries 1 through 7 of StrActionTypeArr in turn, then falls back to Enum.TryParse
        /// on the enum's member names. That lets a name written by Add with ToString read back even
        /// when no array entry equals it. Anything else maps to Unknown.
        /// </summary>
        private TaskXMLParserConst.ActionType ParseStringToActionType(string strActionType)
        {
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[1])
                return TaskXMLParserConst.ActionType.BootupCommandFile;
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[2])
                return TaskXMLParserConst.ActionType.BootupWithParaCommandFile;
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[3])
                return TaskXMLParserConst.ActionType.CreateShareFolder;
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[4])
                return TaskXMLParserConst.ActionType.DeleteShareFolder;
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[5])
                return TaskXMLParserConst.ActionType.SendEmail;
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[6])
                return TaskXMLParserConst.ActionType.SendSyslog;
            if (strActionType == TaskXMLParserConst.StrActionTypeArr[7])
                return TaskXMLParserConst.ActionType.RunOneRunOnceCR8Script;
            TaskXMLParserConst.ActionType consoleAction; // the console's own kinds (DeployPolicy … GenerateAssetReport), stored by name in Add
            // Enum.TryParse is case-sensitive here and also accepts a numeric string, even one not
            // defined in the enum.
            if (Enum.TryParse(strActionType, out consoleAction))
                return consoleAction;
            return TaskXMLParserConst.ActionType.Unknown;
        }

        /// <summary>
        /// Reads one attribute of the first child with the given name; a missing child or attribute
        /// throws NullReferenceException.
        /// </summary>
        private string GetElementAttribute(XElement xEle, string steElementName, string strElementAttribute)
        {
            return xEle.Element(steElementName).Attribute(strElementAttribute).Value;
        }

        /// <summary>
        /// Recognizes only entries 1 through 4 of StrTrigerTypeArr. Add writes
        /// trigertype.ToString(), so a type reads back only when its array text equals that name;
        /// anything else gives Unknown.
        /// </summary>
        private TaskXMLParserConst.TrigerType ParseStringToTrigerType(string strTriger)
        {
            if (strTriger == TaskXMLParserConst.StrTrigerTypeArr[1])
                return TaskXMLParserConst.TrigerType.Once;
            if (strTriger == TaskXMLParserConst.StrTrigerTypeArr[2])
                return TaskXMLParserConst.TrigerType.Daily;
            if (strTriger == TaskXMLParserConst.StrTrigerTypeArr[3])
                return TaskXMLParserConst.TrigerType.MonthDay;
            if (strTriger == TaskXMLParserConst.StrTrigerTypeArr[4])
                return TaskXMLParserConst.TrigerType.WeekDay;
            return TaskXMLParserConst.TrigerType.Unknown;
        }

        /// <summary>
        /// Same rule as the trigger parser, using entries 1 through 4 of StrTargetTypeArr against
        /// the name Add wrote.
        /// </summary>
        private TaskXMLParserConst.TargetType ParseStringToTargetType(string strTarget)
        {
            if (strTarget == TaskXMLParserConst.StrTargetTypeArr[1])
                return TaskXMLParserConst.TargetType.SpecialAgents;
            if (strTarget == TaskXMLParserConst.StrTargetTypeArr[2])
                return TaskXMLParserConst.TargetType.AllAgents;
            if (strTarget == TaskXMLParserConst.StrTargetTypeArr[3])
                return TaskXMLParserConst.TargetType.FTAgents;
            if (strTarget == TaskXMLParserConst.StrTargetTypeArr[4])
                return TaskXMLParserConst.TargetType.DatagenAgents;
            return TaskXMLParserConst.TargetType.Unknown;
        }

        /// <summary>
        /// Matches the exact Error and OK names written by Add; any other text, including Unknown
        /// itself, gives Unknown.
        /// </summary>
        private TaskXMLParserConst.LastRunResult ParseStringToLastRunResult(string strLastResult)
        {
            if (strLastResult == TaskXMLParserConst.LastRunResult.Error.ToString())
                return TaskXMLParserConst.LastRunResult.Error;
            if (strLastResult == TaskXMLParserConst.LastRunResult.OK.ToString())
                return TaskXMLParserConst.LastRunResult.OK;
            return TaskXMLParserConst.LastRunResult.Unknown;
        }

        /// <summary>
        /// Reads the Data attribute of every child of Triger, in document order; a child without
        /// Data throws NullReferenceException.
        /// </summary>
        private List<string> GetDays(XElement xEle)
        {
            var Ele = from d1 in xEle.Element("Triger").Elements() select d1.Attribute("Data").Value;
            return new List<string>(Ele);
        }

        /// <summary>
        /// Reads the Value attribute of every Item under ActionData, in the order Add wrote them.
        /// </summary>
        private List<string> GetActionData(XElement xEle)
        {
            var Ele = from d1 in xEle.Element("ActionData").Elements() select d1.Attribute("Value").Value;
            return new List<string>(Ele);
        }

        /// <summary>
        /// Any type text other than UUID selects the Group item. It collects the Value of each Data
        /// child of the matching Target Item. If several Items share the type, their values are
        /// joined in document order.
        /// </summary>
        private List<string> GetTargetItems(XElement xEle, string strTargetType)
        {
            string strAttrType = string.Empty;
            if (strTargetType == "UUID")
            {
                strAttrType = "UUID";
            }
            else
            {
                strAttrType = "Group";
            }
            var e1 = from d1 in xEle.Element("Target").Elements() where d1.Attribute("Type").Value == strAttrType select d1;
            var e2 = from d2 in e1.Elements() select d2.Attribute("Value").Value;
            return new List<string>(e2);
        }
        #endregion

        #region Parser

        /// <summary>
        /// Rebuilds a TaskData from the first TaskItem whose name matches ignoring case. When none
        /// matches it returns a newly constructed TaskData instead of null. Days, action data and
        /// agent and group lists are read only for the trigger, action and target types under which
        /// Add wrote them, and stay empty otherwise.
        /// </summary>
        public TaskData Get(string taskName)
        {
            if (IsExist(taskName))
            {
                XElement xEle = GetTaskElement("Name", taskName);

                #region Get root
                bool bEnable = false;
                if (GetMainAttributeValue(xEle, "Enable") == "Yes")
                    bEnable = true;
                string strStartDate = GetMainAttributeValue(xEle, "StartDate");
                string strEndDate = GetMainAttributeValue(xEle, "EndDate");
                string strTime = GetMainAttributeValue(xEle, "Time");
                string strAction = GetMainAttributeValue(xEle, "Action");
                string strTriger = GetElementAttribute(xEle, "Triger", "Type");
                string strTarget = GetElementAttribute(xEle, "Target", "Type");

                #endregion

                #region Parser triger and days
                List<int> listDays = new List<int>();
                var trigertype = ParseStringToTrigerType(strTriger);
                if (trigertype == TaskXMLParserConst.TrigerType.MonthDay || trigertype == TaskXMLParserConst.TrigerType.WeekDay)
                {

                    List<string> days = GetDays(xEle);
                    foreach (string s in days)
                    {
                        // Each stored day must be an integer string; other text makes
                        // Convert.ToInt32 throw FormatException.
                        listDays.Add(Convert.ToInt32(s));
                    }
                }
                #endregion

                #region Parser action type and action data
                TaskXMLParserConst.ActionType actiontype = TaskXMLParserConst.ActionType.Unknown;
                actiontype = ParseStringToActionType(strAction);
                List<string> listAcitonData = new List<string>();
                // Must list the same six action types as Add, or the stored ActionData items are
                // ignored.
                if (actiontype == TaskXMLParserConst.ActionType.BootupCommandFile || actiontype == TaskXMLParserConst.ActionType.BootupWithParaCommandFile || actiontype == TaskXMLParserConst.ActionType.RunOneRunOnceCR8Script
                    || actiontype == TaskXMLParserConst.ActionType.DeployPolicy || actiontype == TaskXMLParserConst.ActionType.DeploySWPkg || actiontype == TaskXMLParserConst.ActionType.GenerateAssetReport)
                {
                    listAcitonData = GetActionData(xEle);
                }
                #endregion

                #region Parser Agents and groups
                List<string> listAgents = new List<string>();
                List<string> listGroups = new List<string>();
                TaskXMLParserConst.TargetType targettype = ParseStringToTargetType(strTarget);
                // Only SpecialAgents has agent and group lists; other target types keep the two
                // empty lists created above.
                if (targettype == TaskXMLParserConst.TargetType.SpecialAgents)
                {
                    listAgents = GetTargetItems(xEle, "UUID");
                    listGroups = GetTargetItems(xEle, "Group");
                }
                #endregion

                TaskData task = new TaskData()
                {
                    Name = GetMainAttributeValue(xEle, "Name"),
                    GUID = GetMainAttributeValue(xEle, "GUID"),
                    Enable = bEnable,
                    StartDate = ParseStringToDateTime_yyyyMMddHHmmss(strStartDate + strTime),
                    EndDate = ParseStringToDateTime_yyyyMMddHHmmss(strEndDate + strTime),
                    NextRunTime = ParseStringToDateTime_yyyyMMddHHmmss(GetMainAttributeValue(xEle, "NextRunTime")),
                    LastRunTime = ParseStringToDateTime_yyyyMMddHHmmss(GetMainAttributeValue(xEle, "LastRunTime")),
                    LastRunResult = ParseStringToLastRunResult(GetMainAttributeValue(xEle, "LastRunResult")),
                    actiontype = actiontype,
                    trigertype = trigertype,
                    targettype = targettype,
                    listDays = listDays,
                    agentList = listAgents,
                    groupList = listGroups,
                    actionDataList = listAcitonData
                };

                return task;
            }
            // A task name that is not found gives a new TaskData from its parameterless
            // constructor, never null.
            return new TaskData();
        }

        /// <summary>
        /// Same reading as Get, keyed by GUID instead of name. Existence is checked with an exact
        /// GUID match, and the element is then fetched with a case-insensitive match.
        /// </summary>
        public TaskData GetByBUID(string taskGUID)
        {
            if (IsExistByGUID(taskGUID))
            {
                XElement xEle = GetTaskElement("GUID", taskGUID);

                #region Get root
                bool bEnable = false;
                if (GetMainAttributeValue(xEle, "Enable") == "Yes")
                    bEnable = true;
                string strStartDate = GetMainAttributeValue(xEle, "StartDate");
                string strEndDate = GetMainAttributeValue(xEle, "EndDate");
                string strTime = GetMainAttributeValue(xEle, "Time");
                string strAction = GetMainAttributeValue(xEle, "Action");
                string strTriger = GetElementAttribute(xEle, "Triger", "Type");
                string strTarget = GetElementAttribute(xEle, "Target", "Type");

                #endregion

                #region Parser triger and days
                List<int> listDays = new List<int>();
                var trigertype = ParseStringToTrigerType(strTriger);
                if (trigertype == TaskXMLParserConst.TrigerType.MonthDay || trigertype == TaskXMLParserConst.TrigerType.WeekDay)
                {

                    List<string> days = GetDays(xEle);
                    foreach (string s in days)
                    {
                        listDays.Add(Convert.ToInt32(s));
                    }
                }
                #endregion

                #region Parser action type and action data
                TaskXMLParserConst.ActionType actiontype = TaskXMLParserConst.ActionType.Unknown;
                actiontype = ParseStringToActionType(strAction);
                List<string> listAcitonData = new List<string>();
                if (actiontype == TaskXMLParserConst.ActionType.BootupCommandFile || actiontype == TaskXMLParserConst.ActionType.BootupWithParaCommandFile || actiontype == TaskXMLParserConst.ActionType.RunOneRunOnceCR8Script
                    || actiontype == TaskXMLParserConst.ActionType.DeployPolicy || actiontype == TaskXMLParserConst.ActionType.DeploySWPkg || actiontype == TaskXMLParserConst.ActionType.GenerateAssetReport)
                {
                    listAcitonData = GetActionData(xEle);
                }
                #endregion

                #region Parser Agents and groups
                List<string> listAgents = new List<string>();
                List<string> listGroups = new List<string>();
                TaskXMLParserConst.TargetType targettype = ParseStringToTargetType(strTarget);
                if (targettype == TaskXMLParserConst.TargetType.SpecialAgents)
                {
                    listAgents = GetTargetItems(xEle, "UUID");
                    listGroups = GetTargetItems(xEle, "Group");
                }
                #endregion

                TaskData task = new TaskData()
                {
                    Name = GetMainAttributeValue(xEle, "Name"),
                    GUID = GetMainAttributeValue(xEle, "GUID"),
                    Enable = bEnable,
                    StartDate = ParseStringToDateTime_yyyyMMddHHmmss(strStartDate + strTime),
                    EndDate = ParseStringToDateTime_yyyyMMddHHmmss(strEndDate + strTime),
                    NextRunTime = ParseStringToDateTime_yyyyMMddHHmmss(GetMainAttributeValue(xEle, "NextRunTime")),
                    LastRunTime = ParseStringToDateTime_yyyyMMddHHmmss(GetMainAttributeValue(xEle, "LastRunTime")),
                    LastRunResult = ParseStringToLastRunResult(GetMainAttributeValue(xEle, "LastRunResult")),
                    actiontype = actiontype,
                    trigertype = trigertype,
                    targettype = targettype,
                    listDays = listDays,
                    agentList = listAgents,
                    groupList = listGroups,
                    actionDataList = listAcitonData
                };

                return task;
            }
            return new TaskData();
        }

        /// <summary>
        /// Loads every task by name with one Get call per name, and each call reloads the file.
        /// When two items share a name ignoring case, both entries in the result come from the
        /// first of them.
        /// </summary>
        public List<TaskData> Get()
        {
            List<string> listTaskName = GetAllTaskName();
            List<TaskData> listTask = new List<TaskData>();
            TaskData task;
            foreach (string s in listTaskName)
            {
                task = Get(s);
                listTask.Add(task);
            }
            return listTask;
        }

        /// <summary>
        /// Works without an instance and never creates the file; a missing file gives an empty
        /// list. Each entry is the Name and the GUID joined by an underscore, so a task named A
        /// with GUID G yields A_G.
        /// </summary>
        public static List<string> GetTskNameInSystem(string strPath)
        {
            List<string> listRet = new List<string>();
            string strFilePath = strPath + System.IO.Path.DirectorySeparatorChar + "TaskScheduler.xml";
            if (System.IO.File.Exists(strFilePath))
            {
                XElement root = XElement.Load(strFilePath);
                var Ele = from t1 in root.Elements() select t1;
                for (int i = 0; i < Ele.Count(); i++)
                {
                    string strTmp = string.Format("{0}_{1}", Ele.ElementAt(i).Attribute("Name").Value, Ele.ElementAt(i).Attribute("GUID").Value);
                    listRet.Add(strTmp);
                }
            }
            return listRet;
        }

        /// <summary>
        /// Removes one agent UUID, ignoring case, from every SpecialAgents task that lists it. A
        /// task whose only target is that agent (one agent, no groups) is deleted by GUID. Any
        /// other matching task loses the agent and is rewritten through Edit, which moves it to the
        /// end of the file.
        /// </summary>
        public void RemoveDeletedAgent(string strUUID)
        {
            List<TaskData> listTD = Get();
            //Keep only the tasks whose agents include this UUID
            for (int i=listTD.Count-1; i>=0;i-- )
            {
                if (listTD[i].targettype == TaskXMLParserConst.TargetType.SpecialAgents)
                {
                    bool bFind = false;
                    foreach (string s in listTD[i].agentList)
                    {
                        if (s.ToLower() == strUUID.ToLower())
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        listTD.RemoveAt(i);
                    }
                }
                else
                {
                    // Tasks with any other target type are dropped from the work list, so they are
                    // never rewritten.
                    listTD.RemoveAt(i);
                }
                
            }

            //Update the task
            foreach (TaskData td in listTD)
            {
                // The filter above guarantees the list contains the UUID, so a count of 1 means it
                // is the only agent.
                if (td.agentList.Count == 1 && td.groupList.Count == 0)
                {
                    DeleteByGUID(td.GUID);
                }
                else
                {
                    // Removes a single occurrence, the last one in the list, because the loop runs
                    // backwards. A task with groups and this single agent is kept with an empty
                    // agent list.
                    for (int i = td.agentList.Count-1; i >= 0; i--)
                    {
                        if (td.agentList[i].ToLower() == strUUID.ToLower())
                        {
                            td.agentList.RemoveAt(i);
                            break;
                        }
                    }

                    // Edit finds the stored element by td.Name, then re-adds it with the same GUID
                    // and run times read by Get.
                    Edit(td);
                }
            }
        }

        /// <summary>
        /// Changes only the NextRunTime attribute of the first TaskItem whose GUID matches ignoring
        /// case, written as yyyyMMddHHmmss. When none matches, nothing is saved.
        /// </summary>
        public void UpdateNextRunTime(string strGUID, DateTime dtNextRunTime)
        {
            XElement root = XElement.Load(_strFilePath);
            var task = from t1 in root.Elements() where t1.Attribute("GUID").Value.ToLower() == strGUID.ToLower() select t1;
            if (task.Count() > 0)
            {
                task.ElementAt(0).Attribute("NextRunTime").Value = dtNextRunTime.ToString("yyyyMMddHHmmss");
                root.Save(_strFilePath);
            }
        }

        /// <summary>
        /// Same lookup as UpdateNextRunTime, writing LastRunTime in the 14-character format the
        /// parser reads back.
        /// </summary>
        public void UpdateLastRunTime(string strGUID, DateTime dtLastRunTime)
        {
            XElement root = XElement.Load(_strFilePath);
            var task = from t1 in root.Elements() where t1.Attribute("GUID").Value.ToLower() == strGUID.ToLower() select t1;
            if (task.Count() > 0)
            {
                task.ElementAt(0).Attribute("LastRunTime").Value = dtLastRunTime.ToString("yyyyMMddHHmmss");
                root.Save(_strFilePath);
            }
        }

        /// <summary>
        /// Same lookup again; the result is stored by enum name, which ParseStringToLastRunResult
        /// maps back for Error and OK.
        /// </summary>
        public void UpdateLastRunResult(string strGUID, TaskXMLParserConst.LastRunResult lastRunResult)
        {
            XElement root = XElement.Load(_strFilePath);
            var task = from t1 in root.Elements() where t1.Attribute("GUID").Value.ToLower() == strGUID.ToLower() select t1;
            if (task.Count() > 0)
            {
                task.ElementAt(0).Attribute("LastRunResult").Value = lastRunResult.ToString();
                root.Save(_strFilePath);            
            }
        }
        #endregion
    }
}
