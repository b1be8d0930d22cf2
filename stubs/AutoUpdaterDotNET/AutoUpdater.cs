// Stand-in for AutoUpdaterDotNET.AutoUpdater (package Autoupdater.NET.Official, not served): reads the update file
// (XML: item/version, item/mandatory) and compares its version with the running program's; it downloads
// and installs nothing.
using System;
using System.Reflection;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    /// <summary>
    /// Checks the update file for a newer version of the running program.
    /// </summary>
    public static class AutoUpdater
    {
        /// <summary>
        /// Receives the result of a check; null when the update file could not be read.
        /// </summary>
        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        public static bool LetUserSelectRemindLater { get; set; }

        public static bool ShowSkipButton { get; set; }

        /// <summary>
        /// Reads the update file at <paramref name="appCast"/> (a path or URL that XML can load) and reports the
        /// versions to <see cref="CheckForUpdateEvent"/>.
        /// </summary>
        public static void Start(string appCast)
        {
            UpdateInfoEventArgs args = null;
            try
            {
                XElement item = XDocument.Load(appCast).Root;
                item = item.Name == "item" ? item : item.Element("item");
                args = new UpdateInfoEventArgs
                {
                    CurrentVersion = new Version(item.Element("version").Value.Trim()),
                    InstalledVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version,
                    Mandatory = bool.TryParse(item.Element("mandatory")?.Value.Trim(), out bool mandatory) && mandatory
                };
                args.IsUpdateAvailable = args.CurrentVersion > args.InstalledVersion;
            }
            catch (Exception)
            {
                // No readable update file: the handler is told with null, as no update can be offered.
            }
            CheckForUpdateEvent?.Invoke(args);
        }

        /// <summary>
        /// Downloading is not part of this stand-in: it reports that no update was downloaded.
        /// </summary>
        public static bool DownloadUpdate()
        {
            return false;
        }
    }
}
