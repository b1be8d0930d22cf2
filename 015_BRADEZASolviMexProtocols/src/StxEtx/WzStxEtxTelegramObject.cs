/*
 * WZ telegram adding command, type/direction and checksum bytes set by WzStxEtxInterpreter.
 */
namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    public class WzStxEtxTelegramObject : StxEtxTelegramObject
    {
        public byte Checksum { get; set; }
        public byte Command { get; set; }
        public byte FooterExtension { get; set; }
        public byte TypeDirection { get; set; }
    }
}
