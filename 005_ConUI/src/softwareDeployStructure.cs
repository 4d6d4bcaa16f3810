/*
 * Holds the settings for deploying one software, BIOS or hotfix package, with one nested settings
 * object per kind and a type field that selects which one applies. The parameterless constructor
 * starts an empty UNKNOW entry, while the other copies the matching part of a stored
 * SysSwMgr.SoftwareProfile. GetConditionErrorCheck validates only the part named by type and
 * returns a Window_AddSoftware error code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ConUI
{
    public class softwareDeployStructure
    {
        /// <summary>
        /// The names parallel SysSwMgr.SoftwareProfile.softwareType. The profile constructor maps
        /// them case by case, not by numeric value.
        /// </summary>
        public enum softwareType : int
        {
            SOFTWARE = 1,
            BIOS = 2,
            HOTFIX = 3,
            UNKNOW = 4
        }
        
        public softwareType type;
        /// <summary>
        /// Both constructors create all three parts, so each is non-null after construction. Only
        /// the part matching type is filled or checked.
        /// </summary>
        public software _software = null;
        public bios _bios = null;
        public hotfix _hotfix = null;
        public class software
        {
            public string s_filePath{get;set;}
            public string s_command {get;set;}
            /// <summary>
            /// Platform flags (s_x64, s_x86) and OS flags (s_w7, s_w8, s_w81later) all start false.
            /// GetConditionErrorCheck requires at least one flag from each group.
            /// </summary>
            public bool s_x64 {get;set;}
            public bool s_x86 {get;set;}
            public bool s_w7 {get;set;}
            public bool s_w8 {get;set;}
            public bool s_w81later {get;set;}
            public software()
            {
                s_filePath = string.Empty;
                s_command = string.Empty;
                s_x64 = false;
                s_x86 = false;
                s_w7 = false;
                s_w8 = false;
                s_w81later = false;
            }
        }

        public class bios
        {
            public string b_filePath {get;set;}
            /// <summary>
            /// Starts empty. GetConditionErrorCheck treats an empty model as not selected.
            /// </summary>
            public string b_model {get;set;}
            public bios()
            {
                b_filePath = string.Empty;
                b_model = string.Empty;
            }
        }

        public class hotfix
        {
            public string h_filePath {get;set;}
            public bool h_x64 {get;set;}
            public bool h_x86 {get;set;}
            public bool h_w7 {get;set;}
            public bool h_w8 {get;set;}
            public bool h_w81later {get;set;}
            public hotfix()
            {
                h_filePath = string.Empty;
                h_x64 = false;
                h_x86 = false;
                h_w7 = false;
                h_w8 = false;
                h_w81later = false;
            }
        }

        public softwareDeployStructure()
        {
            type = softwareType.UNKNOW;
            _software = new software();
            _bios = new bios();
            _hotfix = new hotfix();
        }

        public Window_AddSoftware.ErrorMsgs GetConditionErrorCheck()
        {
            // Non is returned when the active part passes its checks or when type is UNKNOW.
            Window_AddSoftware.ErrorMsgs em = Window_AddSoftware.ErrorMsgs.Non;
            em = Window_AddSoftware.ErrorMsgs.Non;
            switch(type)
            {
                case softwareType.SOFTWARE:
                    // Platform is checked before OS, so with no flags set the result is
                    // Platform_not_select. For example, s_x64 true with every OS flag false gives
                    // OS_type_not_select. The file path and command are not checked.
                    if(! _software.s_x64 && ! _software.s_x86)
                    {
                        em = Window_AddSoftware.ErrorMsgs.Platform_not_select;
                    }
                    else if( ! _software.s_w7 && ! _software.s_w8 && ! _software.s_w81later)
                    {
                        em = Window_AddSoftware.ErrorMsgs.OS_type_not_select;
                    }
                    break;
                case softwareType.BIOS:
                    // Only the model is checked; an empty b_filePath produces no error here.
                    if(_bios.b_model.Equals(""))
                    {
                        em = Window_AddSoftware.ErrorMsgs.BIOS_model_not_select;
                    }
                    break;
                case softwareType.HOTFIX:
                    // Same two-step rule as for software, applied to the hotfix flags.
                    if(! _hotfix.h_x64 && ! _hotfix.h_x86)
                    {
                        em = Window_AddSoftware.ErrorMsgs.Platform_not_select;
                    }
                    else if(!_hotfix.h_w7 && ! _hotfix.h_w8 && ! _hotfix.h_w81later)
                    {
                        em = Window_AddSoftware.ErrorMsgs.OS_type_not_select;
                    }
                    break;
                case softwareType.UNKNOW:
                    break;
            }
            return em;
        }
        

        public softwareDeployStructure(SysSwMgr.SoftwareProfile software)
        {
            type = softwareType.UNKNOW;
            _software = new software();
            _bios = new bios();
            _hotfix = new hotfix();
            // Copies only the part for the profile's type. The other two parts keep their empty
            // defaults, and a profile type matching none of the three leaves type as UNKNOW.
            if(software.type == SysSwMgr.SoftwareProfile.softwareType.SOFTWARE)
            {
                type = softwareDeployStructure.softwareType.SOFTWARE;
                // Values are copied field by field into this object's own part, so later edits
                // here do not change the profile's part.
                _software.s_filePath = software._software.s_filePath;
                _software.s_command = software._software.s_command;
                _software.s_w7 = software._software.s_w7;
                _software.s_w8 = software._software.s_w8;
                _software.s_w81later = software._software.s_w81later;
                _software.s_x64 = software._software.s_x64;
                _software.s_x86 = software._software.s_x86;
            }
            else if(software.type == SysSwMgr.SoftwareProfile.softwareType.BIOS)
            {
                type = softwareType.BIOS;
                _bios.b_filePath = software._bios.b_filePath;
                _bios.b_model = software._bios.b_model;
            }
            else if( software.type == SysSwMgr.SoftwareProfile.softwareType.HOTFIX)
            {
                type = softwareType.HOTFIX;
                _hotfix.h_filePath = software._hotfix.h_filePath;
                _hotfix.h_w7 = software._hotfix.h_w7;
                _hotfix.h_w8 = software._hotfix.h_w8;
                _hotfix.h_w81later = software._hotfix.h_w81later;
                _hotfix.h_x64 = software._hotfix.h_x64;
                _hotfix.h_x86 = software._hotfix.h_x86;
            }
        }
    }
}
