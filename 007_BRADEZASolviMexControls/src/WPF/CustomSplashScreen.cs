using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BRADEZA.SolviMex.Core.HelperClasses;

namespace BRADEZA.SolviMex.Controls.WPF
{
    /// <summary>
    /// The window shown while the program starts: it runs the start-up tasks in their order, shows the text of
    /// each, and closes when all have run.
    /// </summary>
    public class CustomSplashScreen : Window, IDisposable
    {
        /// <summary>
        /// Set by the receiver of a web request task's answer (the update check); the next task waits for it.
        /// </summary>
        public static readonly ManualResetEvent res = new ManualResetEvent(false);

        private readonly TextBlock taskText = new TextBlock { Margin = new Thickness(0, 10, 0, 10) };
        private List<StartupHelper> tasks;

        public CustomSplashScreen(List<StartupHelper> tasks)
        {
            this.tasks = tasks;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.WidthAndHeight;
            var panel = new StackPanel { Margin = new Thickness(20), MinWidth = 320 };
            panel.Children.Add(new TextBlock { Text = ApplicationAssemblyInformtion.AssemblyTitle, FontSize = 24 });
            panel.Children.Add(taskText);
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 10 });
            Content = panel;
            ContentRendered += OnContentRendered;
        }

        private async void OnContentRendered(object sender, EventArgs e)
        {
            try
            {
                await StartupHelper.RunAll(tasks, async text =>
                {
                    taskText.Text = text;
                    // Lets the window draw the text before the task takes the thread.
                    await Dispatcher.Yield(DispatcherPriority.Background);
                }, res);
            }
            finally
            {
                Close();
            }
        }

        public void Dispose()
        {
            ContentRendered -= OnContentRendered;
            tasks = null;
        }
    }
}
