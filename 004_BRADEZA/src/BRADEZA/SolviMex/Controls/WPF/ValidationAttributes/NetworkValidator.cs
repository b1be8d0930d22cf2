namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// The kind of address a <see cref="NetworkAdressAttribute"/> accepts.
    /// </summary>
    public enum NetworkValidator
    {
        /// <summary>
        /// An IPv4 address such as a subnet mask (each of the four numbers 0 to 255).
        /// </summary>
        IpAdress,

        /// <summary>
        /// An IPv4 address of a host, gateway or name server: as <see cref="IpAdress"/>, the first number at most 225.
        /// </summary>
        NET225,

        /// <summary>
        /// A MAC address: six hex bytes separated by ':' or '-'.
        /// </summary>
        MacAdress,

        /// <summary>
        /// A host name or an IPv4 address of a server.
        /// </summary>
        Internet,

        /// <summary>
        /// The IPv4 address the program reaches a device at.
        /// </summary>
        DefaultNetworkAdress
    }
}
