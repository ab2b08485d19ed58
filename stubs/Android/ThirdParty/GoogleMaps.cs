// Stands in for Xamarin.GooglePlayServices.Maps (Android.Gms.Maps): a map view that keeps its camera, markers and UI settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Host;
using Android.OS;
using Android.Util;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback { void OnMapReady(GoogleMap googleMap); }

    public static class MapsInitializer
    {
        public static int Initialize(Context context) => 0;
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal LatLng Target;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate { Target = latLng };
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; } = true;
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool MapToolbarEnabled { get; set; } = true;
    }

    public class GoogleMap : Java.Lang.Object
    {
        internal readonly List<Marker> Markers = new List<Marker>();
        public UiSettings UiSettings { get; } = new UiSettings();
        public LatLng CameraTarget { get; private set; }
        /// <summary>Nothing raises it: the host has no map-click command.</summary>
        public event EventHandler<MapClickEventArgs> MapClick;

        public void MoveCamera(CameraUpdate update) { if (update.Target != null) CameraTarget = update.Target; }
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(options); Markers.Add(m); return m; }

        public class MapClickEventArgs : EventArgs { }

        internal string Describe()
        {
            var s = "camera " + (CameraTarget == null ? "none" : CameraTarget.ToString());
            s += ", markers: " + (Markers.Count == 0 ? "none" : string.Join("; ", Markers.Select(m => m.ToString())));
            s += ", compass " + (UiSettings.CompassEnabled ? "on" : "off") + ", my-location-button " + (UiSettings.MyLocationButtonEnabled ? "on" : "off") + ", toolbar " + (UiSettings.MapToolbarEnabled ? "on" : "off");
            return s;
        }
    }

    public class MapView : Android.Widget.FrameLayout
    {
        GoogleMap map;
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void OnCreate(Bundle savedInstanceState) { map ??= new GoogleMap(); }
        /// <summary>Hands the map to the callback on the main loop, as the real view does once the map is ready.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            map ??= new GoogleMap();
            MainLoop.Instance.Enqueue(() => callback.OnMapReady(map));
        }
        internal override string Describe() => map == null ? "map: not created" : "map: " + map.Describe();
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Latitude and longitude are stored as given in this stub, while the Maps LatLng clamps
        /// latitude to -90..90 and wraps longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        /// <summary>
        /// This prints "lat,lng" with up to six decimals, whereas the Maps LatLng prints "lat/lng:
        /// (lat,lng)".
        /// </summary>
        public override string ToString() => Latitude.ToString("0.######", CultureInfo.InvariantCulture) + "," + Longitude.ToString("0.######", CultureInfo.InvariantCulture);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position;
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions o) { Position = o.Position; }
        public LatLng Position { get; }
        public override string ToString() => Position.ToString();
    }
}
