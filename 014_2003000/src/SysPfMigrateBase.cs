/*
 * Base for string-keyed migration steps: it holds a source path, a database path and a dictionary
 * of migrated values of type T, and leaves GetData, Migrate and Action to subclasses. Its
 * overridable helpers turn source strings into booleans, IE security levels, integers and boot
 * devices, and each falls back to a fixed value on unrecognized input.
 */
using System;
using System.Collections.Generic;

namespace MigMgr

{
    public abstract class SysPfMigrateBase<T>
    {
        protected string _strSrcPath;
        protected string _strDBPath;
        /// <summary>
        /// The constructor does not set this, so it stays null until a subclass assigns it.
        /// </summary>
        protected Dictionary<string, T> dicMigData;

        public abstract void GetData();
        public abstract void Migrate();
        public abstract void Action();

        public SysPfMigrateBase(string strSrcPath, string strDBPath)
        {
            _strSrcPath = strSrcPath;
            _strDBPath = strDBPath;
        }
        protected virtual bool strToBool(string strEnable)
        {
            // The match is exact and case-sensitive: "yes", "YES", empty or null all give false.
            if(strEnable == "Yes")
                return true;
            else 
                return false;
        }
        protected virtual CommLib.IESecLevel strToIESec(string strSec)
        {
            switch (strSec)
            {
               //Low
               case "ENUM_LOW":
                    return CommLib.IESecLevel.ENUM_LOW;
               //Medium-Low
               case "ENUM_MEDIUM_LOW":
                    return CommLib.IESecLevel.ENUM_MEDIUM_LOW;
               //Medium
               case "ENUM_MEDIUM":
                    return CommLib.IESecLevel.ENUM_MEDIUM;
               //Medium-High
               case "ENUM_MEDIUM_HIGH":
                    return CommLib.IESecLevel.ENUM_MEDIUM_HIGH;
               //High
               case "ENUM_HIGH":
                    return CommLib.IESecLevel.ENUM_HIGH;
               //Default:
               default:
                    // Null and unknown strings get the same medium level as "ENUM_MEDIUM".
                    return CommLib.IESecLevel.ENUM_MEDIUM;
            }
        }
        protected virtual int strToInt32(string strNumber)
        {
            int number = 0;
            try
            {
                number = Convert.ToInt32(strNumber);
            }
            catch (Exception e) { }
            return number ;           
        }
        protected virtual CommLib.BootSeqDev strToBootSeq(string strDev)
        {
            string strBootDev = strDev;
            switch (strBootDev)
            {
                case "HDD":
                    return CommLib.BootSeqDev.HDD;
                case "ODD":
                    return CommLib.BootSeqDev.ODD;
                case "NETWORK":
                    return CommLib.BootSeqDev.NETWORK;
                case "USBHDD":
                    return CommLib.BootSeqDev.USBHDD;
                case "USBODD":
                    return CommLib.BootSeqDev.USBODD;
                case "USBFDD":
                    return CommLib.BootSeqDev.USBFDD;
                // Null and unknown device names map to HDD, the same as "HDD".
                default:
                    return CommLib.BootSeqDev.HDD;
            }
        }
    }
}
