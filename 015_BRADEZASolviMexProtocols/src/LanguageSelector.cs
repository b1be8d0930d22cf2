using System.Resources;
using System.Globalization;
using System.Threading;

namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// Language resource access class
/// </summary>
public static class LanguageSelector
{
    #region Private members

    /// <summary>
    /// Localization ResourceManager handle
    /// </summary>
    internal static ResourceManager ResourceHandler = new ("BRADEZA.SolviMex.Protocols.Properties.MBus.MbusResources", typeof(LanguageSelector).Assembly);

    #endregion

    /// <summary>
    /// Language handling variables
    /// </summary>
    static CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
}
