// Stands in for Android.Util (IAttributeSet, Log, Pair), Android.Net (ConnectivityManager, Uri), Android.Locations (Geocoder)
// and the Android.Resource framework ids.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Android
{
    /// <summary>Framework resource ids (android.R).</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    public static class Log
    {
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
        public static int Info(string tag, string msg) { Console.Error.WriteLine("I/" + tag + ": " + msg); return 0; }
        public static int Warn(string tag, string msg) { Console.Error.WriteLine("W/" + tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg) { Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }
    }

    public class Pair : Java.Lang.Object
    {
        public Pair(Java.Lang.Object first, Java.Lang.Object second) { First = first; Second = second; }
        public Java.Lang.Object First { get; }
        public Java.Lang.Object Second { get; }
        public static Pair Create(Java.Lang.Object first, Java.Lang.Object second) => new Pair(first, second);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => value;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
    }

    /// <summary>The device's network: connected unless the host's `network off` turned it off.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        internal static readonly ConnectivityManager Instance = new ConnectivityManager();
        internal static volatile bool Online = true;
        public NetworkInfo ActiveNetworkInfo => Online ? new NetworkInfo() : null;
    }
}

namespace Android.Locations
{
    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>A device without a geocoding back end: no address ever resolves (as Android's Geocoder without a provider).</summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context) { }
        public static bool IsPresent => false;
        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => Task.FromResult<IList<Address>>(new List<Address>());
        public IList<Address> GetFromLocationName(string locationName, int maxResults) => new List<Address>();
    }
}
