// Stand-in for the Windows Script Host shell COM object (IWshRuntimeLibrary, wshom.ocx): CreateShortcut returns a
// shortcut whose Save() writes the shortcut's file at the given path, as text lines (a Windows .lnk is binary).
// Only the members the project calls.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }

        string TargetPath { get; set; }

        string Description { get; set; }

        string IconLocation { get; set; }

        void Save();
    }

    public class WshShellClass
    {
        /// <summary>As the COM method, returns the shortcut object typed as object.</summary>
        public object CreateShortcut(string PathLink)
        {
            if (String.IsNullOrEmpty(PathLink))
            {
                throw new ArgumentException("The shortcut path is empty.", "PathLink");
            }
            return new WshShortcut(PathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string _fullName;

        public WshShortcut(string fullName)
        {
            _fullName = fullName;
            TargetPath = String.Empty;
            Description = String.Empty;
            IconLocation = String.Empty;
        }

        public string FullName { get { return _fullName; } }

        public string TargetPath { get; set; }

        public string Description { get; set; }

        public string IconLocation { get; set; }

        public void Save()
        {
            string dir = Path.GetDirectoryName(_fullName);
            if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                throw new DirectoryNotFoundException("Cannot save the shortcut, no such folder: " + dir);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[Shortcut]");
            sb.AppendLine("TargetPath=" + TargetPath);
            sb.AppendLine("Description=" + Description);
            sb.AppendLine("IconLocation=" + IconLocation);
            File.WriteAllText(_fullName, sb.ToString(), Encoding.UTF8);
        }
    }
}
