using System;
using System.Net.NetworkInformation;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Facts about the network this machine belongs to.
    /// </summary>
    public static class NetworkHelper
    {
        /// <summary>
        /// Whether this machine is a member of the named domain.
        /// </summary>
        public static bool IsDomainMember(string domain)
        {
            string machineDomain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            return !string.IsNullOrEmpty(machineDomain) && string.Equals(machineDomain.TrimEnd('.'), domain, StringComparison.OrdinalIgnoreCase);
        }
    }
}
