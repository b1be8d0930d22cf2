/*
 * FTP access settings contract: address, port and credentials, the devices using them and a
 * settable ID.
 */
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.Devices.InterfaceModel
{
    public interface IFtpSettings
    {
        Guid ID { get; set; }

        IEnumerable< IDeviceInformation>  Device { get; set; }
        string Username { get; set; }
        int Port { get; set; }
        string Password { get; set; }
        string Address { get; set; }
    }
}
