// Stands in for Plugin.Geolocator: a GPS whose fix comes from the DIRECTORY_GPS setting ("lat,lng"; "off" = GPS disabled; unset = 30.0444,31.2357).
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new EnvGeolocator();
    }

    class EnvGeolocator : IGeolocator
    {
        static string Setting => Environment.GetEnvironmentVariable("DIRECTORY_GPS") ?? "30.0444,31.2357";
        public double DesiredAccuracy { get; set; }
        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => Setting.Trim() != "off";

        /// <summary>
        /// The timeout and DesiredAccuracy are ignored: the fix comes back at once from the
        /// setting, while the plug-in waits for a reading.
        /// </summary>
        public Task<GpsFix> GetPositionAsync(TimeSpan timeout)
        {
            if (!IsGeolocationEnabled) throw new InvalidOperationException("GPS is off");
            var p = Setting.Split(',');
            return Task.FromResult(new GpsFix
            {
                Latitude = double.Parse(p[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(p[1], CultureInfo.InvariantCulture)
            });
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<GpsFix> GetPositionAsync(TimeSpan timeout);
    }

    public class GpsFix
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
