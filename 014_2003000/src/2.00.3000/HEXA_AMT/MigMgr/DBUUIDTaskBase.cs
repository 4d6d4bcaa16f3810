using System;
using System.Collections.Generic;
using CommLib;

namespace MigMgr
{
    public abstract class TaskMigraterBase<T>
    {
        protected string _strSrcPath;
        protected string _strDBPath;
        protected List<T> listMigData;


        public abstract void GetData();
        public abstract void Migrate();
        public abstract void Action();

        public TaskMigraterBase(string strSrcPath
                                             ,string strDBPath)
        {
            _strSrcPath = strSrcPath;
            _strDBPath = strDBPath;
        }

        protected virtual TaskXMLParserConst.ActionType GetActionType(string strType)
        {

            switch (strType)
            {
                case "DeploySystemSettingsProfile": return TaskXMLParserConst.ActionType.DeploySystemSettingsProfile;
                case "DeploySystemSettingsSoftware": return TaskXMLParserConst.ActionType.DeploySystemSettingsSoftware;
                case "EnterSleep": return TaskXMLParserConst.ActionType.EnterSleep;
                case "EnterHibernate": return TaskXMLParserConst.ActionType.EnterHibernate;
                case "ShutDown": return TaskXMLParserConst.ActionType.ShutDown;
                case "WakeUp": return TaskXMLParserConst.ActionType.WakeUp;
                case "GenerateAssetReport": return TaskXMLParserConst.ActionType.GenerateAssetReport;
                
                case "ActionTypeNone":
                default:
                    break;
            }
            return TaskXMLParserConst.ActionType.ActionTypeNone;
        }
        protected virtual TaskXMLParserConst.TrigerType GetTrigerType(string strType)
        {
            switch (strType)
            {
                case "OneTime": return TaskXMLParserConst.TrigerType.OneTime;
                case "Daily": return TaskXMLParserConst.TrigerType.Daily;
                case "Weekly": return TaskXMLParserConst.TrigerType.Weekly;
                case "Monthly": return TaskXMLParserConst.TrigerType.Monthly;

                case "None":
                default:
                    break;
            }
            return TaskXMLParserConst.TrigerType.None;
        }
        protected virtual TaskXMLParserConst.TargetType GetTargetType(string strType)
        {
            switch (strType)
            {
                    case "Normal":         return TaskXMLParserConst.TargetType.Normal;
                    case "All":            return TaskXMLParserConst.TargetType.All;
                    case "AllGrouped":     return TaskXMLParserConst.TargetType.AllGrouped;
                    case "AllNotGroup":   return TaskXMLParserConst.TargetType.AllNotGroup;

                    case "None":
                    default:
                    break;
            }
             return TaskXMLParserConst.TargetType.None;    

        }
        protected virtual TaskXMLParserConst.LastRunResult GetLastRunResult(string strResult)
        {
            switch (strResult)
            {
                case "Success": return TaskXMLParserConst.LastRunResult.Success;
                case "Failed":  return TaskXMLParserConst.LastRunResult.Failed;

                case "NeverRun":
                default:
                    break;
            }
            return TaskXMLParserConst.LastRunResult.NeverRun;

        }

    }


}
