// Stand-in for Windows WMI (System.Management) : Mono has no WMI provider, so this assembly (Wmi.StandIn)
// serves the WMI classes that Office Manager Console queries from small XML data files, one per WMI namespace.
//
// How it works
//   * Data\<namespace>.xml (namespace with '\' replaced by '_', e.g. Data\root_cimv2.xml, Data\root_WMI.xml) is copied
//     next to the assembly as WmiData\<file>. Set the environment variable WMI_STANDIN_DIR to use another folder.
//   * Each file is loaded once per process into WmiRepository; instances are shared, so a value set by a method
//     handler (or by SetPropertyValue on an instance followed by Put()) is seen by later queries in the process.
//   * ManagementObjectSearcher runs WQL over it: SELECT * | p1, p2 FROM Class [WHERE p = 'x' [AND|OR p2 <> 3 ...]]
//     (operators = != <> < > <= >= LIKE, IS [NOT] NULL; string compare is case-insensitive as in WMI).
//   * A class that the file does not declare gives ManagementException "Invalid class", like WMI.
//
// How to add a class
//   1. In the namespace's file (create Data\root_xxx.xml for a new namespace) add
//        <Class name="Win32_Battery">
//          <Method name="SetSomething">                        (only for classes whose methods are called)
//            <In name="Value" type="uint32" />
//            <Out name="ReturnCode" type="uint32">0</Out>     (default out value)
//          </Method>
//          <Instance>
//            <Property name="Name" type="string">Primary battery</Property>
//            <Property name="ChassisTypes" type="uint16[]">10,9</Property>   (arrays: comma separated)
//          </Instance>
//        </Class>
//      Types: string (default), boolean, uint8/sint8/uint16/sint16/uint32/sint32/uint64/sint64, real32/real64,
//      datetime (CIM string yyyymmddHHMMSS.mmmmmmsUUU), each optionally with [] for an array. No element text = null.
//      "$(MachineName)" in a value is replaced by this machine's name.
//   2. A method that only returns its <Out> defaults needs nothing else. A method that sets or computes something
//      gets a small handler class in this folder (e.g. Handlers\BiosSettingHandler.cs):
//        internal class BiosSettingHandler : WmiMethodHandler
//        {
//            public BiosSettingHandler() : base(@"root\WMI", "BIOSSetting") { }
//            public override void Invoke(ManagementObject instance, string methodName,
//                                        ManagementBaseObject inParams, ManagementBaseObject outParams)
//            { ... read inParams["x"], keep state in instance["y"] = ..., set outParams["ReturnCode"] = 0 ... }
//        }
//      Handlers are found by reflection (any non-abstract WmiMethodHandler subclass in this assembly).
//   3. Events (ManagementEventWatcher.WaitForNextEvent) are raised by a handler with WmiRepository.RaiseEvent(ns, class, obj).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace System.Management
{
    /// <summary>
    /// Base class of the handlers of WMI methods that set or compute something (see the header of this file).
    /// </summary>
    public abstract class WmiMethodHandler
    {
        protected WmiMethodHandler(string strNamespace, string strClassName)
        {
            Namespace = WmiRepository.NormalizeNamespace(strNamespace);
            ClassName = strClassName;
        }

        public string Namespace { get; private set; }
        public string ClassName { get; private set; }

        public abstract void Invoke(ManagementObject instance, string methodName, ManagementBaseObject inParams, ManagementBaseObject outParams);
    }

    /// <summary>
    /// One WMI class of a namespace: its methods (with in/out parameters) and its instances.
    /// </summary>
    internal class WmiClassDef
    {
        public string Namespace;
        public string Name;
        public Dictionary<string, WmiMethodDef> Methods = new Dictionary<string, WmiMethodDef>(StringComparer.OrdinalIgnoreCase);
        public List<WmiInstanceData> Instances = new List<WmiInstanceData>();
    }

    internal class WmiMethodDef
    {
        public string Name;
        public List<KeyValuePair<string, object>> InParams = new List<KeyValuePair<string, object>>();
        public List<KeyValuePair<string, object>> OutParams = new List<KeyValuePair<string, object>>();
    }

    /// <summary>
    /// Property values of one instance (or of a parameter object), in declaration order, names case-insensitive.
    /// </summary>
    internal class WmiInstanceData
    {
        public WmiClassDef Class;
        public readonly List<string> Names = new List<string>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public bool Contains(string name)
        {
            return _values.ContainsKey(name);
        }

        public object Get(string name)
        {
            lock (this)
            {
                object value;
                if (!_values.TryGetValue(name, out value))
                {
                    throw new ManagementException(ManagementStatus.NotFound, "Not found: property " + name);
                }
                return value;
            }
        }

        public void Set(string name, object value)
        {
            lock (this)
            {
                if (!_values.ContainsKey(name))
                {
                    Names.Add(name);
                }
                _values[name] = value;
            }
        }

        public WmiInstanceData Copy()
        {
            WmiInstanceData copy = new WmiInstanceData();
            copy.Class = Class;
            lock (this)
            {
                foreach (string name in Names)
                {
                    copy.Set(name, _values[name]);
                }
            }
            return copy;
        }
    }

    /// <summary>
    /// The WMI repository of this process, loaded from the data files.
    /// </summary>
    public static class WmiRepository
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, Dictionary<string, WmiClassDef>> _namespaces =
            new Dictionary<string, Dictionary<string, WmiClassDef>>(StringComparer.OrdinalIgnoreCase);
        private static List<WmiMethodHandler> _handlers;
        private static readonly Dictionary<string, Queue<ManagementBaseObject>> _events =
            new Dictionary<string, Queue<ManagementBaseObject>>(StringComparer.OrdinalIgnoreCase);

        public const string DefaultNamespace = @"root\cimv2";

        /// <summary>
        /// Folder of the data files: %WMI_STANDIN_DIR%, else WmiData beside this assembly.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("WMI_STANDIN_DIR");
                if (!string.IsNullOrEmpty(dir))
                {
                    return dir;
                }
                // CodeBase: the assembly's own folder, also when a test runner shadow-copies it elsewhere
                string location = new Uri(typeof(WmiRepository).Assembly.CodeBase).LocalPath;
                return Path.Combine(Path.GetDirectoryName(location), "WmiData");
            }
        }

        /// <summary>
        /// "\\.\root\cimv2", "\root\WMI", "root/cimv2" -> "root\cimv2" / "root\WMI"
        /// </summary>
        public static string NormalizeNamespace(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return DefaultNamespace;
            }
            string ns = path.Replace('/', '\\');
            if (ns.StartsWith(@"\\"))
            {
                int iServerEnd = ns.IndexOf('\\', 2);
                ns = iServerEnd < 0 ? string.Empty : ns.Substring(iServerEnd);
            }
            int iColon = ns.IndexOf(':');
            if (iColon >= 0)
            {
                ns = ns.Substring(0, iColon);
            }
            ns = ns.Trim('\\');
            return ns.Length == 0 ? DefaultNamespace : ns;
        }

        /// <summary>
        /// Forget all loaded state; the next query reloads the data files.
        /// </summary>
        public static void Reset()
        {
            lock (_lock)
            {
                _namespaces.Clear();
                _events.Clear();
            }
        }

        internal static Dictionary<string, WmiClassDef> GetNamespace(string strNamespace)
        {
            string ns = NormalizeNamespace(strNamespace);
            lock (_lock)
            {
                Dictionary<string, WmiClassDef> classes;
                if (_namespaces.TryGetValue(ns, out classes))
                {
                    return classes;
                }
                string file = Path.Combine(DataFolder, ns.Replace('\\', '_') + ".xml");
                if (!File.Exists(file))
                {
                    // file names may differ in case from the namespace the caller writes
                    string dir = DataFolder;
                    file = Directory.Exists(dir)
                        ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), ns.Replace('\\', '_'), StringComparison.OrdinalIgnoreCase))
                        : null;
                }
                if (file == null)
                {
                    throw new ManagementException(ManagementStatus.InvalidNamespace, "Invalid namespace " + ns);
                }
                classes = Load(ns, file);
                _namespaces[ns] = classes;
                return classes;
            }
        }

        internal static WmiClassDef GetClass(string strNamespace, string className)
        {
            WmiClassDef def;
            if (className == null || !GetNamespace(strNamespace).TryGetValue(className, out def))
            {
                throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class " + className);
            }
            return def;
        }

        internal static WmiMethodHandler FindHandler(WmiClassDef def)
        {
            lock (_lock)
            {
                if (_handlers == null)
                {
                    _handlers = new List<WmiMethodHandler>();
                    foreach (Type t in typeof(WmiRepository).Assembly.GetTypes())
                    {
                        if (typeof(WmiMethodHandler).IsAssignableFrom(t) && !t.IsAbstract)
                        {
                            _handlers.Add((WmiMethodHandler)Activator.CreateInstance(t, true));
                        }
                    }
                }
            }
            return _handlers.FirstOrDefault(h => string.Equals(h.Namespace, def.Namespace, StringComparison.OrdinalIgnoreCase)
                                              && string.Equals(h.ClassName, def.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Queue an event for ManagementEventWatcher.WaitForNextEvent on "select * from className".
        /// </summary>
        public static void RaiseEvent(string strNamespace, string className, ManagementBaseObject evt)
        {
            string key = NormalizeNamespace(strNamespace) + ":" + className;
            lock (_events)
            {
                Queue<ManagementBaseObject> q;
                if (!_events.TryGetValue(key, out q))
                {
                    q = new Queue<ManagementBaseObject>();
                    _events[key] = q;
                }
                q.Enqueue(evt);
                Monitor.PulseAll(_events);
            }
        }

        internal static ManagementBaseObject WaitEvent(string strNamespace, string className, TimeSpan timeout)
        {
            string key = NormalizeNamespace(strNamespace) + ":" + className;
            DateTime end = timeout == TimeSpan.MaxValue ? DateTime.MaxValue : DateTime.Now + timeout;
            lock (_events)
            {
                while (true)
                {
                    Queue<ManagementBaseObject> q;
                    if (_events.TryGetValue(key, out q) && q.Count > 0)
                    {
                        return q.Dequeue();
                    }
                    TimeSpan left = end == DateTime.MaxValue ? TimeSpan.FromSeconds(1) : end - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                    {
                        throw new ManagementException(ManagementStatus.Timedout, "Timed out");
                    }
                    Monitor.Wait(_events, left);
                }
            }
        }

        #region Data file
        private static Dictionary<string, WmiClassDef> Load(string ns, string file)
        {
            Dictionary<string, WmiClassDef> classes = new Dictionary<string, WmiClassDef>(StringComparer.OrdinalIgnoreCase);
            XDocument doc = XDocument.Load(file);
            foreach (XElement xClass in doc.Root.Elements("Class"))
            {
                WmiClassDef def = new WmiClassDef();
                def.Namespace = ns;
                def.Name = (string)xClass.Attribute("name");
                foreach (XElement xMethod in xClass.Elements("Method"))
                {
                    WmiMethodDef m = new WmiMethodDef();
                    m.Name = (string)xMethod.Attribute("name");
                    foreach (XElement xIn in xMethod.Elements("In"))
                    {
                        m.InParams.Add(new KeyValuePair<string, object>((string)xIn.Attribute("name"), ParseValue(xIn)));
                    }
                    foreach (XElement xOut in xMethod.Elements("Out"))
                    {
                        m.OutParams.Add(new KeyValuePair<string, object>((string)xOut.Attribute("name"), ParseValue(xOut)));
                    }
                    def.Methods[m.Name] = m;
                }
                foreach (XElement xInstance in xClass.Elements("Instance"))
                {
                    WmiInstanceData data = new WmiInstanceData();
                    data.Class = def;
                    foreach (XElement xProp in xInstance.Elements("Property"))
                    {
                        data.Set((string)xProp.Attribute("name"), ParseValue(xProp));
                    }
                    def.Instances.Add(data);
                }
                classes[def.Name] = def;
            }
            return classes;
        }

        private static object ParseValue(XElement x)
        {
            string type = ((string)x.Attribute("type") ?? "string").Trim().ToLowerInvariant();
            if (x.IsEmpty)
            {
                return null;
            }
            string text = x.Value.Replace("$(MachineName)", Environment.MachineName);
            if (type.EndsWith("[]"))
            {
                string elemType = type.Substring(0, type.Length - 2);
                string[] parts = text.Length == 0 ? new string[0] : text.Split(',');
                Array arr = Array.CreateInstance(ClrType(elemType), parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    arr.SetValue(Convert(elemType, elemType == "string" ? parts[i] : parts[i].Trim()), i);
                }
                return arr;
            }
            return Convert(type, text);
        }

        private static Type ClrType(string type)
        {
            switch (type)
            {
                case "boolean": case "bool": return typeof(bool);
                case "uint8": return typeof(byte);
                case "sint8": return typeof(sbyte);
                case "uint16": return typeof(ushort);
                case "sint16": return typeof(short);
                case "uint32": return typeof(uint);
                case "sint32": return typeof(int);
                case "uint64": return typeof(ulong);
                case "sint64": return typeof(long);
                case "real32": return typeof(float);
                case "real64": return typeof(double);
                default: return typeof(string);
            }
        }

        private static object Convert(string type, string text)
        {
            Type t = ClrType(type);
            if (t == typeof(string))
            {
                return text;
            }
            if (t == typeof(bool))
            {
                return text.Trim() == "1" || text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            string s = text.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return System.Convert.ChangeType(ulong.Parse(s.Substring(2), NumberStyles.HexNumber), t, CultureInfo.InvariantCulture);
            }
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
