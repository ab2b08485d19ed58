// Stands in for Android.Util (IAttributeSet, Pair), Android.Net (ConnectivityManager, Uri), Android.Locations (Geocoder)
// and the Android.Resource framework ids.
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

    public class Pair : Java.Lang.Object
    {
        public static Pair Create(Java.Lang.Object first, Java.Lang.Object second) => new Pair();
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
        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => Task.FromResult<IList<Address>>(new List<Address>());
    }
}
