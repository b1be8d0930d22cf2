/*
 * MLogPro device variant that adds a link to an FTP setting and identifies itself with its own
 * prefix and device name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    public class MLog4CloudModel : MLogProModel
    {
        /// <summary>
        /// The base constructor runs first and sets the MLogPro values, which are then replaced
        /// here.
        /// </summary>
        public MLog4CloudModel()
        {
            Prefix = "C";
            DeviceName = "MLog4Cloud";
        }

        #region Database

        /// <summary>
        ///     FTP settings for this device
        /// </summary>
        [Column(nameof(FtpSetting))]
        public virtual MlogProFtp FtpSetting { get; set; }

        #endregion
    }
}
