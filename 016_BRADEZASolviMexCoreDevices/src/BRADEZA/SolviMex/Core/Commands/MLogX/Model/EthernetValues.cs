using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
using BRADEZA.SolviMex.Core.Classes;

namespace BRADEZA.SolviMex.Core.Commands.MLogX.Model
{
    public class EthernetValues : ModelBase
    {
        /// <summary>
        /// Backing flag for IsDHCPUsing. It starts false while ipadress starts empty, so the two
        /// agree only after IpAdress or IsDHCPUsing has been set once.
        /// </summary>
        private bool isDHCPUsing;
        private string ipadress = string.Empty;
        private string subnetMask = string.Empty;
        private string gatewayAdress = string.Empty;
        private string dns1IpAdress = string.Empty;
        private string dns2IpAdress = string.Empty;
        private string macAdress = string.Empty;

        public EthernetValues() { }

        [NetworkAdressAttribute(NetworkValidator.NET225, ',')]
        public string IpAdress
        {
            get { return ipadress; }
            set
            {
                // Unlike the other address setters, this one has no equality check, so every write
                // is validated, re-derives the DHCP flag and notifies.
                ValidateProperty(value, nameof(IpAdress));
                ipadress = value;
                if (value == "0.0.0.0")
                {
                    IsDHCPUsing = true;
                }
                else
                {
                    IsDHCPUsing = false;
                }
                NotifyPropertyChanged(nameof(IpAdress));
            }
        }

        public bool IsDHCPUsing
        {
            get { return isDHCPUsing; }
            set
            {
                // The change guard is what ends the mutual calls between this setter and IpAdress.
                if (value != isDHCPUsing)
                {
                    // The field is written before IpAdress is assigned. When IpAdress then sets
                    // IsDHCPUsing = true, the guard sees no change and returns instead of
                    // recursing.
                    isDHCPUsing = value;
                    if (isDHCPUsing)
                    {
                        // Trace for turning DHCP on: IpAdress is validated, stored and notified,
                        // then Dns1, Dns2 and Gateway follow. The IsDHCPUsing notification comes
                        // last.
                        IpAdress = "0.0.0.0";
                        Dns1 = "0.0.0.0";
                        Dns2 = "0.0.0.0";
                        Gateway = "0.0.0.0";
                    }
                    NotifyPropertyChanged(nameof(IsDHCPUsing));
                }
            }
        }

        /// <summary>
        /// The subnet mask is checked with the IpAdress validator kind, while the other address
        /// properties here use NET225.
        /// </summary>
        [NetworkAdressAttribute(NetworkValidator.IpAdress, ',')]
        public string SubnetMask
        {
            get { return subnetMask; }
            set
            {
                // Writing the same value again skips validation and notification entirely.
                if (value != subnetMask)
                {
                    ValidateProperty(value, nameof(SubnetMask));
                    subnetMask = value;
                    NotifyPropertyChanged(nameof(SubnetMask));
                }
            }
        }

        [NetworkAdressAttribute(NetworkValidator.NET225, ',')]
        public string Gateway
        {
            get { return gatewayAdress; }
            set
            {
                if (value != gatewayAdress)
                {
                    ValidateProperty(value, nameof(Gateway));
                    gatewayAdress = value;
                    NotifyPropertyChanged(nameof(Gateway));
                }
            }
        }

        [NetworkAdressAttribute(NetworkValidator.NET225, ',')]
        public string Dns1
        {
            get { return dns1IpAdress; }
            set
            {
                if (value != dns1IpAdress)
                {
                    ValidateProperty(value, nameof(Dns1));
                    dns1IpAdress = value;
                    NotifyPropertyChanged(nameof(Dns1));
                }
            }
        }

        [NetworkAdressAttribute(NetworkValidator.NET225, ',')]
        public string Dns2
        {
            get { return dns2IpAdress; }
            set
            {
                if (value != dns2IpAdress)
                {
                    ValidateProperty(value, nameof(Dns2));
                    dns2IpAdress = value;
                    NotifyPropertyChanged(nameof(Dns2));
                }
            }
        }

        [NetworkAdressAttribute(NetworkValidator.MacAdress, ',')]
        public string MacAdress
        {
            get { return macAdress; }
            set
            {
                if (value != macAdress)
                {
                    ValidateProperty(value, nameof(MacAdress));
                    macAdress = value;
                    NotifyPropertyChanged(nameof(MacAdress));
                }
            }
        }
    }
}
