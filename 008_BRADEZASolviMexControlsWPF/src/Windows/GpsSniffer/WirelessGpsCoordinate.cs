using BRADEZA.SolviMex.Protocols.Gps;

namespace BRADEZA.SolviMex.Controls.WPF.Windows.GpsSniffer
{
    /// <summary>
    /// One row of the GPS survey: a received wireless meter with the position it was heard at, and the
    /// distance (km) and bearing (degrees) of that position from the start point.
    /// </summary>
    public class WirelessGpsCoordinate
    {
        public string Id { get; set; }

        public string FieldStrength { get; set; }

        public GeoCoordinate Coordinates { get; set; }

        public string Distance { get; set; }

        public string Angle { get; set; }
    }
}
