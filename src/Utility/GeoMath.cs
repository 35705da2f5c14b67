/*
 * Computes the great-circle distance in meters between two latitude/longitude points given in
 * degrees, using the spherical law of cosines on a sphere of radius 6,371,000 m. For example, two
 * points on the equator one degree of longitude apart give about 111,195 m.
 */
using System;

namespace WelmeVex.Platform.Utility
{
    public class GeoMath
    {
        public static double GetDistance(double startLat, double startLng, double endLat, double endLng)
        {
            double radius = 6371000; //지구의 반경
            double pivot = Math.PI / 180.0;

            double radianLat1 = pivot * startLat;
            double radianLat2 = pivot * endLat;
            double radianDist = pivot * (startLng - endLng);

            double result = Math.Sin(radianLat1) * Math.Sin(radianLat2);
            result += Math.Cos(radianLat1) * Math.Cos(radianLat2) * Math.Cos(radianDist);
            // Rounding can push the cosine slightly past ±1 for equal or nearly equal points, and
            // Acos would then return NaN.
            result = Math.Max(-1.0, Math.Min(1.0, result));
            return radius * Math.Acos(result);
        }

        public static int GetDistanceForInteger(double startLat, double startLng, double endLat, double endLng)
        {
            return (int)Math.Round(GetDistance(startLat, startLng, endLat, endLng));
        }
    }
}
