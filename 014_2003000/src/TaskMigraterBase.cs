/*
 * Abstract base for task migraters. It keeps the source and target paths and a typed list of
 * migrated items, and declares GetData, Migrate and Action for subclasses to implement. Its
 * protected helpers map task strings from stored data to TaskXMLParserConst enum values. Each
 * helper accepts one or two spellings per value and falls back to Unknown for anything else,
 * including null. Subclasses may override any of the four mappers.
 */
using System;
using System.Collections.Generic;
using CommLib;

namespace MigMgr
{
    public abstract class TaskMigraterBase<T>
    {
        protected string _strSrcPath;
        protected string _strDBPath;
        /// <summary>
        /// Item list for subclasses to fill. The constructor does not create it, so it is null
        /// until a subclass assigns it.
        /// </summary>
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

        /// <summary>
        /// Matching is exact and case-sensitive: "DeployPolicy" maps to DeployPolicy, while
        /// "deploypolicy" falls through to Unknown.
        /// </summary>
        protected virtual TaskXMLParserConst.ActionType GetActionType(string strType)
        {

            switch (strType)
            {
                case "DeploySystemSettingsProfile": case "DeployPolicy": return TaskXMLParserConst.ActionType.DeployPolicy;
                case "DeploySystemSettingsSoftware": case "DeploySWPkg": return TaskXMLParserConst.ActionType.DeploySWPkg;
                case "EnterSleep": return TaskXMLParserConst.ActionType.EnterSleep;
                case "EnterHibernate": return TaskXMLParserConst.ActionType.EnterHibernate;
                case "ShutDown": return TaskXMLParserConst.ActionType.ShutDown;
                case "WakeUp": case "WakeOn": return TaskXMLParserConst.ActionType.WakeOn;
                case "GenerateAssetReport": return TaskXMLParserConst.ActionType.GenerateAssetReport;
                
                // ActionTypeNone shares the default branch, so it too yields Unknown rather than a
                // separate value.
                case "ActionTypeNone":
                default:
                    break;
            }
            return TaskXMLParserConst.ActionType.Unknown;
        }
        /// <summary>
        /// Older and newer spellings collapse to one value: both "OneTime" and "Once" give Once,
        /// and "None" gives Unknown.
        /// </summary>
        protected virtual TaskXMLParserConst.TrigerType GetTrigerType(string strType)
        {
            switch (strType)
            {
                case "OneTime": case "Once": return TaskXMLParserConst.TrigerType.Once;
                case "Daily": return TaskXMLParserConst.TrigerType.Daily;
                case "Weekly": case "WeekDay": return TaskXMLParserConst.TrigerType.WeekDay;
                case "Monthly": case "MonthDay": return TaskXMLParserConst.TrigerType.MonthDay;

                case "None":
                default:
                    break;
            }
            return TaskXMLParserConst.TrigerType.Unknown;
        }
        /// <summary>
        /// Six spellings map to four target kinds; for example, "Normal" yields SpecialAgents.
        /// </summary>
        protected virtual TaskXMLParserConst.TargetType GetTargetType(string strType)
        {
            switch (strType)
            {
                    case "Normal": case "SpecialAgents": return TaskXMLParserConst.TargetType.SpecialAgents;
                    case "All": case "AllAgents": return TaskXMLParserConst.TargetType.AllAgents;
                    case "AllGrouped":     return TaskXMLParserConst.TargetType.AllGrouped;
                    case "AllNotGroup":   return TaskXMLParserConst.TargetType.AllNotGroup;

                    case "None":
                    default:
                    break;
            }
             return TaskXMLParserConst.TargetType.Unknown;    

        }
        /// <summary>
        /// Outcome text is reduced to OK, Error or Unknown. "NeverRun" counts as Unknown, so it
        /// cannot be told apart from an unrecognised value.
        /// </summary>
        protected virtual TaskXMLParserConst.LastRunResult GetLastRunResult(string strResult)
        {
            switch (strResult)
            {
                case "Success": case "OK": return TaskXMLParserConst.LastRunResult.OK;
                case "Failed": case "Error": return TaskXMLParserConst.LastRunResult.Error;

                case "NeverRun":
                default:
                    break;
            }
            return TaskXMLParserConst.LastRunResult.Unknown;

        }

    }


}
