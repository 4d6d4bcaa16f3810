// Stand-in for the vendor's ACPI BIOS WMI interface (root\WMI BIOSSetting, UtilityFunction, APGeAction): a BIOS that
// keeps its state on the BIOSSetting instance of Data\root_WMI.xml (passwords, boot order, device port states) and its
// asset tag in root\cimv2 Win32_SystemEnclosure.SMBIOSAssetTag. Set methods need the supervisor password once one is set.
// Return codes: 0 done, 2 incorrect password, 3 incorrect parameters; SetDevicePortState answers 8 when done.
using System.Linq;

namespace System.Management
{
    internal static class BiosState
    {
        public const uint ReturnDone = 0;
        public const uint ReturnWrongPassword = 2;
        public const uint ReturnWrongParameter = 3;
        public const uint ReturnPortStateSet = 8;
        public const int DeviceSerial = 14;
        public const int DeviceParallel = 15;

        public static ManagementObject Bios
        {
            get { return new ManagementObject(WmiRepository.GetClass(@"root\WMI", "BIOSSetting").Instances[0], @"root\WMI"); }
        }

        public static ManagementObject Enclosure
        {
            get { return new ManagementObject(WmiRepository.GetClass(@"root\cimv2", "Win32_SystemEnclosure").Instances[0], @"root\cimv2"); }
        }

        /// <summary>
        /// The first nLength scan codes of a password parameter (the rest of the array is padding).
        /// </summary>
        public static uint[] Password(object length, object codes)
        {
            uint[] arr = codes as uint[] ?? new uint[0];
            return arr.Take(Math.Min(Convert.ToInt32(length ?? 0), arr.Length)).ToArray();
        }

        public static string PasswordProperty(object command)
        {
            return string.Equals(command as string, "ADMIN", StringComparison.OrdinalIgnoreCase) ? "SupervisorPassword" : "UserPassword";
        }

        public static bool IsSet(string property)
        {
            uint[] stored = Bios[property] as uint[];
            return stored != null && stored.Length > 0;
        }

        public static bool Matches(string property, uint[] given)
        {
            uint[] stored = Bios[property] as uint[] ?? new uint[0];
            return stored.SequenceEqual(given);
        }

        /// <summary>
        /// Set methods pass when no supervisor password is set or the given one matches.
        /// </summary>
        public static bool SupervisorAllows(ManagementBaseObject inParams)
        {
            return !IsSet("SupervisorPassword") || Matches("SupervisorPassword", Password(inParams["PasswordLen"], inParams["Password"]));
        }
    }

    internal class BiosSettingHandler : WmiMethodHandler
    {
        public BiosSettingHandler() : base(@"root\WMI", "BIOSSetting") { }

        public override void Invoke(ManagementObject instance, string methodName, ManagementBaseObject inParams, ManagementBaseObject outParams)
        {
            switch (methodName)
            {
                case "CheckPasswordExist":
                    outParams["PasswordExists"] = BiosState.IsSet(BiosState.PasswordProperty(inParams["Command"])) ? 1u : 0u;
                    break;
                case "GetAssetTag":
                    outParams["AssetTag"] = BiosState.Enclosure["SMBIOSAssetTag"];
                    break;
                case "SetAssetTag":
                    if (!BiosState.SupervisorAllows(inParams))
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongPassword;
                        return;
                    }
                    BiosState.Enclosure["SMBIOSAssetTag"] = inParams["AssetTag"];
                    break;
                case "GetBootSequence":
                    outParams["BootPriority"] = ((byte[])instance["BootPriority"]).Clone();
                    break;
                case "SetBootSequence":
                    byte[] order = inParams["BootPriority"] as byte[];
                    if (!BiosState.SupervisorAllows(inParams))
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongPassword;
                        return;
                    }
                    if (order == null || order.Length != ((byte[])instance["BootPriority"]).Length)
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongParameter;
                        return;
                    }
                    instance["BootPriority"] = order.Clone();
                    break;
                case "GetDevicePortState":
                case "SetDevicePortState":
                    uint[] states = (uint[])instance["DevicePortStates"];
                    int id = Convert.ToInt32(inParams["DeviceTypeID"]);
                    if (id <= 0 || id >= states.Length)
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongParameter;
                        return;
                    }
                    if (methodName == "GetDevicePortState")
                    {
                        outParams["DeviceState"] = states[id];
                        return;
                    }
                    if (!BiosState.SupervisorAllows(inParams))
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongPassword;
                        return;
                    }
                    uint state = Convert.ToUInt32(inParams["DeviceState"]);
                    if (states[id] > 1 || state > 1)
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongParameter;
                        return;
                    }
                    states[id] = state;
                    outParams["ReturnCode"] = BiosState.ReturnPortStateSet;
                    break;
            }
        }
    }

    internal class UtilityFunctionHandler : WmiMethodHandler
    {
        public UtilityFunctionHandler() : base(@"root\WMI", "UtilityFunction") { }

        public override void Invoke(ManagementObject instance, string methodName, ManagementBaseObject inParams, ManagementBaseObject outParams)
        {
            string property = methodName.EndsWith("Password") ? BiosState.PasswordProperty(inParams["Command"]) : null;
            switch (methodName)
            {
                case "CheckPassword":
                    outParams["PasswordIsDifferent"] = BiosState.Matches(property, BiosState.Password(inParams["PasswordLen"], inParams["Password"])) ? 0u : 1u;
                    break;
                case "SetPassword":
                    if (BiosState.IsSet(property) && !BiosState.Matches(property, BiosState.Password(inParams["OldPasswordLen"], inParams["OldPassword"])))
                    {
                        outParams["ReturnCode"] = BiosState.ReturnWrongPassword;
                        return;
                    }
                    BiosState.Bios[property] = BiosState.Password(inParams["NewPasswordLen"], inParams["NewPassword"]);
                    break;
                case "SetAlririoDiagnostic":
                    // the BIOS runs a requested test at the next boot; only the clean-up (SetCommand 0) changes the results now
                    if (Convert.ToUInt32(inParams["SetCommand"]) == 0)
                    {
                        instance["MemResult"] = 0u;
                        instance["HddResult"] = 0u;
                    }
                    break;
                case "GetAlririoDiagnosticStatus":
                    uint command = Convert.ToUInt32(inParams["GetCommand"]);
                    if (command == 0)
                    {
                        outParams["Capability"] = instance["DiagCapability"];
                    }
                    else
                    {
                        outParams["Result"] = instance[command == 1 ? "MemResult" : "HddResult"];
                    }
                    break;
            }
        }
    }

    internal class APGeActionHandler : WmiMethodHandler
    {
        public APGeActionHandler() : base(@"root\WMI", "APGeAction") { }

        public override void Invoke(ManagementObject instance, string methodName, ManagementBaseObject inParams, ManagementBaseObject outParams)
        {
            uint input = Convert.ToUInt32(inParams["uiInput"]);
            uint[] states = (uint[])BiosState.Bios["DevicePortStates"];
            int id;
            switch (input & 0xFFFF)
            {
                case 0x0E02: case 0x0E03: id = BiosState.DeviceSerial; break;
                case 0x0F02: case 0x0F03: id = BiosState.DeviceParallel; break;
                default: outParams["uiOutput"] = uint.MaxValue; return;
            }
            if (methodName == "GetFunction")
            {
                outParams["uiOutput"] = states[id];
            }
            else if (states[id] > 1)
            {
                outParams["uiOutput"] = uint.MaxValue;
            }
            else
            {
                states[id] = (input >> 24) & 0xFF;
                outParams["uiOutput"] = 0u;
            }
        }
    }
}
