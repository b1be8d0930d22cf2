// Stand-in for AutoUpdaterDotNET.UpdateInfoEventArgs (package Autoupdater.NET.Official, not served): the result of
// an update check.
using System;

namespace AutoUpdaterDotNET
{
    /// <summary>
    /// What the update file offers against what is installed.
    /// </summary>
    public class UpdateInfoEventArgs : EventArgs
    {
        public bool IsUpdateAvailable { get; set; }

        public bool Mandatory { get; set; }

        public Version CurrentVersion { get; set; }

        public Version InstalledVersion { get; set; }
    }
}
