/*
 * Holds the string constants that name the elements, attributes and values of the XML document
 * storing software profiles. They cover the root and per-profile elements, the type values, the
 * path, command and model keys, the condition item layout with Yes/No values, and the five
 * platform keys.
 */
using CommLib;

namespace SysSwMgr
{
    public static class XMLSoftwareProfileConst
    {
        public const string Root = "SoftwareDeploymentFiles";

        public const string ProfileXEleName = "SystemProfile";

        public const string Type = "Type";
        /// <summary>
        /// These four values are spelled the same as the primary softwareType member names. Keep
        /// the two in step.
        /// </summary>
        public const string Software = "SOFTWARE";
        public const string BIOS = "BIOS";
        public const string Hotfix = "HOTFIX";
        public const string UNKNOW = "UNKNOW";

        public const string SubClass = "SubClass";

        public const string FilePath = "FilePath";
        public const string SourceFullPath = "SourceFullPath";
        public const string Command = "Command";
        public const string Model = "Model";

        /// <summary>
        /// A condition holds Item entries that carry a Name, a Value and an Enable set to Yes or
        /// No. The platform keys below are the candidate names.
        /// </summary>
        public const string Condition = "Condition";
        public const string Item = "Item";
        public const string Name = "Name";
        public const string Value = "Value";
        public const string Enable = "Enable";
        public const string Yes = "Yes";
        public const string No = "No";

        public const string x86 = "x86";
        public const string x64 = "x64";
        public const string w7 = "w7";
        public const string w8 = "w8";
        public const string w81later = "w81later";

    }
}
