/*
 * Serializable file records and a service contract let a client list setup, station and monitored
 * files, then fetch a file's bytes by name and path.
 */
using System;
using System.Collections.Generic;

namespace ZvitStationIntf
{
    /// <summary>
    /// Marked serializable so instances can cross the boundary between the station and its setup
    /// service by value.
    /// </summary>
    [Serializable]
    public class SetupFileInfo
    {
        public string Name;
        public string Path;
        public byte[] Hash;
        public uint crc32;
    }

    /// <summary>
    /// Marked serializable like its items, so a whole list can be serialized as one value.
    /// </summary>
    [Serializable]
    public class SetupFileList : List<SetupFileInfo>
    {
    }

    [Serializable]
    public class APMonitorFile
    {
        public string FileName;
        public int FileSize;
        public string BaseDirRelPath;
        public DateTime FileChangeTime;
    }

    public interface IStationSetup
    {
        SetupFileList GetSetupFiles();
        SetupFileList GetStationFiles();
        SetupFileList GetSetupFilesNew();
        SetupFileList GetStationFilesNew();
        List<APMonitorFile> GetAPMonitorFiles(List<string> fileNames);
        byte[] GetFile(string name, string path);
        bool Is1C { get; }
        bool InZvit { get; }
    }
}
