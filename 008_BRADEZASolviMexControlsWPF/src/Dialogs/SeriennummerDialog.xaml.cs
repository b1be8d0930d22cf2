/*
 * Asks the user for a serial number, proposes the one last stored for the calling assembly, and on
 * OK stores the entered number plus one, so the next dialog proposes the following number. The
 * settings key is built once in the constructor and shared by loading, OK and revoking. Return and
 * Escape act like OK and Cancel. SerialNumber reads and writes the text box directly and raises
 * PropertyChanged when set.
 */
namespace BRADEZA.SolviMex.Controls.WPF.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;

    using BRADEZA.SolviMex.Core.HelperClasses;
    using BRADEZA.SolviMex.Controls.WPF.Properties;

    public partial class SeriennummerDialog : Window
    {
        private string assem;
        private bool numberStored;

        public SeriennummerDialog(bool loadLastSerial = true)
        {
            InitializeComponent();
            
            SelectText = true;
            // Frame 0 is the constructor itself, so methodName is the constructor's name. Together
            // with the manifest module name of the assembly that called the constructor, it forms
            // the settings key, so each calling assembly keeps its own stored number.
            MethodBase callingMethodName = new StackFrame(0).GetMethod();
            Type callingType = callingMethodName.DeclaringType;
            string methodName = callingMethodName.Name;

            assem = methodName + "_" + Assembly.GetCallingAssembly().ManifestModule.Name;

            if (loadLastSerial)
            {
                // With loadLastSerial false the box is not filled from the settings.
                SerialNumber = SettingsHelper.ReadSetting(ControlSettings.Default, assem);
            }
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            long intValue;
            // Text that is not a whole number takes no branch: nothing is stored and the dialog
            // stays open. Example: an entry of 41 stores 42 under the key, so the next dialog
            // proposes 42. Setting DialogResult closes a dialog shown with ShowDialog.
            if (Int64.TryParse(this.SerialNumber, out intValue))
            {
                intValue++;
                SettingsHelper.StoreSetting(ControlSettings.Default, assem, intValue, true);
                numberStored = true;

                DialogResult = true;
            }
        }

        /// <summary>
        /// Gives back the number that OK stored: the entry is proposed again. Without an OK
        /// nothing was stored, and nothing changes.
        /// </summary>
        public void RevokeLastNumberChange()
        {
            long intValue;
            if (numberStored && Int64.TryParse(this.SerialNumber, out intValue))
            {
                SettingsHelper.StoreSetting(ControlSettings.Default, assem, intValue, true);
            }
        }

        public string SerialNumber
        {
            get { return SN.Text; }
            set
            {
                SN.Text = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        public bool SelectText { get; set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public virtual string DisplayName { get; protected set; }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Conditional("DEBUG") removes calls to this method from non-DEBUG builds. The name is
            // looked up among the properties TypeDescriptor reports for this instance, and an
            // unknown name throws only when ThrowOnInvalidPropertyName is true.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                {
                    throw new System.Exception(msg);

                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.VerifyPropertyName(propertyName);

            // Copying the handler to a local means a subscriber removed on another thread between
            // the check and the call cannot turn the call into a null call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SN.Focus();
            if (SelectText)
            {
                // Selecting all lets the first keystroke replace the proposed number.
                this.SN.SelectAll();
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The handlers get null event args and do not read them. Marking the key handled
                // stops it from being processed further.
                this.OkClick(this, null);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                this.Cancel_Click(this, null);
                e.Handled = true;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Revoking first matters only after an OK stored a number; before that numberStored is
            // false and nothing is written.
            this.RevokeLastNumberChange();
            DialogResult = false;
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
