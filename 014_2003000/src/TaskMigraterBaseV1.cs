using CommLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Xml.Linq;
using XMLParser;

namespace MigMgr
{
    /// <summary>
    /// Migrates tasks kept as attributes and child elements in TaskScheduler.xml into the manager
    /// returned by TaskSchedulerXMLFactory.
    /// </summary>
    public class TaskMigraterBaseV1 : TaskMigraterBase<TaskSchedulerV1> 
    {
        #region OverRide

        public TaskMigraterBaseV1(string strSrcPath, string strDBPath) 
            : base(strSrcPath, strDBPath)
        {
            listMigData = new List<TaskSchedulerV1>();
        }
        public override void GetData()
        {
            // The file is loaded outside the per-task try, so a missing or malformed file throws
            // out of GetData and Action.
            XElement xDoc = XElement.Load(_strSrcPath + @"\TaskScheduler.xml");
            var allXElements = from tasks in xDoc.Elements() 
                               select tasks;

            // Each child of the root is one task. A task missing any attribute read below, or
            // missing the ActionData, Triger or Target element, throws inside the try and is
            // skipped without a log entry, so one bad task does not stop the others.
            for (int i = 0; i < allXElements.Count(); i++)
            {
                try
                {
                    List<string> actionDataItems = new List<string>();
                    List<string> listDaysItems = new List<string>();
                    List<string> agentListItems = new List<string>();
                    List<string> groupListItems = new List<string>();

                    // Every child of ActionData must carry a Value attribute; one child without it
                    // drops the whole task.
                    var actionData = from actData in allXElements.ElementAt(i).Element("ActionData").Elements()
                                     select actData.Attribute("Value").Value;
                    if (actionData.Count() > 0)
                        actionDataItems = new List<string>(actionData);

                    // Days come in as strings from the Data attribute of each Triger child;
                    // Migrate turns them into integers.
                    var listDays = from days in allXElements.ElementAt(i).Element("Triger").Elements()
                                   select days.Attribute("Data").Value;
                    if (listDays.Count() > 0)
                        listDaysItems = new List<string>(listDays);
                    
                    // Only children of the first Target element whose Type is "UUID" count, and
                    // their own children hold agent UUIDs in Value. With none, agentListItems
                    // stays an empty list, never null.
                    var agents = from agent in allXElements.ElementAt(i).Element("Target").Elements()
                                 where agent.Attribute("Type").Value == "UUID"
                                 select agent;

                    if (agents.Count() > 0)
                    {
                        var target = from targets in agents.Elements()
                                     select targets.Attribute("Value").Value;
                        if (target.Count() > 0)
                            agentListItems = new List<string>(target);
                    }

                    // Group entries are gathered from children of every Target element with Type
                    // "Group". Each of their children gives one group name.
                    var groupLs = from ag in allXElements.ElementAt(i).Elements("Target").Elements()
                                  where ag.Attribute("Type").Value == "Group"
                                  select ag;

                    if (groupLs.Count() > 0)
                    {
                        var grpList = from @group in groupLs.Elements()
                                      select @group.Attribute("Value").Value;
                        if (grpList.Count() > 0)
                            groupListItems = new List<string>(grpList);
                    }

                    // Values stay raw strings here; parsing and the mapping to enums happen in
                    // Migrate.
                    listMigData.Add(new TaskSchedulerV1()
                    {
                        Name = allXElements.ElementAt(i).Attribute("Name").Value,
                        GUID = allXElements.ElementAt(i).Attribute("GUID").Value,
                        Enable = allXElements.ElementAt(i).Attribute("Enable").Value,
                        StartDate = allXElements.ElementAt(i).Attribute("StartDate").Value,
                        EndDate = allXElements.ElementAt(i).Attribute("EndDate").Value,
                        Time = allXElements.ElementAt(i).Attribute("Time").Value,
                        actiontype = allXElements.ElementAt(i).Attribute("Action").Value,
                        trigertype = allXElements.ElementAt(i).Element("Triger").Attribute("Type").Value,
                        targettype = allXElements.ElementAt(i).Element("Target").Attribute("Type").Value,
                        actionDataList = actionDataItems,
                        listDays = listDaysItems,
                        agentList = agentListItems,
                        groupList = groupListItems,
                        LastRunResult = allXElements.ElementAt(i).Attribute("LastRunResult").Value,
                        LastRunTime = allXElements.ElementAt(i).Attribute("LastRunTime").Value,
                        NextRunTime = allXElements.ElementAt(i).Attribute("NextRunTime").Value
                    });
                }
                catch (Exception e)
                { }
            }
        }
        /// <summary>
        /// Each task is written even when its dates fail to parse; such fields keep
        /// DateTime.MinValue, the value of new DateTime().
        /// </summary>
        public override void Migrate()
        {
            foreach(var item in listMigData)
            {
                var taskXMLMgr = TaskSchedulerXMLFactory.GetTaskScheduleXMLMgr(_strDBPath);
                List<int> listDays = new List<int>();
                try
                {
                    // If any day is not an integer, ToList throws before the assignment and the
                    // task migrates with no days at all.
                    listDays = (from e in item.listDays
                                select Convert.ToInt32(e)).ToList<int>();
                }
                catch(Exception e){ }

                DateTime dtSTART = new DateTime();
                DateTime dtEND = new DateTime();
                DateTime NEXT = new DateTime();
                DateTime LAST = new DateTime();
                int STARTSYEAR = 0;
                int STARTMON = 0;
                int STARTDAY = 0;
                int ENDSYEAR = 0;
                int ENDMON = 0;
                int ENDDAY = 0;
                int STARTHOUR = 0;
                int STARTMIN = 0;
                int STARTSEC = 0;
                int NEXTYEAR = 0;
                int NEXTMON = 0;
                int NEXTDAY = 0;
                int NEXTHOUR = 0;
                int NEXTMIN = 0;
                int NEXTSEC = 0;
                int LASTYEAR = 0;
                int LASTMON = 0;
                int LASTDAY = 0;
                int LASTHOUR = 0;
                int LASTMIN = 0;
                int LASTSEC = 0;

                //Start Date Time
                try
                {
                    // StartDate and EndDate are read as yyyyMMdd and Time as HHmmss, so Time
                    // "083015" gives 8:30:15. A string that is too short makes Substring throw.
                    STARTSYEAR = Convert.ToInt32(item.StartDate.Substring(0, 4));
                    STARTMON = Convert.ToInt32(item.StartDate.Substring(4, 2));
                    STARTDAY = Convert.ToInt32(item.StartDate.Substring(6, 2));
                    ENDSYEAR = Convert.ToInt32(item.EndDate.Substring(0, 4));
                    ENDMON = Convert.ToInt32(item.EndDate.Substring(4, 2));
                    ENDDAY = Convert.ToInt32(item.EndDate.Substring(6, 2));
                    STARTHOUR = Convert.ToInt32(item.Time.Substring(0, 2));
                    STARTMIN = Convert.ToInt32(item.Time.Substring(2, 2));
                    STARTSEC = Convert.ToInt32(item.Time.Substring(4, 2));
                    // dtSTART is assigned before dtEND is built. A bad EndDate therefore keeps the
                    // start and leaves only the end at MinValue, while a bad StartDate or Time
                    // leaves both at MinValue.
                    dtSTART = new DateTime(STARTSYEAR, STARTMON, STARTDAY,
                        STARTHOUR, STARTMIN, STARTSEC);
                    // The end date takes the start's time of day; EndDate carries no time of its
                    // own.
                    dtEND = new DateTime(ENDSYEAR, ENDMON, ENDDAY,
                        STARTHOUR, STARTMIN, STARTSEC);
                }
                catch (Exception e) { }

                //Next and Last Run Time
                try
                {
                    // NextRunTime and LastRunTime are 14 digits, yyyyMMddHHmmss. Each is parsed in
                    // its own try, so one bad value does not clear the other.
                    NEXTYEAR = Convert.ToInt32(item.NextRunTime.Substring(0, 4));
                    NEXTMON = Convert.ToInt32(item.NextRunTime.Substring(4, 2));
                    NEXTDAY = Convert.ToInt32(item.NextRunTime.Substring(6, 2));
                    NEXTHOUR = Convert.ToInt32(item.NextRunTime.Substring(8, 2));
                    NEXTMIN = Convert.ToInt32(item.NextRunTime.Substring(10, 2));
                    NEXTSEC = Convert.ToInt32(item.NextRunTime.Substring(12, 2));
                    NEXT = new DateTime(NEXTYEAR, NEXTMON, NEXTDAY,
                        NEXTHOUR, NEXTMIN, NEXTSEC);
                }
                catch (Exception e) { }

                try
                {
                    LASTYEAR = Convert.ToInt32(item.LastRunTime.Substring(0, 4));
                    LASTMON = Convert.ToInt32(item.LastRunTime.Substring(4, 2));
                    LASTDAY = Convert.ToInt32(item.LastRunTime.Substring(6, 2));
                    LASTHOUR = Convert.ToInt32(item.LastRunTime.Substring(8, 2));
                    LASTMIN = Convert.ToInt32(item.LastRunTime.Substring(10, 2));
                    LASTSEC = Convert.ToInt32(item.LastRunTime.Substring(12, 2));


                    LAST = new DateTime(LASTYEAR, LASTMON, LASTDAY,
                        LASTHOUR, LASTMIN, LASTSEC);
                }
                catch (Exception e) { }

                taskXMLMgr.Add(new TaskData()
                {
                    Name = item.Name,
                    GUID = item.GUID,
                    Enable = ((item.Enable == "Yes") ? 1 : 0) == 1,
                    StartDate = dtSTART,
                    EndDate = dtEND,
                    actiontype = GetActionType(item.actiontype),
                    trigertype = GetTrigerType(item.trigertype),
                    targettype = GetTargetType(item.targettype),
                    actionDataList = item.actionDataList,
                    listDays = listDays,
                    agentList = item.agentList,
                    groupList = item.groupList,
                    LastRunResult = GetLastRunResult(item.LastRunResult),
                    NextRunTime = NEXT,
                    LastRunTime = LAST
                });
            }
        }
        /// <summary>
        /// GetData must run first, because Migrate only walks listMigData. The list is never
        /// cleared, so a second Action call adds every task again.
        /// </summary>
        public override void Action()
        {
            GetData();
            Migrate();

        }
        #endregion

    }
}
