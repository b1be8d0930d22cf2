/*
 * Shows a message-box-style window with a message, caption, optional system icon and a button set
 * chosen from MessageBoxButton. Each button stores its MessageBoxResult in Result and closes the
 * window. The window is its own DataContext, so XAML bindings read Tasks, AutoClose and the other
 * properties. With autoClose, a DispatcherTimer counts a displayed countdown down once per second
 * from 10, while a one-shot threading timer closes the window on the UI dispatcher after 12
 * seconds. Window_Closing disposes the timeout timer and detaches the tick handler, so neither
 * acts on a closed window.
 */
using BRADEZA.SolviMex.Extensions;
using System;
using System.ComponentModel;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace BRADEZA.SolviMex.Controls.WPF.Dialogs.TasksFinishedDialog
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using BRADEZA.SolviMex.Controls.WPF.Collections;
    using BRADEZA.SolviMex.Controls.WPF.Dialogs.MessageBox;
    using BRADEZA.SolviMex.Core.QueueHandling;
    using BRADEZA.SolviMex.Core;

    /// <summary>
    /// Interaction logic for TasksFinishedDialogWindow.xaml
    /// </summary>
    public partial class TasksFinishedDialogWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        System.Threading.Timer _timeoutTimer;

        bool autoClose = false;

        /// <summary>
        /// CallerMemberName supplies the calling member's name, so the AutoClose setter raises the
        /// event for "AutoClose" without naming it.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void NotifyAllProperties()
        {
            // GetProperties returns every public property of the runtime type, including those
            // inherited from Window, so this raises one event per property.
            foreach (var p in this.GetType().GetProperties())
            {
                this.NotifyPropertyChanged(p.Name);
            }
        }

        /// <summary>
        /// Caption is the window title.
        /// </summary>
        internal string Caption { get { return base.Title; } set { base.Title = value; } }
        internal string Message { get { return this.TextBlock_Message.Text; } set { this.TextBlock_Message.Text = value; } }

        public ThreadSafeObservableCollection<BasicWorkerContext> Tasks { get; set; }

        internal string OkButtonText 
        { 
            get
            {
                return this.Button_OK.Content.ToString();
            }
            set
            {
                // The getter returns the button content as text, which is whatever the helper
                // produced, not necessarily the string that was set.
                this.Button_OK.Content = Utils.TryAddKeyboardAccellerator(value);
            } 
        }

        public MessageBoxResult Result { get; set; }

        public bool AutoClose 
        { 
            get { return this.autoClose; } 
            set 
            { 
                this.autoClose = value;
                NotifyPropertyChanged();
            }

        }

        public TasksFinishedDialogWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties.
            this.DataContext = this;
            this.Tasks = new ThreadSafeObservableCollection<BasicWorkerContext>();
            OkButtonText = "OK";
        }

        internal TasksFinishedDialogWindow(string message)
            : this()
        {
            this.Message = message;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
        }

        internal TasksFinishedDialogWindow(string message, string caption)
            : this()
        {
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
        }

        internal TasksFinishedDialogWindow(string message, string caption, MessageBoxButton button)
            : this()
        {
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
        }

        internal TasksFinishedDialogWindow(string message, string caption, MessageBoxImage image)
            : this()
        {
            this.Message = message;
            this.Caption = caption;
            this.DisplayImage(image);
        }

        /// <summary>
        /// WM_CLOSE is the standard Win32 message asking a window to close.
        /// </summary>
        private const int WM_CLOSE = 0x0010;
        
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern nint SendMessage(nint hWnd, UInt32 Msg, nint wParam, nint lParam);

        /// <summary>
        /// Passing MessageBoxOptions.DefaultDesktopOnly or ServiceNotification throws
        /// NotImplementedException. setOwner lets the caller assign the owner before anything is
        /// shown.
        /// </summary>
        internal TasksFinishedDialogWindow(Action<Window> setOwner, 
            string text, 
            string title, 
            MessageBoxButton button,
            MessageBoxImage icon, 
            MessageBoxResult defaultResult, 
            MessageBoxOptions options,
            bool autoClose) 
            : this()
        {
            this.InitializeComponent();
            if ((options & MessageBoxOptions.DefaultDesktopOnly) == MessageBoxOptions.DefaultDesktopOnly) { throw new NotImplementedException(); }
            if ((options & MessageBoxOptions.ServiceNotification) == MessageBoxOptions.ServiceNotification) { throw new NotImplementedException(); }
            this.IsClosed = false;
            setOwner(this);

            PlayMessageBeep(icon);
            this.Message = text;
            this.Caption = title;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            // DisplayImage always makes the image visible, so this overload always shows an icon,
            // and the Collapsed line above has no lasting effect.
            this.DisplayImage(icon);
            // The buttons of the requested choice are shown; the others stay collapsed.
            this.Button_OK.Visibility = button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel ? Visibility.Visible : Visibility.Collapsed;
            // The chained assignment sets Yes and No together. Example: YesNoCancel shows Yes, No
            // and Cancel and hides OK, while OK alone shows just the OK button.
            this.Button_Yes.Visibility = this.Button_No.Visibility = button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            this.Button_Cancel.Visibility = button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;

            int autoCloseSecond = 0;
            AutoClose = autoClose;
            // With a 10-second countdown the timeout is 10 + 2 = 12 seconds, or 12000 ms. A period
            // of -1 makes the threading timer fire once. The DispatcherTimer ticks every second on
            // the application dispatcher.
            if (AutoClose) 
            {
                autoCloseSecond = 10;
                _time = TimeSpan.FromSeconds(autoCloseSecond);
                _timer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Normal, timer_Tick, Application.Current.Dispatcher);
                _timeoutTimer = new System.Threading.Timer(OnTimerElapsed, null, (int)(new TimeSpan(_time.Hours, _time.Minutes, _time.Seconds+2).TotalMilliseconds), -1);
                _timer.Start();
            }
        }

        #region Timer

        DispatcherTimer _timer;
        TimeSpan _time;

        private void timer_Tick(object sender, EventArgs e)
        {
            // The remaining time is shown before it is decremented. The ticks at about 1 to 11
            // seconds show 10 down to 0, and the tick that shows zero stops the timer, so the
            // 12-second timeout closes the window after the countdown has reached zero.
            this.tbTime.Text = _time.ToReadableString(false, true, true);
            if (_time == TimeSpan.Zero)
            {
                _timer.Stop();
            }
            _time = _time.Add(TimeSpan.FromSeconds(-1));
        }

        #endregion

        void OnTimerElapsed(object state)
        {
            // The threading timer calls back on a pool thread, while the window may be touched
            // only on its UI thread, so the work is marshalled with Dispatcher.Invoke, which waits
            // for it to finish.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // This window's own handle gets WM_CLOSE. This window is
                // then closed directly in every case.
                var windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                // The handle is zero if the window was never shown and has no native window, so no
                // message is sent.
                if (windowHandle != IntPtr.Zero)
                {
                    SendMessage(windowHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
                this._timeoutTimer.Dispose();
                // IsClosed is set true here, on the timeout path, and not by the buttons. Result
                // is left untouched, so a timed-out window keeps whatever Result held before.
                this.IsClosed = true;
                base.Close();
            });
        }


        public bool IsClosed { get; set; }

        private void PlayMessageBeep(MessageBoxImage icon)
        {
            // MessageBoxImage uses one value for several names, so Information, Error and Warning
            // fall into the Asterisk, Hand and Exclamation cases. None plays the default beep.
            switch (icon)
            {
                case MessageBoxImage.Question:
                    SystemSounds.Question.Play();
                    break;
                case MessageBoxImage.Asterisk:
                    SystemSounds.Asterisk.Play();
                    break;
                case MessageBoxImage.Hand:
                    SystemSounds.Hand.Play();
                    break;
                case MessageBoxImage.Exclamation:
                    SystemSounds.Exclamation.Play();
                    break;
                default:
                    SystemSounds.Beep.Play();
                    break;
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one does not chain to the parameterless constructor, so
        /// DataContext, Tasks and the OK button text are not set here.
        /// </summary>
        internal TasksFinishedDialogWindow(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            InitializeComponent();
            this.Message = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = Visibility.Collapsed;
            this.DisplayImage(image);
        }

        private void DisplayImage(MessageBoxImage image)
        {
            System.Drawing.Icon icon;
            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    icon = System.Drawing.SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Hand:
                    icon = System.Drawing.SystemIcons.Hand;
                    break;
                case MessageBoxImage.Asterisk:
                    icon = System.Drawing.SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    icon = System.Drawing.SystemIcons.Question;
                    break;
                // MessageBoxImage.None also reaches this branch, so it shows the Information icon
                // rather than no icon.
                default:
                    icon = System.Drawing.SystemIcons.Information;
                    break;
            }
            Image_MessageBox.Source = IconUtilities.ToImageSource(icon);
            Image_MessageBox.Visibility = Visibility.Visible;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Yes;
            this.Close();
        }

        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.No;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The null-conditional call covers windows built without autoClose, which have no
            // timeout timer. Disposing it stops a pending timeout from firing after a manual
            // close.
            this._timeoutTimer?.Dispose();
            if (this._timer != null)
            {
                this._timer.Tick -= this.timer_Tick;
            }
        }
    }
}
