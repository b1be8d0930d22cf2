namespace BRADEZA.SolviMex.Protocols.Gps
{
    /// <summary>
    /// One axis of a position (latitude or longitude) in decimal degrees, south and west negative.
    /// </summary>
    public class GeoAngle
    {
        public GeoAngle(double decGrad)
        {
            DecGrad = decGrad;
        }

        public double DecGrad { get; }
    }
}
