/*
 * Starts the WPF application. OnStartup puts the startup tasks in a list (settings check, optional
 * update check, view model, plugins, main window) and hands it to a modal splash screen. Once the
 * splash screen closes, it imports any device named on the command line and shows the main window.
 * The mainViewModel field is shared by these steps, so the view model must exist before the plugin
 * and window tasks use it. Unhandled exceptions are shown in message boxes, and the AutoUpdater
 * callback asks the user before downloading an update.
 */
using AutoUpdaterDotNET;
using BRADEZA.SolviMex.Controls.WPF;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.Properties;
using BRADEZA.SolviMex.Core.ResourceAccess;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using XTool.View;
using XTool.ViewModel;

namespace XTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Stays null until the CreateViewModel startup task runs. LoadPlugins, CreateWindow and
        /// the command-line device import all dereference it.
        /// </summary>
        MainWindowViewModel mainViewModel;
        /// <summary>
        /// Resolves localized strings for App from the ResourceNamespace setting. CheckForUpdates
        /// uses it for the update task's splash text.
        /// </summary>
        ResourceHandler rm = new ResourceHandler(typeof(App), XTool.Properties.Settings.Default.ResourceNamespace, true, "");
        #region Constructor

        public App()
        {
            // Subscribing in the constructor means exceptions on the UI dispatcher are caught from
            // the first startup step onward.
            Dispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Dispatcher_UnhandledException);
        }

        #endregion

        #region Methods

        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            CustomMessageBox.Show(string.Format(
                "Es ist ein unerwarteter Fehler aufgetreten:" + Environment.NewLine + Environment.NewLine + "{0}", e.Exception.Message),
                "Unerwarteter Fehler",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            // Marking the exception handled keeps the application running after the message box,
            // instead of letting WPF end the process.
            e.Handled = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            ApplicationRunningHelper.RemoveApplicationFromCurrentUserStartup();

            // Catches exceptions from non-dispatcher threads. This only shows the details; the
            // handler cannot keep the process alive.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            List<StartupHelper> startupTasks = new List<StartupHelper>();

            StartupHelper startCreateWindow = new StartupHelper() { StartAction = () => { CreateWindow(); }, Text = "Erstelle Oberfläche..." };
            StartupHelper startCreateViewModel = new StartupHelper() { StartAction = () => { CreateViewModel(); }, Text = "Erstelle Komponenten..." };
            StartupHelper startCheckSettings = new StartupHelper() { StartAction = () => { CheckSettings(); }, Text = "Überprüfe Einstellungen..." };
            StartupHelper startLoadPlugins = new StartupHelper() { StartAction = () => { LoadPlugins(); }, Text = "Lade Erweiterungen..." };

            // CreateViewModel must be queued before LoadPlugins and CreateWindow, because both
            // read mainViewModel.
            startupTasks.Add(startCheckSettings);
            // The update task is queued only when no debugger is attached, and CheckForUpdates
            // returns a task only when the CheckForUpdates setting is true.
            if (!Debugger.IsAttached)
            {
                startupTasks.Add(CheckForUpdates());
            }
            startupTasks.Add(startCreateViewModel);
            startupTasks.Add(startLoadPlugins);
            startupTasks.Add(startCreateWindow);

            // ShowDialog blocks OnStartup until the splash screen closes. The using block disposes
            // the splash screen right after.
            using (var splashScreen = new CustomSplashScreen(startupTasks))
            {
                splashScreen.ShowDialog();
            }
            // Current is the static Application.Current. Everything below needs it to still exist
            // after the splash screen closes.
            if (Current != null)
            {
                if (e != null && e.Args != null && e.Args.Length > 0)
                {
                    for (int i = 0; i < e.Args.Length; i++)
                    {
                        // Any argument containing "Device" is treated as a device request, and
                        // each match is imported in turn.
                        if (e.Args[i].Contains("Device"))
                        {
                            var dev = e.Args[i];
                            // If there is no '=', IndexOf returns -1 and index becomes 0, so the
                            // whole argument is used. For "Device=ABC", index is 7 and device is
                            // "ABC".
                            var index = dev.IndexOf('=') + 1;

                            var device = dev.Substring(index, dev.Length - index);

                            mainViewModel.OpenByJumpList = true;
                            mainViewModel.ImportSelectedPlugin(device);
                        }
                    }
                }
                // Shows the window that the CreateWindow task assigned to MainWindow.
                LoadGui();


            }
        }

        public void WriteEnvironmentInfoToTrace()
        {
            string method_name = "WriteEnvironmentInfoToTrace";
            // The outer indent frames the start and end lines. The inner indent nests the
            // environment details between them.
            Trace.Indent();
            Trace.WriteLine(DateTime.Now.ToString() + " - Start of " + method_name);
            Trace.Indent();
            Trace.WriteLine("Operating system: " + Environment.OSVersion.ToString());
            Trace.WriteLine("Computer name: " + Environment.MachineName);
            Trace.WriteLine("User name: " + Environment.UserName);
            Trace.WriteLine("CLR runtime version: " + Environment.Version.ToString());
            Trace.WriteLine("Command line: " + Environment.CommandLine);
            Trace.WriteLine("Number of configured trace listeners = " + Trace.Listeners.Count.ToString());
            foreach (TraceListener listener in Trace.Listeners)
            {
                Trace.WriteLine("Trace listener name = " + listener.Name);
                Trace.WriteLine("               type = " + listener.GetType().ToString());
            }
            Trace.Unindent();
            Trace.WriteLine(DateTime.Now.ToString() + " - End of " + method_name);
            Trace.Unindent();
        }
        private void AutoUpdater_CheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            MessageBoxResult dialogResult;
            if (args != null)
            {
                if (args.IsUpdateAvailable)
                {
                    // Starts as No, so no download happens unless a dialog returns Yes or OK.
                    dialogResult = MessageBoxResult.No;

                    if (args.Mandatory)
                    {
                        dialogResult = CustomMessageBox.Show(
                            string.Format(
                            "There is new version {0} available. You are using version {1}. This is required update. Press Ok to begin updating the application.", args.CurrentVersion,
                            args.InstalledVersion),
                            "Update Available",
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                    else
                    {
                        // The optional-update prompt goes through the application dispatcher, so
                        // it runs on the UI thread. Invoke is synchronous, so dialogResult is set
                        // before the check below.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            dialogResult = CustomMessageBox.Show(
                            string.Format(
                            "There is new version {0} available. You are using version {1}. Do you want to update the application now?", args.CurrentVersion,
                            args.InstalledVersion),
                            "Update Available",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Information);
                        });
                    }

                    // OK comes from the mandatory prompt and Yes from the optional one.
                    if (dialogResult.Equals(MessageBoxResult.Yes) || dialogResult.Equals(MessageBoxResult.OK))
                    {
                        try
                        {
                            if (AutoUpdater.DownloadUpdate())
                            {
                                // The application shuts down only when DownloadUpdate returns
                                // true. On false, it keeps running.
                                Current.Shutdown();
                            }
                        }
                        catch (Exception exception)
                        {
                            CustomMessageBox.Show(exception.Message, exception.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }

            // This runs for every callback outcome, including null args, no update, or a declined
            // update. WaitOne(0) only polls without blocking, so the handle is set only if it is
            // not already signaled.
            if (CustomSplashScreen.res.WaitOne(0) == false)
            {
                CustomSplashScreen.res.Set();
            }

            // The handler removes itself, so each subscription made in CheckForUpdates handles one
            // callback.
            AutoUpdater.CheckForUpdateEvent -= AutoUpdater_CheckForUpdateEvent;
        }

        private void CheckSettings()
        {
            // Runs the upgrade on all three settings objects before any of their values are read
            // below.
            SettingsHelper.DoUpgrade(XTool.Properties.Settings.Default);
            SettingsHelper.DoUpgrade(BRADEZA.SolviMex.Core.Properties.CoreSettings.Default);
            SettingsHelper.DoUpgrade(BRADEZA.SolviMex.Controls.WPF.Properties.ControlSettings.Default);
            ResourceHandler.SwitchCulture(XTool.Properties.Settings.Default.Culture);
            ThemeHelper.SwitchTheme(BRADEZA.SolviMex.Controls.WPF.Properties.ControlSettings.Default.ThemePath);
            // From here on, a RefreshInputBindingsEvent replaces the main window's key bindings
            // through BindCommands.
            EventAggregatorHelper.Current.GetEvent<RefreshInputBindingsEvent>().Subscribe(BindCommands);
            // IsProduction is rewritten from domain membership only while it is missing or true.
            // Once it reads false, it stays false on later starts.
            if (RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "IsProduction") == null || Convert.ToBoolean(RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "IsProduction")) == true)
            {
                RegistryHelper.WriteGlobalAppKey(HKey.CurrentUser, "IsProduction", NetworkHelper.IsDomainMember("company.example"));
            }

            // ShowProductionView is forced to false when it has never been written or when
            // IsProduction reads false.
            if (RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "ShowProductionView") == null || Convert.ToBoolean(RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "IsProduction")) == false)
            {
                RegistryHelper.WriteGlobalAppKey(HKey.CurrentUser, "ShowProductionView", false);
            }
            // Only CoreSettings is saved here; the other two upgraded settings objects are not
            // saved in this method.
            BRADEZA.SolviMex.Core.Properties.CoreSettings.Default.Save();
            CreateProvider();
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string errorMsg = e.ExceptionObject.ToString();
            MessageBox.Show(e.ExceptionObject.ToString() + Environment.NewLine + Environment.NewLine + ((Exception)e.ExceptionObject).Message);
        }

        private void CreateProvider()
        {
            // Personal resolves to the user's Documents folder, so the file lands in
            // Documents\<AssemblyTitle>\Provider\Provider.ini.
            string provider_dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ApplicationAssemblyInformtion.AssemblyTitle, "Provider");
            string provider_file = Path.Combine(provider_dir, "Provider.ini");
            if (!Directory.Exists(provider_dir))
            {
                Directory.CreateDirectory(provider_dir);
            }
            // The embedded XTool.Provider.ini is copied only when the file is absent, so an
            // existing file is never overwritten.
            if (!File.Exists(provider_file))
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("XTool.Provider.ini"))
                {
                    // The file is created with a buffer size equal to the resource length. The
                    // whole resource is then read into one array and written out in a single call.
                    using (FileStream fs = File.Create(provider_file, (int)stream.Length))
                    {
                        // Initialize the bytes array with the stream length and then fill it with data
                        byte[] bytesInStream = new byte[stream.Length];
                        stream.Read(bytesInStream, 0, bytesInStream.Length);
                        // Use write method to write to the file specified above
                        fs.Write(bytesInStream, 0, bytesInStream.Length);
                        fs.Close();
                    }
                }
            }



        }

        /// <summary>
        /// Returns null when the CheckForUpdates setting is false. Otherwise it returns a task that
        /// starts AutoUpdater against the ActualizationFile setting.
        /// </summary>
        private StartupHelper CheckForUpdates()
        {
            StartupHelper startCheckForUpdates = null;
            if (CoreSettings.Default.CheckForUpdates == true)
            {
                startCheckForUpdates = new StartupHelper();
                // The callback is subscribed before Start runs, so the update result reaches
                // AutoUpdater_CheckForUpdateEvent.
                AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent;
                AutoUpdater.LetUserSelectRemindLater = true;
                AutoUpdater.ShowSkipButton = true;


                startCheckForUpdates.StartAction = () => { AutoUpdater.Start(XTool.Properties.Settings.Default.ActualizationFile); };
                startCheckForUpdates.Text = rm.GetString("App_Start_Update");
                // Marks the task as a web request kind of startup task for the splash screen.
                startCheckForUpdates.TaskType = BRADEZA.SolviMex.Core.HelperClasses.StartupTask.WebRequestTask;
            }

            return startCheckForUpdates;
        }

        private void LoadGui()
        {
            this.MainWindow.Show();
        }

        private void CreateViewModel()
        {
            mainViewModel = new MainWindowViewModel();
            // Builds the base menu before LoadPlugins runs LoadRegistered on the same view model.
            mainViewModel.BuildBasicMenu();



            // A class handler applies to every TextBox in the application, not just those in one
            // window.
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent,
                    new RoutedEventHandler(TextBoxGotFocus));
        }

        private void CreateWindow()
        {

            // Setting the DataContext to the shared view model requires CreateViewModel to have
            // run first.
            MainWindow = new MainWindow() { DataContext = mainViewModel };
            Current.MainWindow = MainWindow;
            // The window's initial key bindings are copied from the view model. Later changes
            // arrive through BindCommands.
            foreach (var item in mainViewModel.InputBindingCollection)
            {
                MainWindow.InputBindings.Add(item);
            }
        }
        private void LoadPlugins()
        {
            mainViewModel.LoadRegistered();
        }

        private void BindCommands(List<InputBinding> e)
        {
            // Clearing first means the event's list fully replaces the previous bindings, so
            // nothing is duplicated.
            MainWindow.InputBindings.Clear();
            foreach (var item in e)
            {
                MainWindow.InputBindings.Add(item);
            }
        }

        private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Select((sender as TextBox).Text.Length, 0);
            (sender as TextBox).CaretIndex = (sender as TextBox).Text.Length;
            var textBox = sender as TextBox;
            // Scrolls horizontally to the caret's right edge, so the end of long text is visible
            // after focus moves the caret there.
            textBox.ScrollToHorizontalOffset(textBox.GetRectFromCharacterIndex(textBox.CaretIndex).Right);
        }

        private void OnJumpItemsRejected(object sender, JumpItemsRejectedEventArgs e)
        {
            return;
        }

        private void OnJumpItemsRemoved(object sender, JumpItemsRemovedEventArgs e)
        {
            return;
        }
        #endregion
    }
}
