/*
 * Ethernet configuration contract: address, mask, gateway, DNS and a DHCP switch, plus the devices
 * using it and a read-only ID.
 */
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.Devices.InterfaceModel
{
    public interface  IEthernetSettings
    {
       
        Guid ID { get; }
         IEnumerable<IDeviceInformation>  Device { get; set; }
        string Gateway { get; set;}
        string DNS { get; set; }
        string SubnetMask { get; set; }
        string Adress { get; set; }
        bool UseDhcp { get; set; }
    }
}
