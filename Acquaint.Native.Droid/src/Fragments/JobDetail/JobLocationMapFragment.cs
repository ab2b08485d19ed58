/*
 * Shows one job's site on a Google map. The job comes in through SetPropertyJob before the
 * fragment resumes. OnCreateView keeps the inflated layout and the saved state. OnResume hands
 * that state to the MapView and requests the map, which then calls back into OnMapReady.
 * OnMapReady uses the job's stored coordinates when it has them; otherwise it geocodes the address
 * text, first as written and then with the leading street number rounded, and then centres the
 * camera and places one marker. A geocoding timeout raises an alert dialog, and when no
 * coordinates are found the map is left unpositioned with no marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using Android.Support.V4.App;
using Acquaint.Native.Droid;
using Acquaint.Util;

namespace Acquaint.Native.Droid.Fragments.JobDetail
{
    public class JobLocationMapFragment : Fragment, IOnMapReadyCallback, IJobDetailFragment
    {
        Android.Views.View _MainLayout;
        /// <summary>
        /// Kept from OnCreateView so that OnResume can pass it to MapView.OnCreate, which runs
        /// there rather than at inflation.
        /// </summary>
        Bundle _SavedInstanceState;
        Android.Widget.FrameLayout _MapLayout;
        Android.Widget.RelativeLayout _MapConnectionFailedLayout;
        /// <summary>
        /// Set in OnMapReady, either copied from the job or returned by GetPositionAsync; null when
        /// geocoding found nothing.
        /// </summary>
        LatLng _GeocodedLocation;
        /// <summary>
        /// Chooses between the map and the connection-failed layout in updateLayouts; starts true.
        /// </summary>
        bool _Online = true;


        /// <summary>
        /// Assigned through SetPropertyJob; OnMapReady reads its coordinates and GetPositionAsync
        /// reads its address text.
        /// </summary>
        public Models.Job.Job _PropertyJob;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            _MainLayout = inflater.Inflate(Resource.Layout.JobLocationMapFragment, container, false);
            _SavedInstanceState = savedInstanceState;
            _MapLayout = (Android.Widget.FrameLayout)_MainLayout.FindViewById(Resource.Id.JobLocationMapFragment_MapLayout);
            _MapConnectionFailedLayout = (Android.Widget.RelativeLayout)_MainLayout.FindViewById(Resource.Id.JobLocationMapFragment_MapConnectionFailedLayout);
            return _MainLayout;

        }

        public void SetPropertyJob(Models.Job.Job propertyJob)
        {
            _PropertyJob = propertyJob;
        }

        public override void OnResume()
        {
            base.OnResume();
            MapView mapView = this._MainLayout.FindViewById<MapView>(Resource.Id.mapView);
            // Visibility is switched before the map is created, so the right layout shows while
            // the map loads.
            updateLayouts();
			// OnCreate with the saved state, followed by GetMapAsync, makes the map call
			// OnMapReady on this fragment once it is available.
			mapView.OnCreate(_SavedInstanceState);
			mapView.GetMapAsync(this);
        }

        void updateLayouts()
        {
            if (_Online)
            {
                _MapLayout.Visibility = Android.Views.ViewStates.Visible;
                _MapConnectionFailedLayout.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                _MapLayout.Visibility = Android.Views.ViewStates.Gone;
                _MapConnectionFailedLayout.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        public async void OnMapReady(GoogleMap googleMap)
        {
            //Get the map ready
            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.MyLocationButtonEnabled = false;
            googleMap.UiSettings.MapToolbarEnabled = false;
            googleMap.MapClick += (sender, e) =>
            {
            };
            // Stored coordinates take priority; geocoding runs only when the job or its latLng is
            // missing.
            if (_PropertyJob == null || _PropertyJob.latLng == null)
            {
                _GeocodedLocation = await GetPositionAsync();

			} else {
				_GeocodedLocation = new LatLng(_PropertyJob.latLng.latitude, _PropertyJob.latLng.longitude);
			}

            // A null result means both geocoding passes found nothing, so the camera stays where
            // it is and no marker is added.
            if (_GeocodedLocation != null)
            {
                MapsInitializer.Initialize(this.Activity);
                //Set Camera to the user location
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(_GeocodedLocation));
                var initialPosition = new MarkerOptions();
                initialPosition.SetPosition(new LatLng(_GeocodedLocation.Latitude, _GeocodedLocation.Longitude));
                googleMap.AddMarker(initialPosition);
            }
        }
            
        async Task<LatLng> GetPositionAsync()
        {
            //Get position of target location
            var geoCoder = new Geocoder(Activity);
            // Starts empty, so a failed first call leaves Count at 0 instead of leaving a null
            // list.
            IList<Address> addresses = new List<Address>();
            bool firstPassTimedOut = false;
            try{
                //First try with the acutal address
                addresses = await geoCoder.GetFromLocationNameAsync(_PropertyJob.AddressString, 1);

            }
            catch (Exception e)
            {
                // Only a timeout, recognised by its exact message text, sets the flag and shows
                // the alert; any other exception is swallowed and leaves the list empty.
                if(e.Message == "Timed out waiting for response from server")
                {
                    firstPassTimedOut = true;
                    ShowGeocodingErrorAlert();
                }
            }

            if (addresses.Count > 0)
            {
                return new LatLng(addresses.First().Latitude, addresses.First().Longitude);

            }
            // The rounded retry runs only when the first call did not time out and the address
            // starts with a digit, for example "1234 Main St" but not "Main St 12".
            if(!firstPassTimedOut && addresses.Count == 0 && AddressBeginsWithNumber(_PropertyJob?.AddressString))
            {
                //We try to round down to the lowest hundreds number and find a hit
                try
                {
                    addresses = await geoCoder.GetFromLocationNameAsync(GetAddressWithRoundedStreetNumber(_PropertyJob.AddressString), 1);
                }
                catch (Exception e)
                {
                    if (e.Message == "Timed out waiting for response from server")
                    {
                        ShowGeocodingErrorAlert();
                    }
                }
                if (addresses.Count > 0)
                {
                    return new LatLng(addresses.First().Latitude, addresses.First().Longitude);
                }
            }
            // Null when neither pass matched; OnMapReady then skips the camera move and the
            // marker.
            return null;
        }

        private void ShowGeocodingErrorAlert()
		{
			// The dialog is skipped when the host activity has already been destroyed.
			if(!this.Activity.IsDestroyed)
			{
				var alert = new Android.App.AlertDialog.Builder(this.Activity);
				alert.SetTitle("Geocoding Error");
				alert.SetMessage("An error occurred while converting the street address to GPS coordinates.");
				alert.SetPositiveButton("OK", (senderAlert, args) =>
                {
                    // Do nothing
                });
				// Show is posted with RunOnUiThread, so the dialog is shown on the UI thread
				// whichever thread the geocoding continuation runs on.
				this.Activity.RunOnUiThread(() =>
                {
                    //Run on Ui Thread
                    alert.Show();
                });
			}
        }

        /// <summary>
        /// Returns whether the current address begins with a number or not.
        /// </summary>
        private static bool AddressBeginsWithNumber(string address)
        {
            // IsNullOrWhiteSpace is checked first, so First() never runs on an empty character
            // array, where it would throw.
            return (!string.IsNullOrWhiteSpace(address) && Char.IsDigit(address.ToCharArray().First()));
        }

        private static string GetAddressWithRoundedStreetNumber(string address)
        {
            // Worked example: for "1234 Main St" the index is 3, so Substring(0, 4) is "1234" and
            // streetNumber becomes 1234.
            int endingIndexOfNumericPortionOfAddress = GetEndingIndexOfNumericPortionOfAddress(address);

            // 0 covers both no leading digits and a single leading digit, as in "5 Main St"; both
            // cases return the address unchanged.
            if (endingIndexOfNumericPortionOfAddress == 0)
            {
                return address;
            }

            int streetNumber;
            int.TryParse(address.Substring(0, endingIndexOfNumericPortionOfAddress + 1), out streetNumber);
            // TryParse leaves 0 when the digits overflow int or are all zeros, and such addresses
            // are returned unchanged.
            if (streetNumber == 0)
            {
                return address;
            }
            
            int roundedStreetNumber = streetNumber.RoundToLowestHundreds();
            // The number's text is swapped for the value from RoundToLowestHundreds, and the rest
            // of the address is kept.
            return roundedStreetNumber + address.Substring(endingIndexOfNumericPortionOfAddress + 1);
        }

        private static int GetEndingIndexOfNumericPortionOfAddress(string address)
        {
            // Scans from the start until the first non-digit and returns the index of the last
            // digit seen.
            int lastIndexOfNumericPortionOfAddress = 0;
            for (int i = 0; i < address.Length; i++)
            {
                if (Char.IsDigit(address[i]) == false)
                {
                    break;
                }
                lastIndexOfNumericPortionOfAddress = i;
            }
            return lastIndexOfNumericPortionOfAddress;
        }
    }
}
