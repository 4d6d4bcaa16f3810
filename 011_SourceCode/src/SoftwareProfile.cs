/*
 * Holds the data of one deployment profile of any of three kinds: software, BIOS or hotfix. Every
 * profile carries all three sub-objects, and type says which one is meant to be used. The copy
 * constructor builds new sub-objects and takes sourceCopyPath from the file path of the chosen
 * kind. Clone instead makes a shallow copy that shares the sub-objects. The enum accepts several
 * spellings for each kind.
 */
using System;

namespace SysSwMgr
{
    /// <summary>
    /// 数据容器。不同类型的软件全部公用该类里的数据容器
    /// </summary>
    public class SoftwareProfile : ICloneable
    {
        /// <summary>
        /// Every string starts empty and every sub-object is created, so a new profile has no null
        /// members and callers can read _software, _bios or _hotfix without checks.
        /// </summary>
        public SoftwareProfile()
        {
            type = softwareType.UNKNOW;
            name = "";
            sourcePath = "";
            sourceCopyPath = "";
            _software = new software();
            _bios = new bios();
            _hotfix = new hotfix();
        }

        /// <summary>
        /// original and its three sub-objects must be non-null. sourceCopyPath is not copied from
        /// original.sourceCopyPath but chosen by type: for BIOS with _bios.b_filePath "a.bin", the
        /// copy gets "a.bin". For UNKNOW no branch runs, so sourceCopyPath stays null. New
        /// sub-objects are built, so later edits to the copy's _software, _bios or _hotfix do not
        /// reach the original.
        /// </summary>
        public SoftwareProfile(SoftwareProfile original)
        {
            name = original.name;
            type = original.type;
            sourcePath = original.sourcePath;
            if (original.type == softwareType.SOFTWARE)
            {
                sourceCopyPath = original._software.s_filePath;
            }
            else if (original.type == softwareType.BIOS)
            {
                sourceCopyPath = original._bios.b_filePath;
            }
            else if (original.type == softwareType.HOTFIX)
            {
                sourceCopyPath = original._hotfix.h_filePath;
            }
            _software = new software(original);
            _bios = new bios(original);
            _hotfix = new hotfix(original);
        }
        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same software, bios and hotfix
        /// instances with its source. Setting clone._bios.b_model therefore changes the source too.
        /// Use the copy constructor when the sub-objects must be independent.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        //以下是内置的各种数据表格
        public string name { get; set; }                                //软件的名字
        public string sourcePath { get; set; }                          //源存放在哪个位置
        public string sourceCopyPath { get; set; }                      //源存放在镜像上的位置（全路径）
        public softwareType type { get; set; }                          //ISO文件内置的各种格式的数据： [SOFTWARE]  [HOTFIX]  [BIOS]
        public software _software { get; set; }             //用软件系统自带命令下载
        public bios _bios { get; set; }                     //BIOS档案
        public hotfix _hotfix { get; set; }                 //补丁

        /// <summary>
        /// Aliases share the numeric value of their primary name, so PATCH == HOTFIX holds and
        /// Enum.Parse("PATCH") yields 3. Enum.Parse is case-sensitive by default, which is why
        /// several casings of the same name are listed. When one value has several names, ToString
        /// may return any of them.
        /// </summary>
        public enum softwareType
        {
            SOFTWARE = 1, BIOS = 2, HOTFIX = 3, UNKNOW = 4,
            // other spellings of the same types used by the service and the UI (the XML keeps the names above)
            Software = SOFTWARE, software = SOFTWARE, System_Setting = SOFTWARE, SOFTWARE_APPLICATION_PROFILE = SOFTWARE,
            bios = BIOS, SOFTWARE_BIOS_UPDATE_PROFILE = BIOS,
            Hotfix = HOTFIX, HotFix = HOTFIX, hotfix = HOTFIX, PATCH = HOTFIX, SOFTWARE_HOTFIX_UPGRADE_PROFILE = HOTFIX,
            None = UNKNOW
        }
    }

    /// <summary>
    /// Fields of the SOFTWARE kind. A new instance has empty strings and every platform flag false.
    /// The copy constructor reads original._software, so that member must be non-null.
    /// </summary>
    public class software
    {
        public string s_filePath { get; set; }       // 文件位置
        public string s_command { get; set; }        // 调用命令
        public bool s_x64 { get; set; }              // Server 2008 (64-bit)
        public bool s_x86 { get; set; }              // Server 2008 (32-bit)
        public bool s_w7 { get; set; }               // Windows7
        public bool s_w8 { get; set; }               // Windows8
        public bool s_w81later { get; set; }         // Windows8.1 later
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
        public software(SoftwareProfile original)
        {
            s_filePath = original._software.s_filePath;
            s_command = original._software.s_command;
            s_x64 = original._software.s_x64;
            s_x86 = original._software.s_x86;
            s_w7 = original._software.s_w7;
            s_w8 = original._software.s_w8;
            s_w81later = original._software.s_w81later;
        }
    }

    /// <summary>
    /// Fields of the BIOS kind. The copy constructor reads original._bios, so that member must be
    /// non-null.
    /// </summary>
    public class bios
    {
        public string b_filePath { get; set; }        // BIOS文件位置
        public string b_model { get; set; }           // BIOS設備型號
        public bios()
        {
            b_filePath = string.Empty;
            b_model = string.Empty;
        }
        public bios(SoftwareProfile original)
        {
            b_filePath = original._bios.b_filePath;
            b_model = original._bios.b_model;
        }
    }

    /// <summary>
    /// Fields of the HOTFIX kind. They have the same layout and defaults as software. The copy
    /// constructor reads original._hotfix, so that member must be non-null.
    /// </summary>
    public class hotfix
    {
        public string h_filePath { get; set; }        // 文件位置
        public string h_command { get; set; }         // 调用命令
        public bool h_x64 { get; set; }               // Server 2008 (64-bit)
        public bool h_x86 { get; set; }               // Server 2008 (32-bit)
        public bool h_w7 { get; set; }                // Windows7
        public bool h_w8 { get; set; }                // Windows8
        public bool h_w81later { get; set; }          // Windows8.1 later
        public hotfix()
        {
            h_filePath = string.Empty;
            h_command = string.Empty;
            h_x64 = false;
            h_x86 = false;
            h_w7 = false;
            h_w8 = false;
            h_w81later = false;
        }
        public hotfix(SoftwareProfile original)
        {
            h_filePath = original._hotfix.h_filePath;
            h_command = original._hotfix.h_command;
            h_x64 = original._hotfix.h_x64;
            h_x86 = original._hotfix.h_x86;
            h_w7 = original._hotfix.h_w7;
            h_w8 = original._hotfix.h_w8;
            h_w81later = original._hotfix.h_w81later;
        }
    }
}
