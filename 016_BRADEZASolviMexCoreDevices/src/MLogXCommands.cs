namespace BRADEZA.SolviMex.Core.Devices
{
    /// <summary>
    /// Keywords of the data logger's text commands (<c>keyword[=value]</c> CR LF, see
    /// <c>MLogXFormater</c>) and of the <c>keyword=value</c> lines of its readout.
    /// A readout is grouped by the group constants: a key belongs to a group when it starts with it.
    /// Only <see cref="Serialnumber"/>, <see cref="ConstructionYear"/> and the production command
    /// <c>system.ggg.MAC</c> are known keywords of the device; the others follow their form and are
    /// not confirmed against a device.
    /// </summary>
    public static class MLogXCommands
    {
        #region Groups

        public const string Ethernet = "ethernet.";
        public const string Ftp = "ftp.";
        public const string Gprs = "gprs.";
        public const string System = "system.";
        public const string MbusState = "mbus.state.";

        #endregion

        #region Ethernet

        public const string EthernetIPAdress = "ethernet.ggg.ip";
        public const string EthernetSubnetmask = "ethernet.ggg.mask";
        public const string EthernetDNS1 = "ethernet.ggg.dns1";
        public const string EthernetDNS2 = "ethernet.ggg.dns2";
        public const string EthernetGateway = "ethernet.ggg.gw";
        public const string EthernetMAC = "ethernet.ggg.mac";

        /// <summary>
        /// The values the device runs with (read only; from DHCP when that is on).
        /// </summary>
        public const string ConfiguredEthernetIPAdress = "ethernet.cfg.ip";
        public const string ConfiguredEthernetSubnetmask = "ethernet.cfg.mask";
        public const string ConfiguredEthernetDNS1 = "ethernet.cfg.dns1";
        public const string ConfiguredEthernetDNS2 = "ethernet.cfg.dns2";
        public const string ConfiguredEthernetGateway = "ethernet.cfg.gw";

        #endregion

        #region Ftp

        public const string FtpAdress = "ftp.ggg.server";
        public const string FtpPort = "ftp.ggg.port";
        public const string FtpUsername = "ftp.ggg.user";
        public const string FtpPassword = "ftp.ggg.pw";
        public const string FtpUploadInterval = "ftp.ggg.interval";
        public const string FtpUploadTimeout = "ftp.ggg.timeout";

        /// <summary>
        /// Command without value: upload now.
        /// </summary>
        public const string FtpUpload = "ftp.ggg.upload";

        #endregion

        #region Gprs

        /// <summary>
        /// Bit 0 passive mode, bit 1 SSL ("0" to "3").
        /// </summary>
        public const string GprsFtpConnectionMode = "gprs.ggg.ftpmode";
        public const string GprsDns = "gprs.ggg.dns";
        public const string GprsPin = "gprs.ggg.pin";
        public const string GprsApn = "gprs.ggg.apn";
        public const string GprsUser = "gprs.ggg.user";
        public const string GprsPassword = "gprs.ggg.pw";
        public const string GprsIp = "gprs.ggg.ip";
        public const string GprsImei = "gprs.ggg.imei";
        public const string GprsSignal = "gprs.ggg.signal";

        /// <summary>
        /// Commands without value: report the signal strength once, or repeatedly.
        /// </summary>
        public const string GprsAskSignal = "gprs.ggg.asksignal";
        public const string GprsAskSignalRepeatly = "gprs.ggg.asksignalrep";

        #endregion

        #region M-Bus

        /// <summary>
        /// Followed by the slave's number.
        /// </summary>
        public const string MbusSlaves = "mbus.state.slave";
        public const string MbusScan = "mbus.state.scan";
        public const string MbusScanAdress = "mbus.state.scanadr";
        public const string MbusShort = "mbus.state.short";
        public const string MbusOverload = "mbus.state.overload";
        public const string MbusCurrent = "mbus.state.current";

        /// <summary>
        /// Followed by the device number.
        /// </summary>
        public const string ChannelConfig = "mbus.channel";
        public const string DailyMBusScan = "mbus.dailyscan";
        public const string PegelwandlerBaudrate = "mbus.lc.baudrate";
        public const string PegelwandlerPort = "mbus.lc.port";

        /// <summary>
        /// Completed with the baud rate and "!".
        /// </summary>
        public const string StartMbusScan = "mbus.startscan=";

        #endregion

        #region System

        public const string Serialnumber = "system.ggg.sn";
        public const string ConstructionYear = "system.ggg.bj";
        public const string HardwareVersion = "system.ggg.hw";
        public const string FirmwareVersion = "system.ggg.fw";
        public const string Devicename = "system.ggg.name";
        public const string RemotePassword = "system.ggg.rpw";
        public const string CleanupIntervall = "system.sd.cleanup";
        public const string FreeSDCardSpace = "system.sd.free";
        public const string TotalSDCardSpace = "system.sd.total";

        /// <summary>
        /// Commands without value.
        /// </summary>
        public const string FormatSDCard = "system.sd.format";
        public const string TestSDKarte = "system.sd.test";

        #endregion

        #region Readout

        /// <summary>
        /// Commands without value: the device answers with its state, its configuration or its log book.
        /// </summary>
        public const string GetInfo = "getinfo";
        public const string GetConfig = "getconfig";
        public const string LogBookEntries = "logbook";

        #endregion

        #region Test results

        public const string TestNeutral = "-";
        public const string TestOK = "OK";
        public const string TestFailure = "FEHLER";

        /// <summary>
        /// Upper case: compared with the upper-cased reply.
        /// </summary>
        public const string TransmitFailure = "ERROR";

        #endregion
    }
}
