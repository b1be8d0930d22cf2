/*
 * Feeds NMEA sentences to NmeaInterpreter and collects each position it raises. The tests then
 * check the decimal degrees, and the distance and course that GeoCoordinate computes between two
 * positions. The second test mixes sentences that must yield nothing with one fix from the
 * southern and western hemispheres.
 */
using BRADEZA.SolviMex.Protocols.Gps;
using System.Collections.Generic;
using Xunit;

namespace XTool.Tests.Protocols
{
    /// <summary>
    /// The GPS receiver's sentences, and distance and course as the field survey shows them.
    /// </summary>
    public class GpsTests
    {
        private static List<GeoCoordinate> Parse(params string[] sentences)
        {
            var positions = new List<GeoCoordinate>();
            var interpreter = new NmeaInterpreter();
            interpreter.PositionReceived += positions.Add;
            foreach (string sentence in sentences)
            {
                interpreter.Parse(sentence);
            }
            return positions;
        }

        [Fact]
        public void PositionsGiveDistanceAndCourse()
        {
            var positions = Parse("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47",
                "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A");

            Assert.Equal(2, positions.Count);
            // Both GGA and RMC carry the same fix in ddmm.mmm form: 4807.038 is 48 + 7.038/60 =
            // 48.1173, and 01131.000 is 11 + 31/60 ≈ 11.516667.
            Assert.All(positions, x => Assert.Equal(48.1173, x.Latitude.DecGrad, 6));
            Assert.All(positions, x => Assert.Equal(11.516667, x.Longitude.DecGrad, 6));
            var berlin = new GeoCoordinate(52.52, 13.405);
            Assert.Equal(507.537, positions[0].DistanceKM(berlin), 3);
            Assert.Equal(14.593, GeoCoordinate.CourseAngle(positions[0], berlin), 3);
            Assert.Equal(196.048, GeoCoordinate.CourseAngle(berlin, positions[0]), 3);
        }

        [Fact]
        public void BrokenOrFixlessSentencesGiveNoPositionAndSouthWestIsNegative()
        {
            // None of the first three sentences may give a position. The first has *48 where the
            // identical sentence in the test above has *47, the second is cut short, and the third
            // is an RMC with status V.
            var positions = Parse("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*48",
                "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,4",
                "$GPRMC,123519,V,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*7D",
                "$GPGGA,123519,3356.400,S,07040.200,W,1,08,0.9,545.4,M,46.9,M,,*4C");

            var position = Assert.Single(positions);
            // The last sentence gives 33 + 56.4/60 = 33.94 and 70 + 40.2/60 = 70.67, each negated
            // for S and W.
            Assert.Equal(-33.94, position.Latitude.DecGrad, 6);
            Assert.Equal(-70.67, position.Longitude.DecGrad, 6);
        }
    }
}
