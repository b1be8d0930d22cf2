/*
 * Exposes commands that save or restore the database settings and test a connection with the
 * current connection string. These commands delegate to the DatabaseAbstraction singleton. This
 * view model's only state is the test outcome and a disposal flag. TestResult stays null until a
 * test has run, and then becomes true or false and notifies bindings. Each command's property
 * getter builds a new Command every time it is read.
 */
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.HelperClasses;
using System;
using System.Data.SqlClient;
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Devices.SharedGuis.DatabaseSettings
{
    /// <summary>
    /// defines the <see cref="DatabaseSettingsViewModel" />
    /// </summary>
    public class DatabaseSettingsViewModel : BaseClasses.TabPageViewModelBase
    {
        #region Fields

        /// <summary>
        /// defines the testResult
        /// </summary>
        private bool? testResult;

        /// <summary>
        /// defines the disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the TestResult
        /// </summary>
        public bool? TestResult
        {
            get => testResult;
            // The setter raises change notification, so bound controls show the latest test
            // outcome. Null means no test has run on this instance.
            set
            {
                testResult = value;
                NotifyPropertyChanged(nameof(TestResult));
            }
        }

        /// <summary>
        /// Gets the SaveDbSettings
        /// </summary>
        public BRADEZA.SolviMex.Controls.WPF.HelperClasses.Command SaveDbSettings
        {
            get
            {
                // A new command is created on every read of this property, and the command
                // parameter is ignored.
                return new BRADEZA.SolviMex.Controls.WPF.HelperClasses.Command((param) =>
                {
                    // The settings are saved through the singleton, and this view model keeps no
                    // copy of them.
                    BRADEZA.SolviMex.Core.HelperClasses.DatabaseAbstraction.Instance.Save();
                }, true);
            }
        }

        /// <summary>
        /// Gets the RetrieveSetting
        /// </summary>
        public BRADEZA.SolviMex.Controls.WPF.HelperClasses.Command RetrieveSetting
        {
            get
            {
                return new BRADEZA.SolviMex.Controls.WPF.HelperClasses.Command((param) =>
                {
                    // The settings are restored through the singleton, which keeps the values.
                    // This view model holds none of its own.
                    BRADEZA.SolviMex.Core.HelperClasses.DatabaseAbstraction.Instance.Restore();
                }, true);
            }
        }

        /// <summary>
        /// Gets the TestDataBase
        /// </summary>
        public BRADEZA.SolviMex.Controls.WPF.HelperClasses.Command TestDataBase
        {
            get
            {
                return new BRADEZA.SolviMex.Controls.WPF.HelperClasses.Command((param) =>
                {
                    try
                    {
                        // Opening a connection and disposing it at once checks that the connection
                        // string and server work. The connection is not kept.
                        using (SqlConnection connection = new SqlConnection(BRADEZA.SolviMex.Core.HelperClasses.DatabaseAbstraction.ConnectionString))
                        {
                            connection.Open();
                        }
                        // This line is reached only if Open succeeds, so any exception skips it
                        // and goes to the catch block.
                        TestResult = true;
                        CustomMessageBox.Show($"Die Verbindung zu der Datenbank {BRADEZA.SolviMex.Core.HelperClasses.DatabaseAbstraction.Instance.DatabaseName} konnte erfolgreich hergestellt werden", "Datenbankverbindung hergestellt", MessageBoxButton.OK, MessageBoxImage.Information, null);
                    }
                    catch (Exception e)
                    {
                        // Any exception lands here and marks the test as failed, including one
                        // thrown by the SqlConnection constructor for a malformed connection
                        // string. The exception message is then shown to the user.
                        TestResult = false;
                        CustomMessageBox.Show($"Bei der Verbindung zu der Datenbank {BRADEZA.SolviMex.Core.HelperClasses.DatabaseAbstraction.Instance.DatabaseName} ist ein Fehler aufgetreten.\nBitte überprüfen Sie die Eingaben.\n\nEs wurde folgender Fehler zurückgegeben:\n{e.Message}", "Datenbankverbindung fehlgeschlagen", MessageBoxButton.OK, MessageBoxImage.Error, null);
                    }
                }, true);
            }
        }

        #endregion

        #region Methods

        #region Dispose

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
            // Base cleanup is always called, and this class holds no resources of its own to
            // release.
            base.Dispose(disposing);
        }

        #endregion Dispose

        #endregion
    }
}
