/*
 * Exposes a device plugin to the host through MEF export attributes. Its title and product name
 * come from assembly information, and its main view is built lazily and has its view model
 * disposed on teardown. Whether the plugin is usable is persisted in settings and also gated on
 * the access manager's production flag. The file also holds an enum helper and a check box
 * converter for ExecutionTask flags.
 */
using BRADEZA.SolviMex.Controls.WPF;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Ml4c
{
    /// <summary>
    /// With the Shared creation policy the composition container hands out a single instance of
    /// this plugin, so every importer sees the same main view.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(BRADEZA.SolviMex.PluginSystem.IDevicePluginContract))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    [System.ComponentModel.Composition.ExportMetadata("Name", "MLog4Cloud/-Pro")]
    [System.ComponentModel.Composition.ExportMetadata("PluginId", "0A4778A5-0131-4600-9023-88586C2B81C8")]
    public class Ml4c : BRADEZA.SolviMex.Controls.WPF.PluginContract
    {
        private bool disposed;

        public Ml4c()
        {
            Properties.ML4CSettings.Default.DoUpgrade();
        }

        public override System.Drawing.Image PluginImage => null;

        public override string DllName
        {
            get
            {
                return LibraryAssemblyInformation.LibraryAssemblyProduct;
            }
        }

        public override bool PossibleCloud
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Goes through GetMainControl, so every read returns the same view until Dispose clears
        /// MainControl.
        /// </summary>
        public override UserControl MainContent => GetMainControl();
        public UserControl MainControl { get; set; }

        public UserControl GetMainControl()
        {
            if (MainControl == null)
            {
                MainControl = new View.MainView();
            }

            return MainControl;
        }

        public override string Title
        {
            get
            {
                return LibraryAssemblyInformation.LibraryAssemblyTitle;
            }
        }

        public override bool HasSettings
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reads true only when the stored flag is set and the access manager reports production;
        /// the setter saves the flag at once, so a true written outside production still reads back
        /// false.
        /// </summary>
        public override bool Usable
        {
            get => Properties.ML4CSettings.Default.Usable && BRADEZA.SolviMex.Controls.WPF.HelperClasses.AccessManager.Instance.IsProduction;
            set
            {
                Properties.ML4CSettings.Default.Usable = value;
                Properties.ML4CSettings.Default.Save();
            }
        }
        /// <summary>
        /// The first call with disposing true disposes the view's view model, drops the control and
        /// calls the base; any later call returns at once, and a call with disposing false only
        /// marks the instance disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // The DataContext is the MainViewModel that MainView sets in its constructor, so
                // disposing it here releases the view model along with the view.
                if (MainControl != null && (ViewModel.MainViewModel)MainControl.DataContext != null)
                {
                    ((ViewModel.MainViewModel)MainControl.DataContext).Dispose();
                }

                MainControl = null;
                base.Dispose(disposing);
            }

            disposed = true;
        }

        public override List<InputBinding> GetInputBindings()
        {
            return new List<InputBinding>();
        }
        public override ObservableCollection<MenuItem> GetMenuItems()
        {
            return null;
        }
        public override UserControl GetSettingsControl()
        {
            return null;
        }

        public override string GetWindowsTitleEx()
        {
            return string.Empty;
        }
        public override void OnImportsSatisfied()
        {
        }

        public override void OnSettingsActualized()
        {
            base.OnSettingsActualized();
        }

        public override void OnSettingsClosed()
        {
        }

        public override void OnSettingsOpened()
        {
        }

        public override void RefuseSettings()
        {
        }

        public override void SaveSettings()
        {
        }

        public override bool ShowMsg(bool d)
        {
            return false;
        }
        public override void LoadFirmware()
        {
        }
    }

    public static class FlagExtensions
    {
        /// <summary>
        /// ORs together every member that equals 1 or is even, using long arithmetic; for members
        /// 0, 1, 2, 3 and 4 the result is 0|1|2|4 = 7, since 3 is odd and skipped.
        /// </summary>
        public static TEnum AllFlags<TEnum>(this TEnum @enum)
            where TEnum : struct // Can't add enum to the type constraints, this is the version with a restriction to struct types
        {
            var type = typeof(TEnum);

            long value = 0;
            foreach (var enumValue in Enum.GetValues(type))
            {
                long longValue = (long)Convert.ChangeType(enumValue, TypeCode.Int64);
                if (longValue == 1 || (longValue % 2) == 0)
                {
                    value |= longValue;
                }
            }

            return (TEnum)Enum.ToObject(type, value);
        }
    }
    /// <summary>
    /// Wertkonverter, um festzustellen, ob eine ExecutionTask im Filter vorhanden ist.
    /// </summary>
    public class TaskValueConverter : IValueConverter
    {

        public TaskValueConverter()
        {
        }
        private ExecutionTask target;
        /// <summary>
        /// Stores the bound value in target for ConvertBack, then reports whether the check box for
        /// the parameter flag should be checked.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ExecutionTask val = (ExecutionTask)parameter;
            target = (ExecutionTask)value;

            ExecutionTask[] values = Enum.GetValues(typeof(ExecutionTask)) as ExecutionTask[];
            int max = 0;

            // Enum.GetValues lists members in ascending order of value, so this picks the smallest
            // odd member other than TestSerialPwMode; if there is none, max stays 0.
            foreach (ExecutionTask task in values)
            {
                if ((int)task % 2 != 0 && task != ExecutionTask.TestSerialPwMode)
                {
                    max = (int)task;
                    break;
                }
            }
            // For that member only an exact match counts, so its box is unchecked whenever other
            // bits are set too; any other parameter is checked when any of its bits are in the
            // value.
            if ((int)val == max)
            {
                return val == target;
            }

            return (val & target) != 0;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Sets or clears the parameter's bits, as the check box says, in the value last seen by
            // Convert, so the result depends on Convert having run for the same binding first; the
            // converter instance holds that state.
            target = (bool)value ? target | (ExecutionTask)parameter : target & ~(ExecutionTask)parameter;
            return target;
        }
    }
}
