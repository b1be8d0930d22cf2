/*
 * Holds a device's identity and storage data, such as the names, serial number, construction year,
 * hardware and firmware versions, remote password and SD card space and cleanup interval. Each
 * piece is a bindable property that notifies through ModelBase. No value is validated. Clone
 * copies every property from another instance through the setters, so notifications fire only for
 * values that differ, except ManufacturerName, which always notifies.
 */
using BRADEZA.SolviMex.Core.Classes;

namespace BRADEZA.SolviMex.Core.Commands.MLogX.Model
{
    public class SystemValues : ModelBase
    {
        private double sdCleanupIntervall;
        private int constructionYear;
        private long sdFreeSpace;
        private long sdTotalSpace;
        private string deviceName = string.Empty;
        private string remotePassword = string.Empty;
        private string hardwareVersion = string.Empty;
        private string firmwareVersion = string.Empty;
        private uint serialNumber;
        /// <summary>
        /// Has no initializer, so it stays null until ManufacturerName is assigned, unlike the
        /// other strings, which start empty.
        /// </summary>
        private string manufacturerName;

        public SystemValues()
        {
            // Assigning default (0.0) matches the field's initial value, so the guard stops the
            // assignment and no notification is raised.
            SDCleanupIntervall = default;
        }

        public long SDFreeSpace
        {
            get { return sdFreeSpace; }
            set
            {
                if (value != sdFreeSpace)
                {
                    sdFreeSpace = value;
                    NotifyPropertyChanged(nameof(SDFreeSpace));
                }
            }
        }

        public string ManufacturerName
        {
            get { return manufacturerName; }
            // Has no change guard; each write notifies, including the one made by Clone.
            set
            {
                manufacturerName = value;
                NotifyPropertyChanged(nameof(ManufacturerName));
            }
        }

        public long SDTotalSpace
        {
            get { return sdTotalSpace; }
            set
            {
                if (value != sdTotalSpace)
                {
                    sdTotalSpace = value;
                    NotifyPropertyChanged(nameof(SDTotalSpace));
                }
            }
        }

        public int ConstructionYear
        {
            get { return constructionYear; }
            set
            {
                if (value != constructionYear)
                {
                    constructionYear = value;

                    NotifyPropertyChanged(nameof(ConstructionYear));
                }
            }
        }

        public double SDCleanupIntervall
        {
            get { return sdCleanupIntervall; }
            set
            {
                // Doubles are compared exactly, so only a bit-for-bit different interval counts as
                // a change.
                if (value != sdCleanupIntervall)
                {
                    sdCleanupIntervall = value;

                    NotifyPropertyChanged(nameof(SDCleanupIntervall));
                }
            }
        }

        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                if (value != deviceName)
                {
                    deviceName = value;
                    NotifyPropertyChanged(nameof(DeviceName));
                }
            }
        }

        public string RemotePassword
        {
            get { return remotePassword; }
            set
            {
                if (value != remotePassword)
                {
                    remotePassword = value;
                    NotifyPropertyChanged(nameof(RemotePassword));
                }
            }
        }

        public uint SerialNumber
        {
            get { return serialNumber; }
            set
            {
                if (value != serialNumber)
                {
                    serialNumber = value;
                    NotifyPropertyChanged(nameof(SerialNumber));
                }
            }
        }

        public string HardwareVersion
        {
            get { return hardwareVersion; }
            set
            {
                if (value != hardwareVersion)
                {
                    hardwareVersion = value;
                    NotifyPropertyChanged(nameof(HardwareVersion));
                }
            }
        }

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
            set
            {
                if (value != firmwareVersion)
                {
                    firmwareVersion = value;
                    NotifyPropertyChanged(nameof(FirmwareVersion));
                }
            }
        }

        /// <summary>
        /// Copies all ten properties in the listed order through their setters rather than the
        /// fields, so bindings on this instance see each changed value. A null argument throws at
        /// the first access.
        /// </summary>
        public void Clone(SystemValues actualSystem)
        {
            ConstructionYear = actualSystem.ConstructionYear;
            SerialNumber = actualSystem.SerialNumber;
            DeviceName = actualSystem.DeviceName;
            ManufacturerName = actualSystem.ManufacturerName;
            SDCleanupIntervall =actualSystem.SDCleanupIntervall;
            SDFreeSpace = actualSystem.SDFreeSpace;
            SDTotalSpace = actualSystem.SDTotalSpace;
            FirmwareVersion = actualSystem.FirmwareVersion;
            HardwareVersion = actualSystem.HardwareVersion;
            RemotePassword = actualSystem.RemotePassword;
        }
    }
}
