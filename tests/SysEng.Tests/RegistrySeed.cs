using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace SysEng.Tests
{
    /// <summary>
    /// Sets registry values of this machine for a test and puts the previous ones back on Dispose.
    /// </summary>
    internal sealed class RegistrySeed : IDisposable
    {
        private readonly List<Tuple<RegistryKey, string, string, object>> _old = new List<Tuple<RegistryKey, string, string, object>>();

        public RegistrySeed Set(RegistryKey root, string path, string name, object value)
        {
            using (RegistryKey key = root.CreateSubKey(path))
            {
                _old.Add(Tuple.Create(root, path, name, key.GetValue(name)));
                key.SetValue(name, value);
            }
            return this;
        }

        public void Dispose()
        {
            _old.Reverse();
            foreach (Tuple<RegistryKey, string, string, object> t in _old)
            {
                using (RegistryKey key = t.Item1.CreateSubKey(t.Item2))
                {
                    if (t.Item4 == null)
                    {
                        key.DeleteValue(t.Item3, false);
                    }
                    else
                    {
                        key.SetValue(t.Item3, t.Item4);
                    }
                }
            }
        }

        public const string CurrentVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>This machine as Windows 7 (or XP with "5.1"), as PowerPlan needs to pick the vendor DLL.</summary>
        public static RegistrySeed Windows(string version)
        {
            return new RegistrySeed().Set(Registry.LocalMachine, CurrentVersion, "CurrentVersion", version);
        }
    }
}
