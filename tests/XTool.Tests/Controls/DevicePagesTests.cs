using BRADEZA.SolviMex.Controls.WPF.Devices.SharedGuis.DatabaseSettings;
using BRADEZA.SolviMex.Core.HelperClasses;
using Xunit;

namespace XTool.Tests.Controls
{
    /// <summary>
    /// The settings pages of 009 that the device plug-ins show. The cloud page's view model shows a message
    /// box in its constructor, so it does not run without WPF.
    /// </summary>
    [Collection("DatabaseSettings")]
    public class DevicePagesTests
    {
        /// <summary>
        /// The database page saves the settings and restores the saved ones over unsaved changes.
        /// </summary>
        [Fact]
        public void DatabasePageSavesAndRestoresTheSettings()
        {
            var settings = DatabaseAbstraction.Instance;
            string server = settings.ServerAddress;
            var page = new DatabaseSettingsViewModel();
            try
            {
                settings.ServerAddress = "127.0.0.1,1433";
                page.SaveDbSettings.DoExecute(null);
                settings.ServerAddress = "unsaved";

                page.RetrieveSetting.DoExecute(null);
                Assert.Equal("127.0.0.1,1433", settings.ServerAddress);
                Assert.Contains("127.0.0.1,1433", DatabaseAbstraction.ConnectionString);
            }
            finally
            {
                settings.ServerAddress = server;
                settings.Save();
            }
        }
    }
}
