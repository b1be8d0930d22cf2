/*
 * Holds GPRS modem data, covering credentials, APN, PIN, IMEI, signal strength and addresses, as
 * bindable properties that notify through ModelBase. Only DNSAdress and IpAdress carry a
 * NetworkAdressAttribute and pass their value to ValidateProperty. Every string starts as empty,
 * so the first real value always counts as a change.
 */
using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
using BRADEZA.SolviMex.Core.Classes;

namespace BRADEZA.SolviMex.Core.Commands.MLogX.Model
{
    public class GprsValues : ModelBase
    {
        private string username;
        private string password;
        private string dnsAdress;
        private int signalStrength;
        private string imei;
        private string apn;
        private string pin;
        private string ipAdress;

        /// <summary>
        /// Initialising every string to empty keeps the getters from returning null before the
        /// first assignment. It also makes the first write of any non-empty text pass the change
        /// guards.
        /// </summary>
        public GprsValues()
        {
            username = string.Empty;
            // Already the default for an int; the assignment only makes the starting value
            // explicit.
            signalStrength = 0;
            password = string.Empty;
            dnsAdress = string.Empty;
            imei = string.Empty;
            pin = string.Empty;
            ipAdress = string.Empty;
            apn= string.Empty;
        }

        public string Username
        {
            get { return username; }
            set
            {
                if (value != username)
                {
                    username = value;
                    NotifyPropertyChanged(nameof(Username));
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (value != password)
                {
                    password = value;
                    NotifyPropertyChanged(nameof(Password));
                }
            }
        }

        [NetworkAdressAttribute(NetworkValidator.IpAdress, ',')]
        public string DNSAdress
        {
            get { return dnsAdress; }
            set
            {
                if (value != dnsAdress)
                {
                    // Runs only when the DNS text changes, before the new value is stored.
                    ValidateProperty(value, nameof(DNSAdress));
                    dnsAdress = value;
                    NotifyPropertyChanged(nameof(DNSAdress));
                }
            }
        }

        public int SignalStrength
        {
            get { return signalStrength; }
            // Has no change guard, so every write, even of an unchanged strength, raises a
            // notification.
            set
            {
                signalStrength = value;
                NotifyPropertyChanged(nameof(SignalStrength));
            }
        }

        public string Imei
        {
            get { return imei; }
            set
            {
                if (value != imei)
                {
                    imei = value;
                    NotifyPropertyChanged(nameof(Imei));
                }
            }
        }

        public string Apn
        {
            get { return apn; }
            set
            {
                if (value != apn)
                {
                    apn = value;
                    NotifyPropertyChanged(nameof(Apn));
                }
            }
        }

        public string Pin
        {
            get { return pin; }
            set
            {
                if (value != pin)
                {
                    pin = value;
                    NotifyPropertyChanged(nameof(Pin));
                }
            }
        }

        /// <summary>
        /// Unlike the Ethernet model, this IP address has no link to a DHCP flag.
        /// </summary>
        [NetworkAdressAttribute(NetworkValidator.IpAdress, ',')]
        public string IpAdress
        {
            get { return ipAdress; }
            // Has no equality check, so each assignment is validated and notified even when the
            // value is the same.
            set
            {
                ValidateProperty(value, nameof(IpAdress));
                ipAdress = value;
                NotifyPropertyChanged(nameof(IpAdress));
            }
        }
    }
}
