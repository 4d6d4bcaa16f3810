// Stand-in for Windows WMI (System.Management) : the classes and members Office Manager Console calls,
// working over WmiRepository (see WmiRepository.cs for the data files and how to add a class).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management
{
    /// <summary>
    /// Imitates the System.Management classes over WmiRepository's in-memory data. Scopes resolve a
    /// namespace, and ManagementClass and ManagementObjectSearcher look up a class definition, then
    /// wrap its shared WmiInstanceData instances in ManagementObject. Property reads and writes go
    /// straight to those instances. A method call fills parameter objects from the class's declared
    /// defaults and passes them to any WmiMethodHandler found for the class.
    /// </summary>
    public enum ImpersonationLevel
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4,
    }

    public enum ManagementStatus
    {
        NoError = 0,
        Failed = -2147217407,
        NotFound = -2147217406,
        InvalidClass = -2147217392,
        InvalidNamespace = -2147217394,
        InvalidQuery = -2147217385,
        InvalidMethod = -2147217363,
        Timedout = 262148,
    }

    public class ManagementException : SystemException
    {
        public ManagementException(ManagementStatus errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ManagementStatus ErrorCode { get; private set; }
    }

    public class ConnectionOptions
    {
        public ConnectionOptions()
        {
            Impersonation = ImpersonationLevel.Impersonate;
        }

        public ImpersonationLevel Impersonation { get; set; }
        public bool EnablePrivileges { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ManagementScope
    {
        public ManagementScope() : this(WmiRepository.DefaultNamespace, new ConnectionOptions()) { }
        public ManagementScope(string path) : this(path, new ConnectionOptions()) { }
        public ManagementScope(string path, ConnectionOptions options)
        {
            PathString = WmiRepository.NormalizeNamespace(path);
            Options = options ?? new ConnectionOptions();
        }

        internal string PathString { get; private set; }
        public ConnectionOptions Options { get; set; }
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Loads the namespace's data file; an unknown namespace throws ManagementException as WMI does.
        /// </summary>
        public void Connect()
        {
            // Only loads the namespace's data file. Options are never read, so credentials and
            // impersonation have no effect, unlike WMI, where they govern the connection.
            WmiRepository.GetNamespace(PathString);
            IsConnected = true;
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery() { }
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public virtual string QueryString { get; set; }
    }

    public class WqlObjectQuery : ObjectQuery
    {
        public WqlObjectQuery() { }
        public WqlObjectQuery(string query) : base(query) { }
    }

    public class SelectQuery : WqlObjectQuery
    {
        public SelectQuery() { }
        public SelectQuery(string query) : base(query.TrimStart().StartsWith("select", StringComparison.OrdinalIgnoreCase) ? query : "SELECT * FROM " + query) { }
    }

    public class EventQuery : ObjectQuery
    {
        public EventQuery() { }
        public EventQuery(string query) : base(query) { }
    }

    public class WqlEventQuery : EventQuery
    {
        public WqlEventQuery() { }
        public WqlEventQuery(string query) : base(query) { }
    }

    public class InvokeMethodOptions
    {
        public InvokeMethodOptions() { }
        /// <summary>
        /// InvokeMethod ignores this timeout in this stub, whereas WMI cancels a call that runs
        /// past it.
        /// </summary>
        public TimeSpan Timeout { get; set; }
    }

    public class PropertyData
    {
        private readonly WmiInstanceData _data;

        internal PropertyData(WmiInstanceData data, string name)
        {
            _data = data;
            Name = name;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return _data.Get(Name); }
            set { _data.Set(Name, value); }
        }

        public bool IsArray
        {
            // Decided from the runtime value, so an array property holding null reports false
            // here, whereas WMI decides from the property's CIM type.
            get { return Value is Array; }
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly WmiInstanceData _data;

        internal PropertyDataCollection(WmiInstanceData data)
        {
            _data = data;
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                if (!_data.Contains(propertyName))
                {
                    throw new ManagementException(ManagementStatus.NotFound, "Not found: property " + propertyName);
                }
                return new PropertyData(_data, _data.Names.First(n => string.Equals(n, propertyName, StringComparison.OrdinalIgnoreCase)));
            }
        }

        public int Count
        {
            get { return _data.Names.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _data.Names.ToList().Select(n => new PropertyData(_data, n)).GetEnumerator();
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal WmiInstanceData _data;

        internal ManagementBaseObject(WmiInstanceData data)
        {
            _data = data;
        }

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
            set { SetPropertyValue(propertyName, value); }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(_data); }
        }

        public string ClassName
        {
            get { return _data.Class != null ? _data.Class.Name : string.Empty; }
        }

        public object GetPropertyValue(string propertyName)
        {
            return _data.Get(propertyName);
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            _data.Set(propertyName, propertyValue);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private string _namespace = WmiRepository.DefaultNamespace;

        /// <summary>
        /// An empty object, as WMI gives before it is bound to an instance (used as a placeholder by the callers).
        /// </summary>
        public ManagementObject() : base(new WmiInstanceData()) { }

        internal ManagementObject(WmiInstanceData data, string ns) : base(data)
        {
            _namespace = ns;
        }

        internal string NamespacePath
        {
            get { return _namespace; }
            set { _namespace = value; }
        }

        /// <summary>
        /// The instance's data is live: nothing to refresh.
        /// </summary>
        public void Get()
        {
        }

        /// <summary>
        /// Values set on an instance are kept at once; Put() only checks it belongs to a class.
        /// </summary>
        public void Put()
        {
            if (_data.Class == null)
            {
                throw new ManagementException(ManagementStatus.NotFound, "Not found");
            }
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            WmiMethodDef m = FindMethod(methodName);
            WmiInstanceData inData = new WmiInstanceData();
            inData.Class = _data.Class;
            if (m != null)
            {
                foreach (KeyValuePair<string, object> kv in m.InParams)
                {
                    inData.Set(kv.Key, kv.Value);
                }
            }
            return new ManagementBaseObject(inData);
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            WmiClassDef def = _data.Class;
            if (def == null)
            {
                throw new ManagementException(ManagementStatus.NotFound, "Not found: object is not bound to a WMI instance");
            }
            WmiMethodDef m = FindMethod(methodName);
            WmiMethodHandler handler = WmiRepository.FindHandler(def);
            if (m == null && handler == null)
            {
                throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method " + methodName);
            }
            WmiInstanceData outData = new WmiInstanceData();
            outData.Class = def;
            if (m != null)
            {
                foreach (KeyValuePair<string, object> kv in m.OutParams)
                {
                    outData.Set(kv.Key, kv.Value);
                }
            }
            ManagementBaseObject outParams = new ManagementBaseObject(outData);
            if (handler != null)
            {
                handler.Invoke(this, methodName, inParameters ?? GetMethodParameters(methodName), outParams);
            }
            return outParams;
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            ManagementBaseObject inParams = GetMethodParameters(methodName);
            WmiMethodDef m = FindMethod(methodName);
            if (m != null && args != null)
            {
                for (int i = 0; i < args.Length && i < m.InParams.Count; i++)
                {
                    inParams[m.InParams[i].Key] = args[i];
                }
            }
            ManagementBaseObject outParams = InvokeMethod(methodName, inParams, null);
            // Returns the first out parameter's value and leaves args unchanged, whereas WMI
            // returns ReturnValue and writes the out-parameter values back into args.
            return outParams.Properties.Count > 0 ? outParams.Properties.Cast<PropertyData>().First().Value : null;
        }

        private WmiMethodDef FindMethod(string methodName)
        {
            WmiMethodDef m = null;
            if (_data.Class != null)
            {
                _data.Class.Methods.TryGetValue(methodName, out m);
            }
            return m;
        }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string _className;

        public ManagementClass(string path) : this(new ManagementScope(), path) { }

        public ManagementClass(ManagementScope scope, string className) : base(new WmiInstanceData(), WmiRepository.DefaultNamespace)
        {
            string ns = scope.PathString;
            string cls = className;
            int iColon = className.IndexOf(':');
            if (iColon >= 0)
            {
                ns = WmiRepository.NormalizeNamespace(className.Substring(0, iColon));
                cls = className.Substring(iColon + 1);
            }
            Scope = new ManagementScope(ns, scope.Options);
            NamespacePath = ns;
            _className = cls;
        }

        public ManagementScope Scope { get; set; }

        /// <summary>
        /// Binds to the class definition; an unknown class throws ManagementException as WMI does.
        /// </summary>
        public new void Get()
        {
            _data.Class = WmiRepository.GetClass(NamespacePath, _className);
        }

        public ManagementObjectCollection GetInstances()
        {
            WmiClassDef def = WmiRepository.GetClass(NamespacePath, _className);
            _data.Class = def;
            return new ManagementObjectCollection(def.Instances.Select(d => new ManagementObject(d, NamespacePath)).ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            _items = items;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher() : this(new ManagementScope(), new ObjectQuery()) { }
        public ManagementObjectSearcher(string queryString) : this(new ManagementScope(), new ObjectQuery(queryString)) { }
        public ManagementObjectSearcher(ObjectQuery query) : this(new ManagementScope(), query) { }
        public ManagementObjectSearcher(string scope, string queryString) : this(new ManagementScope(scope), new ObjectQuery(queryString)) { }
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            Scope = scope ?? new ManagementScope();
            Query = query ?? new ObjectQuery();
        }

        public ManagementScope Scope { get; set; }
        public ObjectQuery Query { get; set; }

        /// <summary>
        /// Runs the WQL query over the scope's namespace.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            WqlQuery q = WqlQuery.Parse(Query.QueryString ?? string.Empty);
            WmiClassDef def = WmiRepository.GetClass(Scope.PathString, q.ClassName);
            List<ManagementObject> result = new List<ManagementObject>();
            foreach (WmiInstanceData d in def.Instances)
            {
                if (q.Matches(d))
                {
                    result.Add(new ManagementObject(d, Scope.PathString));
                }
            }
            return new ManagementObjectCollection(result);
        }

        public void Dispose()
        {
        }
    }

    public class EventWatcherOptions
    {
        public EventWatcherOptions()
        {
            Timeout = TimeSpan.MaxValue;
        }

        public TimeSpan Timeout { get; set; }
    }

    public class ManagementEventWatcher : IDisposable
    {
        public ManagementEventWatcher() : this(new EventQuery()) { }
        public ManagementEventWatcher(EventQuery query)
        {
            Query = query;
            Scope = new ManagementScope();
            Options = new EventWatcherOptions();
        }

        public EventQuery Query { get; set; }
        public ManagementScope Scope { get; set; }
        public EventWatcherOptions Options { get; set; }

        /// <summary>
        /// Blocks until a handler raises the queried event class (WmiRepository.RaiseEvent) or Options.Timeout passes.
        /// </summary>
        public ManagementBaseObject WaitForNextEvent()
        {
            WqlQuery q = WqlQuery.Parse(Query.QueryString ?? string.Empty);
            return WmiRepository.WaitEvent(Scope.PathString, q.ClassName, Options.Timeout);
        }

        /// <summary>
        /// Does nothing in this stub, so a waiting WaitForNextEvent ends only on an event or
        /// Options.Timeout, unlike WMI, where Stop cancels the subscription.
        /// </summary>
        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}
