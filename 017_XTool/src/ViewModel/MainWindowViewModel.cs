using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using BRADEZA.SolviMex.Controls.WPF;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.TasksFinishedDialog;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using BRADEZA.SolviMex.Controls.WPF.Windows;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.PluginSystem;
using BRADEZA.SolviMex.PluginSystem.Properties;
using Prism.Events;
using XTool.Dialogs;

namespace XTool.ViewModel
{
    /// <summary>
    /// The main window: the device plug-ins loaded from the folder plugins, the one shown with its view, menu, key
    /// bindings and title, the program's own menu, and the worker that runs the device tasks the plug-ins publish
    /// on <see cref="FunctionEvent"/>.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private readonly QueueWorker queueWorker = new QueueWorker();
        private readonly SubscriptionToken functionToken;
        private readonly SubscriptionToken changedToken;
        private readonly SubscriptionToken finishedToken;
        private List<MenuItem> basicMenu;
        private List<InputBinding> basicBindings;
        private UserControl mainContent;
        private string windowTitle = ApplicationAssemblyInformtion.AssemblyTitle;
        private string statusText;
        private bool isWorking;

        public MainWindowViewModel()
        {
            Plugins = new ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>>();
            functionToken = EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Subscribe(this.queueWorker.Enqueue);
            changedToken = EventAggregatorHelper.Current.GetEvent<WorkerContextChangedEvent>().Subscribe(OnWorkerContextChanged, ThreadOption.UIThread);
            finishedToken = EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>().Subscribe(OnWorkerFinished, ThreadOption.UIThread);
        }

        /// <summary>
        /// The plug-ins found in the folder plugins; the settings dialog and the device chooser take them.
        /// </summary>
        public ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>> Plugins { get; }

        /// <summary>
        /// Set before <see cref="ImportSelectedPlugin"/> when the plug-in was named at the start (by the jump list).
        /// </summary>
        public bool OpenByJumpList { get; set; }

        public ObservableCollection<MenuItem> MenuItems { get; private set; }

        /// <summary>
        /// The key bindings of the program's own commands.
        /// </summary>
        public IEnumerable<InputBinding> InputBindingCollection
        {
            get { return basicBindings; }
        }

        /// <summary>
        /// The view of the plug-in shown.
        /// </summary>
        public UserControl MainContent
        {
            get { return mainContent; }
            private set
            {
                mainContent = value;
                NotifyPropertyChanged();
            }
        }

        public string WindowTitle
        {
            get { return windowTitle; }
            private set
            {
                windowTitle = value;
                NotifyPropertyChanged();
            }
        }

        public string StatusText
        {
            get { return statusText; }
            private set
            {
                statusText = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Whether the worker is running a device task.
        /// </summary>
        public bool IsWorking
        {
            get { return isWorking; }
            private set
            {
                isWorking = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Builds the program's own menu (device chooser, settings, protocol and telegram view, about) and its key
        /// bindings.
        /// </summary>
        public void BuildBasicMenu()
        {
            var chooser = new Command(ShowDeviceChooser);
            var settings = new Command(() => WindowCommands.ShowSettingsCommand(Plugins));
            var about = new Command(WindowCommands.ShowAbout);
            var file = new MenuItem { Header = "_Datei" };
            file.Items.Add(new MenuItem { Header = "_Gerät wählen...", Command = chooser, InputGestureText = "Strg+O" });
            file.Items.Add(new MenuItem { Header = "_Einstellungen...", Command = settings, InputGestureText = "Strg+E" });
            var tools = new MenuItem { Header = "_Extras" };
            tools.Items.Add(new MenuItem { Header = "_Protokollansicht", Command = new Command(WindowCommands.ShowProtocolViewCommand) });
            tools.Items.Add(new MenuItem { Header = "_Telegrammansicht", Command = new Command(WindowCommands.ShowTelegramViewCommand) });
            // The tool windows that no other place of the program opens.
            tools.Items.Add(new MenuItem { Header = "_Zählerbeschreibung", Command = new Command(() => new Window { Title = "Zählerbeschreibung", Content = new DefinatorWindow() }.Show()) });
            tools.Items.Add(new MenuItem { Header = "Te_rminal", Command = new Command(() => new HyperTerminal().Show()) });
            tools.Items.Add(new MenuItem { Header = "_GPS-Vermessung", Command = new Command(() => new GpsSnifferView().Show()) });
            tools.Items.Add(new MenuItem { Header = "_Erweiterungen", Command = new Command(() => new DllInformation().Show()) });
            var help = new MenuItem { Header = "_Hilfe" };
            help.Items.Add(new MenuItem { Header = "_Über...", Command = about, InputGestureText = "F1" });
            basicMenu = new List<MenuItem> { file, tools, help };
            basicBindings = new List<InputBinding>
            {
                new KeyBinding(chooser, Key.O, ModifierKeys.Control),
                new KeyBinding(settings, Key.E, ModifierKeys.Control),
                new KeyBinding(about, Key.F1, ModifierKeys.None)
            };
            MenuItems = new ObservableCollection<MenuItem>(basicMenu);
        }

        /// <summary>
        /// Loads the plug-ins of the folder plugins beside the program; they are made when first used.
        /// </summary>
        public void LoadRegistered()
        {
            using (var loader = new PluginLoader())
            {
                foreach (var plugin in loader.GetPlugins<IDevicePluginContract>())
                {
                    Plugins.Add(plugin);
                }
            }
        }

        /// <summary>
        /// Shows the loaded plug-in of that name, if it may be used on this PC: its view, its menu beside the
        /// program's, its key bindings and title; it becomes the current plug-in of the settings.
        /// </summary>
        public void ImportSelectedPlugin(string pluginName)
        {
            var plugin = Plugins.FirstOrDefault(x => x.Metadata.Name == pluginName);
            OpenByJumpList = false;
            if (plugin == null || !plugin.Value.Usable)
            {
                CustomMessageBox.Show(string.Format("Die Erweiterung \"{0}\" ist nicht geladen oder auf diesem PC nicht freigegeben.", pluginName),
                    "Erweiterung", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var contract = (PluginContract)plugin.Value;
            PluginSettings.Default.CurrentPluginName = pluginName;
            PluginSettings.Default.Save();
            MainContent = contract.MainContent;
            MenuItems.Clear();
            foreach (var item in basicMenu.Concat(contract.GetMenuItems() ?? Enumerable.Empty<MenuItem>()))
            {
                MenuItems.Add(item);
            }
            EventAggregatorHelper.Current.GetEvent<RefreshInputBindingsEvent>()
                .Publish(basicBindings.Concat(contract.GetInputBindings() ?? Enumerable.Empty<InputBinding>()).ToList());
            WindowTitle = (ApplicationAssemblyInformtion.AssemblyTitle + " - " + pluginName + " " + contract.GetWindowsTitleEx()).Trim();
            AddToJumpList(pluginName);
        }

        /// <summary>
        /// Offers the plug-in in the program's jump list, which starts the program with "Device=&lt;name&gt;".
        /// </summary>
        private static void AddToJumpList(string pluginName)
        {
            JumpList jumpList = JumpList.GetJumpList(Application.Current);
            string arguments = "\"Device=" + pluginName + "\"";
            if (jumpList == null || jumpList.JumpItems.OfType<JumpTask>().Any(x => x.Arguments == arguments))
            {
                return;
            }
            jumpList.JumpItems.Add(new JumpTask { Title = pluginName, Arguments = arguments, CustomCategory = "Geräte" });
            jumpList.Apply();
        }

        private void ShowDeviceChooser()
        {
            var chooser = new DeviceChooser(Plugins) { Owner = Application.Current.MainWindow };
            chooser.ShowDialog();
            var chosen = ((DeviceChooserViewModel)chooser.DataContext).SelectedPlugin;
            if (chosen != null)
            {
                ImportSelectedPlugin(chosen.Metadata.Name);
            }
        }

        private void OnWorkerContextChanged(BasicWorkerContext context)
        {
            IsWorking = true;
            StatusText = "Aufgaben werden ausgeführt...";
        }

        /// <summary>
        /// Shows the tasks of a context that is not silent when they failed, or always when the settings say so.
        /// </summary>
        private void OnWorkerFinished(BasicWorkerContext context)
        {
            bool failed = context.ExexutionState != ExecutionState.Finished;
            IsWorking = false;
            StatusText = failed ? "Aufgaben abgebrochen." : "Aufgaben ausgeführt.";
            if (!(context is WorkerContext { SilentMode: true }) && (failed || ControlSettings.Default.AlwayShowDialog))
            {
                ShowTasksFinished(context, failed);
            }
        }

        private static void ShowTasksFinished(BasicWorkerContext context, bool failed)
        {
            TasksFinishedDialog.Show(failed ? "Nicht alle Aufgaben wurden ausgeführt." : "Alle Aufgaben wurden ausgeführt.",
                "Aufgaben beendet", new List<BasicWorkerContext> { context }, MessageBoxButton.OK,
                failed ? MessageBoxImage.Error : MessageBoxImage.Information, ControlSettings.Default.CloseDialogAutomatically);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Unsubscribe(functionToken);
                EventAggregatorHelper.Current.GetEvent<WorkerContextChangedEvent>().Unsubscribe(changedToken);
                EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>().Unsubscribe(finishedToken);
            }
            base.Dispose(disposing);
        }
    }
}
