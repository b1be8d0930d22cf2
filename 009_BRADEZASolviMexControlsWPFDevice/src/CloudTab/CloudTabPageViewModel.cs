using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
using BRADEZA.SolviMex.PluginSystem.Properties;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Devices.SharedGuis.CloudTab
{
    /// <summary>
    /// defines the <see cref="CloudTabPageViewModel" />
    /// </summary>
    public class CloudTabPageViewModel : BRADEZA.SolviMex.Controls.WPF.BaseClasses.TabPageViewModelBase
    {
        #region Fields

        /// <summary>
        /// defines the LocalPathText
        /// </summary>
        public const string LocalPathText = nameof(LocalPath);

        /// <summary>
        /// defines the OrderNumberText
        /// </summary>
        public const string OrderNumberText = nameof(OrderNumber);

        /// <summary>
        /// defines the SimText
        /// </summary>
        public const string SimText = "Sim";

        /// <summary>
        /// defines the assembly
        /// </summary>
        string assembly = string.Empty;

        /// <summary>
        /// defines the orderNumber
        /// </summary>
        private string orderNumber;

        /// <summary>
        /// defines the simNumber
        /// </summary>
        private string simNumber;

        /// <summary>
        /// defines the localPath
        /// </summary>
        private string localPath;

        /// <summary>
        /// defines the disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region ctor/dtor

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudTabPageViewModel"/> class.
        /// </summary>
        public CloudTabPageViewModel()
        {
            // LocalPath reads the stored setting, so this default applies only when no value is
            // stored for the current plugin.
            if (string.IsNullOrEmpty(LocalPath))
            {
                LocalPath = @"\\storage.example\qmcloudgeraete$\";
            }
            try
            {
                // The folder is created only when the root is reachable; an unreachable share is
                // left untouched so creation does not fail or hang.
                if (PathAccessible(LocalPath) && !Directory.Exists(LocalPath))
                {
                    Directory.CreateDirectory(LocalPath);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                CustomMessageBox.Show(ex.Message, ex.GetType().ToString());
            }
        }
        #endregion ctor

        #region Properties

        /// <summary>
        /// Gets or sets the OrderNumber
        /// </summary>
        [EmptyValidation]
        public string OrderNumber
        {
            get => orderNumber;
            set
            {
                // Validation runs before the field is stored, so errors reflect the value being
                // assigned.
                ValidateProperty(value, OrderNumberText);
                orderNumber = value;
                NotifyPropertyChanged(OrderNumberText);
            }
        }

        /// <summary>
        /// Gets or sets the SimNumber
        /// </summary>
        [EmptyValidation]
        public string SimNumber
        {
            get => simNumber;
            set
            {
                ValidateProperty(value, nameof(SimNumber));
                simNumber = value;
                NotifyPropertyChanged(nameof(SimNumber));
            }
        }

        /// <summary>
        /// Gets the FileBrowserCommand
        /// </summary>
        public SolviMex.Controls.WPF.HelperClasses.Command FileBrowserCommand
        {
            get
            {
                return new SolviMex.Controls.WPF.HelperClasses.Command((() =>
                {
                    var folderdialog = new VistaFolderBrowserDialog();
                    // ShowDialog returns bool?; only an explicit true counts, so a cancelled
                    // dialog keeps the old path.
                    if (folderdialog.ShowDialog() == true)
                    {
                        LocalPath = folderdialog.SelectedPath;
                    }
                }), true);
            }
        }

        /// <summary>
        /// Gets or sets the LocalPath
        /// </summary>
        [EmptyValidation]
        public string LocalPath
        {
            // The getter always reads from settings, not from the localPath field; a value set
            // while CurrentPluginName is empty is not stored, so it reads back as the stored
            // value.
            get => SettingsHelper.ReadSetting(Properties.CloudSettings.Default, PluginSettings.Default.CurrentPluginName + "_LocalPath");
            set
            {
                ValidateProperty(value, LocalPathText);
                localPath = value;
                if (!string.IsNullOrEmpty(PluginSettings.Default.CurrentPluginName))
                {
                    // The key is the plugin name plus "_LocalPath", so each plugin keeps its own
                    // folder.
                    SettingsHelper.StoreSetting(Properties.CloudSettings.Default, PluginSettings.Default.CurrentPluginName + "_LocalPath", value, true);
                }
                NotifyPropertyChanged(LocalPathText);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The PathAccessible
        /// </summary>
        /// <param name="path">The path<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool PathAccessible(string path)
        {
            // Empty or null paths are never accessible, which stops Path.GetPathRoot and Uri from
            // throwing here.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // check for invalid chars in the path
            var root = Path.GetPathRoot(path);
            // A relative path has no root and is rejected.
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            // new Uri needs an absolute path; the root check above makes a drive or UNC form
            // likely.
            Uri uri = new Uri(path);
            // Local drive paths are treated as reachable without further checks.
            if (!uri.IsUnc)
            {
                return true;
            }
            // it is a UNC path, check whether the share is connected
            ProcessStartInfo pinfo = new ProcessStartInfo("net", "use");
            pinfo.CreateNoWindow = true;
            pinfo.RedirectStandardOutput = true;
            pinfo.UseShellExecute = false;
            string output;
            using (Process p = Process.Start(pinfo))
            {
                // The whole output is read before the process is disposed, so a full pipe cannot
                // block the child.
                output = p.StandardOutput.ReadToEnd();
            }
            // Each mapping is one line of "net use" output, split on '\n' so trailing '\r' stays
            // but does not affect Contains.
            foreach (string line in output.Split('\n'))
            {
                // A line matches when it names the share root and shows an OK status, e.g. root
                // "\\server\share" with status "OK".
                if (line.Contains(root) && line.Contains("OK"))
                {
                    // path is available already
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The ModelHasError
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public override bool ModelHasError()
        {
            Validate();
            // Validate runs first so HasErrors reflects the current values.
            return HasErrors || !PathAccessible(LocalPath);
        }

        /// <summary>
        /// The ReturnValues
        /// </summary>
        /// <returns>The <see cref="Dictionary{string, string}"/></returns>
        public override Dictionary<string, string> ReturnValues()
        {
            var dic = new Dictionary<string, string>();
            // Values are returned only for cloud production access; otherwise the dictionary is
            // empty, not null.
            if (AccessManager.Instance.IsCloud && AccessManager.Instance.IsProduction)
            {
                dic.Add(LocalPathText, LocalPath);
                dic.Add(OrderNumberText, OrderNumber);
                // Key is "Sim", not the property name SimNumber, so consumers must use SimText.
                dic.Add(SimText, SimNumber);
            }

            return dic;
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {

                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
