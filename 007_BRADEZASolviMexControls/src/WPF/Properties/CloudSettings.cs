using System.Configuration;

namespace BRADEZA.SolviMex.Controls.WPF.Properties
{
    /// <summary>
    /// The cloud settings of the device plug-ins, kept per plug-in under keys made at run time through
    /// SettingsHelper ("&lt;plug-in&gt;_LocalPath").
    /// </summary>
    public sealed class CloudSettings : ApplicationSettingsBase
    {
        private static readonly CloudSettings defaultInstance = (CloudSettings)Synchronized(new CloudSettings());

        public static CloudSettings Default
        {
            get { return defaultInstance; }
        }
    }
}
