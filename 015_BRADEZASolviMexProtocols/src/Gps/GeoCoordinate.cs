using System;
using System.Globalization;

namespace BRADEZA.SolviMex.Protocols.Gps
{
    /// <summary>
    /// A position on the earth (WGS84 decimal degrees), with the great-circle distance and the
    /// course to another position.
    /// </summary>
    public class GeoCoordinate
    {
        /// <summary>
        /// The mean radius of the earth in kilometres.
        /// </summary>
        private const double EarthRadiusKm = 6371.0;

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = new GeoAngle(latitude);
            Longitude = new GeoAngle(longitude);
        }

        public GeoAngle Latitude { get; }

        public GeoAngle Longitude { get; }

        /// <summary>
        /// The great-circle distance to the other position in kilometres.
        /// </summary>
        public double DistanceKM(GeoCoordinate other)
        {
            return Distance(other, DistanceUnit.Kilometer);
        }

        /// <summary>
        /// The great-circle distance to the other position (haversine formula).
        /// </summary>
        internal double Distance(GeoCoordinate other, DistanceUnit unit)
        {
            double lat1 = ToRadian(Latitude.DecGrad);
            double lat2 = ToRadian(other.Latitude.DecGrad);
            double dLat = lat2 - lat1;
            double dLon = ToRadian(other.Longitude.DecGrad - Longitude.DecGrad);
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
            double km = 2 * EarthRadiusKm * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            return unit == DistanceUnit.Meter ? km * 1000 : km;
        }

        /// <summary>
        /// The initial course from <paramref name="from"/> to <paramref name="to"/> in degrees
        /// clockwise from north (0 to 360).
        /// </summary>
        public static double CourseAngle(GeoCoordinate from, GeoCoordinate to)
        {
            double lat1 = ToRadian(from.Latitude.DecGrad);
            double lat2 = ToRadian(to.Latitude.DecGrad);
            double dLon = ToRadian(to.Longitude.DecGrad - from.Longitude.DecGrad);
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.000000}, {1:0.000000}", Latitude.DecGrad, Longitude.DecGrad);
        }

        private static double ToRadian(double degree)
        {
            return degree * Math.PI / 180;
        }
    }
}
