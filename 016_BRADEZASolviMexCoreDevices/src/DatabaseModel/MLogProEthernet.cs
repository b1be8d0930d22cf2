/*
 * Ethernet settings row that several MLogPro devices can share through the Devices navigation
 * list.
 */
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    public class MlogProEthernet : EthernetModel
    {
        /// <summary>
        /// The list starts out empty, never null, so devices can be added right away.
        /// </summary>
        public MlogProEthernet()
        {
            Devices = new List<MLogProModel>();
        }

        /// <summary>
        /// Foreign key to <see cref="MLogProModel"/>
        /// </summary>
        public List<MLogProModel> Devices { get; set; }
    }
}
