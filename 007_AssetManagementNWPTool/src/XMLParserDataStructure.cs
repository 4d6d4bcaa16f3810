/*
 * Collects fixed names for asset data in XML as string constants, grouped in the nested static
 * class XMLName by section: software, system configuration, hardware, network, ODD, HDD, VGA, RAM,
 * CPU, diagnostics and software deployment. The value, not the constant's name, is the text that
 * counts. Being const, the values are copied into each using assembly at compile time, so a
 * changed value takes effect only in assemblies rebuilt against it.
 */
using System;

namespace XMLParser
{
    /// <summary>
    /// The outer class has no members of its own; it only contains XMLName.
    /// </summary>
    public class XMLParserDataStructure
    {
        /// <summary>
        /// XML元素名
        /// </summary>
        public static class XMLName
        {
            /// <summary>
            /// Most constants carry their own name as their value. The exceptions are Element
            /// (Asset), SysConf (System Configuration), Diag_Capability (Capability), and HDD_Long,
            /// HDD_Short and MEM, whose values are longer test-result names.
            /// </summary>
            public const string Element = "Asset";
            public const string Category = "Category";

            // software
            public const string Type = "Type";
            public const string Item = "Item";
            /// <summary>
            /// Values keep their spelling as written, such as Sofeware, Adaptercompatiblity and
            /// Numberoflogicalprocessores. Correcting one would stop it matching text that uses the
            /// current spelling.
            /// </summary>
            public const string Sofeware = "Sofeware";
            public const string Name = "Name";
            public const string Date = "Date";
            public const string Version = "Version";
            public const string Publisher = "Publisher";
            public const string Hotfix = "Hotfix";
            public const string Description = "Description";
            public const string ID = "ID";

            // System Configuration
            public const string SysConf = "System Configuration";
            public const string AssetTag = "AssetTag";
            public const string Osname = "Osname";
            public const string Osversion = "Osversion";
            public const string Osmanufacturer = "Osmanufacturer";
            public const string Oscsname = "Oscsname";
            public const string Csmanufacturer = "Csmanufacturer";
            public const string Csmodel = "Csmodel";
            public const string Cssystemtype = "Cssystemtype";
            public const string Biosmanufacturer = "Biosmanufacturer";
            public const string Biosreleasedate = "Biosreleasedate";
            public const string Biossmbiosversion = "Biossmbiosversion";
            public const string Biossmbiosmajorversion = "Biossmbiosmajorversion";
            public const string Biossmbiosminorversion = "Biossmbiosminorversion";
            public const string BiosSerialNumber = "BiosSerialNumber";
            public const string FirstBootTime = "FirstBootTime";

            // Hardware
            public const string Hardware = "Hardware";
            public const string Battery = "Battery";
            public const string BlueTooth = "BlueTooth";
            public const string Chipset = "Chipset";
            public const string Sound = "Sound";
            public const string Modem = "Modem";
            public const string Port = "Port";

            // Network
            public const string Network = "Network";
            public const string MAC = "MAC";

            // odd
            public const string ODD = "ODD";
            public const string SerialNumber = "SerialNumber";

            // hdd
            public const string HDD = "HDD";
            public const string Size = "Size";
            public const string Interfacetype = "Interfacetype";

            // VGA
            public const string VGA = "VGA";
            public const string Adaptercompatiblity = "Adaptercompatiblity";
            public const string Adapterram = "Adapterram";

            // RAM
            public const string RAM = "RAM";
            public const string Speed = "Speed";
            public const string Capacity = "Capacity";
            public const string PartNumber = "PartNumber";

            // CPU
            public const string CPU = "CPU";
            public const string CPUType = "CPUType";
            public const string CPUID = "CPUID";
            public const string Maxclockspeed = "Maxclockspeed";
            public const string Numberofcores = "Numberofcores";
            public const string Numberoflogicalprocessores = "Numberoflogicalprocessores";
            public const string Manufacturer = "Manufacturer";


            // Diagnostics
            public const string Diagnostic = "Diagnostic";
            /// <summary>
            /// For these diagnostic names the constant name differs from the value, so search for
            /// the value text when tracing the XML.
            /// </summary>
            public const string Diag_Capability = "Capability";
            public const string HDD_Long = "HDD_Long_Test_Result";
            public const string HDD_Short = "HDD_Short_Test_Result";
            public const string MEM = "Memory_Test_Result";


            /// <summary>
            /// The software deployment names follow the same rule: each value equals its constant
            /// name.
            /// </summary>
            public const string SoftwareDeployment = "SoftwareDeployment";
            public const string SoftwarePackageName = "SoftwarePackageName";
            public const string SoftwareDeploymentResult = "SoftwareDeploymentResult";
        }
    }
}
