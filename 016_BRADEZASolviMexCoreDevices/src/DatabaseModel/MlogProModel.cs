using System.ComponentModel.DataAnnotations.Schema;
using JetBrains.Annotations;
using BRADEZA.SolviMex.Core.Devices.InterfaceModel;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    /// <summary>
    ///     Model for mlog 4.3 devices
    /// </summary>
    [Table("MLogCloudPro")]
    [PublicAPI]
    public partial class MLogProModel : IDeviceInformation
    {
        /// <summary>
        /// Sets the labels for the base device type; subclasses overwrite them in their own
        /// constructors.
        /// </summary>
        public MLogProModel()
        {
            Prefix = "MP";
            DeviceName = "MLogPro";
        }

        /// <summary>
        /// Copies identity, passwords and the shared Ethernet reference only. DeviceName and Prefix
        /// stay null and the FTP passwords are not copied.
        /// </summary>
        public MLogProModel(MLogProModel source)
        {
            ID = source.ID;
            Name = source.Name;
            SerialNumber = source.SerialNumber;
            RootPassword = source.RootPassword;
            Inserted = source.Inserted;
            EthernetSetting = source.EthernetSetting;
        }

        #region Device

        /// <summary>
        ///     Name for indicating device type
        /// </summary>
        [NotMapped]
        public string DeviceName { get; protected set; }

        /// <summary>
        /// Mapped to the database, unlike DeviceName, so the stored prefix identifies the device
        /// type.
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can lazy-load the shared setting.
        /// </summary>
        public virtual MlogProEthernet EthernetSetting { get; set; }

        #endregion

        #region Mlog4Cloud

        /// <summary>
        ///     Internal ftp user name.
        /// </summary>
        public string InternalFtpName => "loggerftpc";

        /// <summary>
        ///     Password for username <see cref="InternalFtpName" />
        /// </summary>
        public string InternalFtpPassword { get; set; }

        /// <summary>
        ///     Root password of the device.
        ///     It could change from the user interface etc. that should not be posible! So should not touched by the user.
        /// </summary>
        public string RootPassword { get; set; }

        /// <summary>
        ///     Customers are allowed to change this attribute.
        /// </summary>
        public string ExternPassword { get; set; }

        #endregion
    }
}
