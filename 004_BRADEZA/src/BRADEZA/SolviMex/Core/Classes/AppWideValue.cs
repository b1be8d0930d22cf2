namespace BRADEZA.SolviMex.Core.Classes
{
    /// <summary>
    /// Values that one page learns and another page of the program uses.
    /// </summary>
    public static class AppWideValue
    {
        /// <summary>
        /// The IP address configured on the device's Ethernet port.
        /// </summary>
        public static string EthIp { get; set; }
    }
}
