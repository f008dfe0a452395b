/*
 * Stand-in for the Windows Script Host COM library, which this machine does not have. Holds only
 * the members StationHandler calls. A shortcut is a plain text file with the .lnk name, one
 * Key=Value line each for the target, arguments, working folder and icon.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshCollection
    {
        object Item(ref object index);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public interface IWshShell
    {
        IWshCollection SpecialFolders { get; }
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : IWshShell
    {
        public IWshCollection SpecialFolders
        {
            get { return new SpecialFolderCollection(); }
        }

        /// <summary>
        /// Opens the shortcut file when it exists, otherwise starts an empty one.
        /// </summary>
        public object CreateShortcut(string PathLink)
        {
            return new TextShortcut(PathLink);
        }
    }

    internal class SpecialFolderCollection : IWshCollection
    {
        public object Item(ref object index)
        {
            switch (index.ToString())
            {
                case "AllUsersDesktop": return Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                case "Desktop": return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                default: return string.Empty;
            }
        }
    }

    internal class TextShortcut : IWshShortcut
    {
        private readonly string _Path;
        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

        public TextShortcut(string path)
        {
            _Path = path;
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        _Values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
            }
        }

        public string TargetPath { get { return Get("TargetPath"); } set { _Values["TargetPath"] = value; } }
        public string Arguments { get { return Get("Arguments"); } set { _Values["Arguments"] = value; } }
        public string WorkingDirectory { get { return Get("WorkingDirectory"); } set { _Values["WorkingDirectory"] = value; } }
        public string IconLocation { get { return Get("IconLocation"); } set { _Values["IconLocation"] = value; } }

        public void Save()
        {
            using (StreamWriter writer = new StreamWriter(_Path))
            {
                foreach (KeyValuePair<string, string> pair in _Values)
                {
                    writer.WriteLine(pair.Key + "=" + pair.Value);
                }
            }
        }

        private string Get(string key)
        {
            string value;
            return _Values.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
