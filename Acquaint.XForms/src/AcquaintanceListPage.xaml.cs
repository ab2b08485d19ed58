/*
 * Runs a directory search page. A service tile or the separate search page fills the shared
 * search_criteria object sc. OnAppearing and the tile handler ServiceTile_Clicked then call search.
 * search_API turns sc into a query string, fetches JSON over HTTP and deserializes it into
 * myhospitals. Setting listmapview shows the same myhospitals either as a list or as map pins
 * through SetupMap. The is_result and listmapview setters decide whether the list, map, no-result
 * image and map toolbar button are visible, so view changes should go through them. GPS
 * coordinates from Plugin.Geolocator are written into sc before position-based searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;

using System.Threading.Tasks;
using Xamarin.Forms;
using FormsToolkit;
using Acquaint.Data;
using Xamarin.Forms.Maps;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Newtonsoft.Json;

using System.Json;

using System.IO;

using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Net.Http;
using Json = Newtonsoft.Json.JsonPropertyAttribute;
using Xamarin.Forms.Xaml;
using Acquaint.Util;

namespace Acquaint.XForms
{
    public partial class AcquaintanceListPage : ContentPage
    {
        
        /// <summary>
        /// Backing field for listmapview; false means list mode, true means map mode.
        /// </summary>
        bool _listmapview;
        /// <summary>
        /// Reset to 0 at the start of each search, then set to the number of 20-item pages the
        /// server reports.
        /// </summary>
        int listView_page_no = 0;
        /// <summary>
        /// Total result count, copied from the first returned entity.
        /// </summary>
        double listView_itemCount;
        IEnumerable<blood_type> myblood_typelist;
        Image img;
        /// <summary>
        /// Shared with the search page, which receives it by ref in SearchBar_Focused. OnAppearing
        /// reads it back when that page closes, so its fields must persist across navigation.
        /// </summary>
        search_criteria sc;
        bool _is_result;
        bool is_map_mood;
        /// <summary>
        /// True shows the map and re-plots the last results; false shows the list. The toolbar icon
        /// always shows the view the user can switch to next. The service grid is hidden either
        /// way.
        /// </summary>
        bool listmapview
        {
            set
            {
                _listmapview = value;
                if (_listmapview == false)
                {
                    OLAListview.IsVisible = true;
                    AcquaintanceMap.IsVisible = false;
                    MapToolbarItem.Icon = (FileImageSource)"Map3.png";
                    grid_service.IsVisible = false;

                }
                else if (_listmapview == true)
                {
                    OLAListview.IsVisible = false;
                    AcquaintanceMap.IsVisible = true;
                    MapToolbarItem.Icon = (FileImageSource)"List.png";
                    grid_service.IsVisible = false;

                    if (myhospitals != null)
                    {
                        // SetupMap contains no await, so although it returns a Task, the pins are
                        // placed before this setter returns.
                        SetupMap(myhospitals);
                    }
                }
            }

            get { return _listmapview; }
        }

        /// <summary>
        /// False shows the no-result image and removes the map toolbar button, so the user cannot
        /// switch to an empty map. True hides the image and re-adds the button only if it is
        /// absent, which avoids duplicate toolbar entries.
        /// </summary>
        bool is_result
        {
            set
            {
                _is_result = value;
                if (_is_result == false)
                {
                    img_no_result.IsVisible = true;
                    OLAListview.IsVisible = false;
                    AcquaintanceMap.IsVisible = false;
                    ToolbarItems.Remove(MapToolbarItem);

                }
                else if (_is_result == true)
                {
                    img_no_result.IsVisible = false;
                    if (!ToolbarItems.Contains(MapToolbarItem))
                    {
                        ToolbarItems.Add(MapToolbarItem);
                    }
                }

            }

            get { return _is_result; }
        }
        public enum PlacesApi
        {
            Google,
            Osm,
            Native
        }
        public PlacesApi ApiToUse { get; set; }


        /// <summary>
        /// Stays null until a response is deserialized; search treats null as a connection problem
        /// rather than an empty result.
        /// </summary>
        IEnumerable<Entity> myhospitals;
        /// <summary>
        /// Builds the query one parameter at a time from the criteria. Starting with "1=1" lets
        /// every later parameter be appended with a leading &amp; and no special case for the first
        /// one. The name is URL-encoded; other values are appended as they are. Example: name null,
        /// service "hospital", position mode on at 30.1,31.2, state null, page 0 gives
        /// 1=1&amp;type=hospital&amp;loc=30.1,31.2.
        /// </summary>
        async Task search_API(search_criteria mysearch)
        {
            string search_str = "1=1";

            if (mysearch.search_name != null)
            {
                search_str += "&name=" + Uri.EscapeDataString(mysearch.search_name);
            }

            // City is sent only for non-position searches. search_city is dereferenced without a
            // null check, so sc must always hold a city object.
            if (mysearch.search_city.City_Name_Ar != null && mysearch.is_search_postion == false)
            {
                search_str += "&city=" + mysearch.search_city.City_Name_Ar;
            }

            if (mysearch.search_state != null)
            {
                // State is sent for text searches, and also in position mode when a blood type is
                // set.
                if (!mysearch.is_search_postion || mysearch.search_blood_type != null)
                {
                    search_str += "&state=" + mysearch.search_state;
                }
            }

            if (mysearch.search_service != null)
            {
                search_str += "&type=" + mysearch.search_service;
            }

            // Location is sent only in position mode and only when both coordinates are non-zero.
            // If no GPS fix was ever written (the 0,0 default), the loc filter is dropped.
            if (mysearch.search_postion.landitude != 0 && mysearch.search_postion.longitude != 0 && mysearch.is_search_postion == true)
            {
                search_str += "&loc=" + mysearch.search_postion.landitude + "," + mysearch.search_postion.longitude;
            }

            // Page 0 omits the page parameter, leaving the server's default page.
            if (mysearch.page_no != 0)
            {
                search_str += "&page=" + mysearch.page_no.ToString();
            }

            if (mysearch.search_blood_type != null)
            {
                search_str += "&blood_type=" + mysearch.search_blood_type;

            }

            string myurl = Settings.DirectoryURL + "/wp-json/wp/v2/entity/?" + search_str;
            JsonValue jsonDoc;
            // Send the request to the server and wait for the response:
            jsonDoc = await FetchJsonData(myurl);
            // Null means FetchJsonData failed to fetch or parse. A deserialization error shows its
            // message; either failure leaves myhospitals null.
            myhospitals = null;
            if ((jsonDoc != null))
            {
                try
                {
                    myhospitals = JsonConvert.DeserializeObject<List<Entity>>(jsonDoc.ToString());
                }
                catch (Exception er)
                {
                    await DisplayAlert("", er.Message, "OK");
                }
            }
            else
            {
                // Shown when no JSON came back; the Arabic text asks the user to check the phone's
                // internet connection.
                await DisplayAlert("تحذير", "برجاء التاكد من خدمه الانترنت لدى الهاتف", "OK");
            }
        }

        /// <summary>
        /// Sends a GET and parses the body with System.Json. Any exception, including HTTP error
        /// statuses that GetResponseAsync raises as WebException, becomes a null return, so callers
        /// see only success or null.
        /// </summary>
        async Task<JsonValue> FetchJsonData(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
            request.ContentType = "application/json";
            request.Method = "GET";
            try
            {
                using (WebResponse response = await request.GetResponseAsync())
                {
                    using (Stream stream = response.GetResponseStream())
                    {

                        // Parsing runs on a pool thread through Task.Run. search_API later turns
                        // the parsed value back into text with ToString and deserializes it again
                        // with Newtonsoft into Entity objects.
                        return await Task.Run(() =>  JsonObject.Load(stream));
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Places a pin at the searched position, then one pin per result. It then centres the map
        /// on the average of the result coordinates with a 10-mile radius; for example, results at
        /// (30,31) and (32,33) centre at (31,32). On Windows and Windows Phone no pins are added,
        /// but positions still count toward the centre. sc.search_postion must be non-null, which
        /// OnAppearing ensures.
        /// </summary>
        async Task SetupMap(IEnumerable<Entity> myhospitals)

        {
            var positions = new List<Position>();
            var position = new Position();
            int count = 0;
            double sumLat = 0;
            double sumLong = 0;
            AcquaintanceMap.Pins.Clear();
            if (sc.search_postion.landitude != 0 && sc.search_postion.longitude != 0)
            {
                if (Xamarin.Forms.Device.OS != TargetPlatform.Windows && Xamarin.Forms.Device.OS != TargetPlatform.WinPhone)
                {
                    var pin0 = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(sc.search_postion.landitude, sc.search_postion.longitude),
                        Label = "you are here"
                    };
                    AcquaintanceMap.Pins.Add(pin0);
                }
            }
            foreach (var myhospital in myhospitals)
            {
                position = new Position(Convert.ToDouble(myhospital.geometry_location_lat), Convert.ToDouble(myhospital.geometry_location_lng));
                if (position.Latitude == 0 && position.Longitude == 0)
                {
                    continue;
                }
                if (Xamarin.Forms.Device.OS != TargetPlatform.Windows && Xamarin.Forms.Device.OS != TargetPlatform.WinPhone)
                {
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = myhospital.name,
                    };

                    // A tapped pin is matched to results by name against its label. Every result
                    // whose name equals that label pushes its own detail page.
                    pin.Clicked += delegate (object sender, EventArgs args)
                    {
                        foreach (var myhospital1 in myhospitals)
                        {
                            if (myhospital1.name == ((Pin)sender).Label)
                            {
                                Navigation.PushAsync(new AcquaintanceDetailPage()
                                {
                                    BindingContext = new AcquaintanceDetailViewModel(myhospital1)
                                });
                            }
                        }

                    };

                    AcquaintanceMap.Pins.Add(pin);
                }

                positions.Add(position);
                count++;
                sumLat = sumLat + position.Latitude;
                sumLong = sumLong + position.Longitude;
            }
            if (count == 0)
            {
                return;
            }
            position = new Position(sumLat / count, sumLong / count);

            AcquaintanceMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(10)));
        }

        /// <summary>
        /// Pins the device location, then every seeded hospital within 5 statute miles of it, then
        /// zooms to a 1-mile radius around the device. Hospitals come from local seed data, not the
        /// web directory. The fix request waits up to 10 seconds.
        /// </summary>
        async Task SetupMapmyLoc()
        {
            var positions = new List<Position>();
            Position position;
            var locator = CrossGeolocator.Current;
            locator.DesiredAccuracy = 50;

            var location = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

            AcquaintanceMap.Pins.Clear();
            if (location.Latitude == 0 && location.Longitude == 0)
            {
                return;
            }
            if (Xamarin.Forms.Device.OS != TargetPlatform.Windows && Xamarin.Forms.Device.OS != TargetPlatform.WinPhone)
            {
                var pin0 = new Pin
                {
                    Type = PinType.Place,
                    Position = new Position(location.Latitude, location.Longitude),
                    Label = "You are here"
                };
                AcquaintanceMap.Pins.Add(pin0);
            }
            foreach (var hosbital in SeedData_Hosbital.Get_Hosbital("zzzz"))
            {
                position = hosbital.Postion;
                // Unit 'M' gives statute miles, so the 5 in the next check is miles.
                var miles = distance(position.Latitude, position.Longitude, location.Latitude, location.Longitude, 'M');
                if (miles <= 5)
                {
                    if (Xamarin.Forms.Device.OS != TargetPlatform.Windows && Xamarin.Forms.Device.OS != TargetPlatform.WinPhone)
                    {
                        var pin1 = new Pin
                        {
                            Type = PinType.Place,
                            Position = position,
                            Label = hosbital.Hosbital_Name
                        };
                        AcquaintanceMap.Pins.Add(pin1);
                    }
                    positions.Add(position);
                }
            }

            AcquaintanceMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromMiles(1)));
        }


        /// <summary>
        /// Writes a fresh fix into sc.search_postion. If GPS is unavailable or disabled, it alerts
        /// and returns, leaving the previous coordinates untouched; ServiceTile_Clicked then skips the
        /// search while they are still 0,0. Timeouts after 5 seconds and other errors are caught
        /// and shown in an alert.
        /// </summary>
        public async Task GetGPSLocation()
        {
            try
            {
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;

                if (locator.IsGeolocationAvailable == false)
                {

                    await DisplayAlert("Notification", "GPS device is not avalible  ", "Ok");

                    return;
                }

                if (locator.IsGeolocationEnabled == false)
                {
                    await DisplayAlert("Notification", "GPS device is not enable. please make sure you enable it to define your loacation ", "Ok");
                    return;
                }
                var location = await locator.GetPositionAsync(TimeSpan.FromSeconds(5));

                sc.search_postion.landitude = location.Latitude;
                sc.search_postion.longitude = location.Longitude;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Notification", "Unable to get GPS device Location " + ex, "Ok");
            }
        }

        /// <summary>
        /// Starts GetGPSLocation without awaiting it and returns true at once, before any
        /// coordinates are written.
        /// </summary>
        public bool GetGPSLocation_()
        {
            GetGPSLocation();
            return true;

        }

        //Unit‘M’ is statute miles
        //Unit each ‘K’ is kilometers
        //Unit each ‘N’ is nautical miles
        double distance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            // Spherical law of cosines. The central angle in degrees times 60 gives nautical miles
            // of arc, and times 1.1515 gives statute miles; 'K' and 'N' rescale from that.
            // Example: two points on one meridian one degree of latitude apart give theta 0 and
            // acos(cos 1°) = 1°, so 1*60*1.1515 ≈ 69.09 miles.
            double theta = lon1 - lon2;
            double dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
            dist = Math.Acos(dist);
            dist = rad2deg(dist);
            dist = dist * 60 * 1.1515;
            if (unit == 'K')
            {
                dist *= 1.609344;
            }
            else if (unit == 'N')
            {
                dist *= 0.8684;
            }
            return (dist);
        }
        //This function converts decimal degrees to radians
        double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
        //This function converts radians to decimal degrees
        double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        /// <summary>
        /// Null when BindingContext is not an AcquaintanceListViewModel; search sets IsBusy on it,
        /// so the page must be bound to that view model first.
        /// </summary>
        protected AcquaintanceListViewModel ViewModel
        {
            get { return BindingContext as AcquaintanceListViewModel; }
        }



        public AcquaintanceListPage()
        {
            InitializeComponent();
            // Android adds through the floating button, so its duplicate toolbar item is removed.
            if (Device.OS == TargetPlatform.Android)
            {
                ToolbarItems.Remove(addAcquaintanceToolbarItem );
                fab.Clicked = AndroidAddButtonClicked;
            }

            // The refresh toolbar item is kept only on Windows.
            if (Device.OS != TargetPlatform.Windows)
            {
                ToolbarItems.Remove(refreshToolbarItem);
            }

            img = new Image { Source = "https://i.imgur.com/NvlI4LN.gif", Aspect = Aspect.AspectFit };
            sc = new search_criteria();
            // myhospitals is still null here, so the list starts empty.
            OLAListview.ItemsSource = myhospitals;
            Device.StartTimer(new TimeSpan(0, 0, 40), delegate
            {
                return true; // True = Repeat again, False = Stop the timer
            });

        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Navigation.PushAsync(new AcquaintanceDetailPage()
            {
                BindingContext = new AcquaintanceDetailViewModel((Entity)e.Item)
            });
            ((ListView)sender).SelectedItem = null;
        }

        void AndroidAddButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AcquaintanceEditPage()
            {
                BindingContext = new AcquaintanceEditViewModel(null)
            });

        }

        /// <summary>
        /// Runs on first display and again whenever the user returns from the search page. It
        /// ensures a position object exists so later coordinate checks cannot hit null. It rebuilds
        /// the search-bar summary from the criteria, and searches automatically only when a name or
        /// service is set.
        /// </summary>
        protected override async void OnAppearing()
        {

            base.OnAppearing();

            if (sc.search_postion == null)
            {
                sc.search_postion = new _Position(0, 0);
            }

            // On non-Android platforms with no data partition phrase saved, the setup page is
            // shown modally first.
            if (Device.OS != TargetPlatform.Android && string.IsNullOrWhiteSpace(Settings.DataPartitionPhrase))
            {
                var str_nav = new NavigationPage(new SetupPage()) { BarBackgroundColor = Color.FromHex("547799") };
                str_nav.BarTextColor = Color.White;
                await Navigation.PushModalAsync(str_nav);
            }


            if (sc != null)
            {
                // Each non-empty criterion is followed by "; ", so name "x" and city "y" give "x;
                // y; ".
                string str = "";
                if (sc.search_name != "" && sc.search_name != null)
                {
                    str = str + sc.search_name + "; ";
                }
                if (sc.search_service_class != null)
                {
                    str = str + sc.search_service_class.service_name_ar + "; ";
                }
                if (sc.search_city.City_Name_Ar != "" && sc.search_city.City_Name_Ar != null)
                {
                    str = str + sc.search_city.City_Name_Ar + "; ";
                }
                if (sc.search_location != "" && sc.search_location != null)
                {
                    str = str + sc.search_location + "; ";
                }
                searchbar_txt.Text = str;

                if (sc.search_name != null || sc.search_service != null )
                {
                    await search();
                }
            }
        }
        /// <summary>
        /// Resets paging, shows the list and sets the busy flag around the request. Any criteria
        /// must already be in sc.
        /// </summary>
        async Task search()
        {
            listView_page_no = 0;
            grid_service.IsVisible = false;
            img_no_result.IsVisible = false;
            OLAListview.IsVisible = true;
            AcquaintanceMap.IsVisible = false;
            ViewModel.IsBusy = true;
            await search_API(sc);

            // Results go to the list only if the map is still hidden, i.e. the user did not switch
            // to it while the request was running.
            if (myhospitals != null && myhospitals.Count() > 0 && AcquaintanceMap.IsVisible == false)
            {
                is_result = true;
                OLAListview.ItemsSource = myhospitals;
                listmapview = false;

                // Only the first entity is read, because each one carries the total count. A count
                // of 45 gives Ceiling(45/20) = 3 pages.
                foreach (var myhospital in myhospitals)
                {
                    listView_itemCount = myhospital.count;
                    listView_page_no = (int)(Math.Ceiling(listView_itemCount / 20));
                    break;
                }
            }
            else if (myhospitals != null && myhospitals.Count() > 0)
            {
                // The user switched to the map while the request was running: the results go there.
                is_result = true;
                OLAListview.ItemsSource = myhospitals;
                listmapview = true;
            }
            else
            {
                // A non-null result here is empty, so the no-result image is shown and the map
                // button removed; null shows the connection image instead.
                if (myhospitals != null)
                {
                    is_result = false;
                    AcquaintanceMap.IsVisible = false;
                    OLAListview.IsVisible = false;
                    img_no_result.Source = "No_Result.png";
                    img_no_result.IsVisible = true;
                }
                else
                {
                    img_no_result.Source = "internet_connection.png";
                    img_no_result.IsVisible = true;
                }
            }
            ViewModel.IsBusy = false;
        }


        void SearchToolbarItem_Clicked(object sender, EventArgs e)
        {

        }

        void UploadImage_Clicked(object sender, EventArgs e)
        {

        }
        void alert_Clicked(object sender, EventArgs e)
        {


        }

        void MapLocation_Clicked(object sender, EventArgs e)
        {
            GetGPSLocation();

        }

        /// <summary>
        /// Toggles through the listmapview setter, which handles visibility, the icon and
        /// re-plotting.
        /// </summary>
        async void MapToolbarItem_Clicked(object sender, EventArgs e)
        {

            listmapview = !listmapview;
        }

        void settingsToolbarItem_Clicked(object sender, EventArgs e)
        {

        }
        void SearchBar_Focused(object sender, FocusEventArgs e)
        {
            // Passes sc by ref so the search page edits the criteria this page reads back in
            // OnAppearing.
            Navigation.PushAsync(new search(ref sc));
        }

        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {


        }



        /// <summary>
        /// Opens the platform share sheet with a store link and empty text and title.
        /// </summary>
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            var bodyText = "";
            var title = "";
            var url = "https://play.google.com/store/apps/details?id=com.truecaller&hl=en";

            var shareMessage = new ShareMessage();
            shareMessage.Url = url;
            shareMessage.Text = bodyText;
            shareMessage.Title = title;


            await CrossShare.Current.Share(shareMessage);
        }

        /// <summary>
        /// Chooses an action by the tapped image's file name. State and blood type are cleared
        /// first, so filters from an earlier blood search do not carry into a service search.
        /// Contact, blood and care tiles just navigate. Service tiles set the type, clear the name
        /// and switch to position mode before the GPS fetch and search. The donor tile asks for
        /// blood type and region and then searches by state.
        /// </summary>
        async void ServiceTile_Clicked(object sender, EventArgs e)
        {

            var img = (Image)sender;

            sc.search_state = null;
            sc.search_blood_type = null;

            // The cast assumes every tile uses a file image source.
            var src = (FileImageSource)img.Source;
            if (src.File == "contact.png")
            {
                Navigation.PushAsync(new AcquaintanceContactPage());
                return;

            }
            if (src.File == "contact2.png")
            {
                Navigation.PushAsync(new AcquaintanceContactPage());
                return;

            }
            if (src.File == "blood.png")
            {
                Navigation.PushAsync(new EmpityPage());
                return;

            }
            if (src.File == "care.png")
            {
                Navigation.PushAsync(new EmpityPage());
                return ;

            }



            // Position mode is turned on before the tile checks; only the donor branch turns it
            // back off.
            sc.is_search_postion = true;
            bool service_chosen = false;
            bool donor_search = false;
            if (src.File == "ambulance.png")
            {
                sc.search_service = "Ambulance";
                sc.search_name = null;
                service_chosen = true;
            }
            if (src.File == "cherity.png")
            {
                sc.search_service = "Charity";
                sc.search_name = null;
                service_chosen = true;
            }
            if (src.File == "medicine.png")
            {
                sc.search_service = "pharmacy";
                sc.search_name = null;
                service_chosen = true;
            }
            if (src.File == "hospital.png")
            {
                sc.search_service = "hospital";
                sc.search_name = null;
                service_chosen = true;
            }

            if (src.File == "bloodgive.png")
            {
                // service_chosen marks that a service was chosen; donor_search marks a donor search
                // that needs no coordinates.
                myblood_typelist = SeedData_search.Get_blood_type();

                string[] myblood_type = { "O+", "O-", "B+", "B-", "A+", "A-", "AB+", "AB-" };
                string[] myZones = {
                                    "اسوان",
                                    "اسيوط",
                                    "الأقصر",
                                    "الإسكندرية",
                                    "الإسماعيلية",
                                    "البحيره",
                                    "الجيزه",
                                    "الحسنيه",
                                    "الخارجة",
                                    "الداخلة",
                                    "الدقهلية",
                                    "الزقازيق",
                                    "السلوم",
                                    "السويس",
                                    "الشرقية",
                                    "الطور",
                                    "العريش",
                                    "الغربية",
                                    "الغردقه",
                                    "الفرافرة",
                                    "الفيوم",
                                    "القاهره",
                                    "القليوبية",
                                    "المحلة الكبرى",
                                    "المنصورة",
                                    "المنوفية",
                                    "المنيا",
                                    "الوادي الجديد",
                                    "بنى سويف",
                                    "بورسعيد",
                                    "حلوان",
                                    "دمياط",
                                    "ديرب نجم",
                                    "رأس البر",
                                    "رفح",
                                    "سوهاج",
                                    "شرم الشيخ",
                                    "صان الحجر",
                                    "صفط زريق",
                                    "طنطا",
                                    "فاقوس",
                                    "قنا",
                                    "كفر الشيخ",
                                    "كفر صقر",
                                    "منيا القمح" };

                search_criteria search = sc;
                Object obj = search.search_blood_type;
                // Blood type is chosen from an action sheet; a null selection ends the handler
                // without searching.
                search.search_blood_type = await DisplayActionSheet("اختار فصيله الدم", "الغاء البحث", null, myblood_type);
                search = null;

                if (sc.search_blood_type != null)
                {
                    // search_API appends values raw, and a literal + in a query string reads as a
                    // space, so it is sent as %2B.
                    sc.search_blood_type = sc.search_blood_type.Replace("+", "%2B").Replace("-", "-");

                    search = sc;
                    obj = search.search_state;
                    // Region is chosen from the Arabic zone list; a null choice below ends the
                    // handler.
                    search.search_state = await DisplayActionSheet("اختارالمنطقه", "الغاء البحث", null, myZones);
                    search = null;

                }
                else
                {
                    return;
                }
                if (sc.search_state != null)
                {
                    sc.search_service = "bloodgive";
                    sc.search_name = null;
                    service_chosen = true;
                    sc.is_search_postion = false;
                    donor_search = true;
                    myZones = null;
                }
                else
                {
                    return;
                }

            }

            // A GPS fix is requested even for donor searches, although donor_search skips the
            // coordinate check below.
            await GetGPSLocation();
            if ((sc.search_postion != null && service_chosen == true && sc.is_search_postion == true) ||
                (donor_search))
            {
                // Service searches run only when both coordinates are non-zero; donor searches run
                // regardless.
                if (sc.search_postion.landitude != 0 && sc.search_postion.longitude != 0 || donor_search)
                {
                    await search();

                }
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DisplayAlert("", "fffff", "ok");
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            DisplayAlert("", "سسسسسس", "ok");
        }

        /// <summary>
        /// Returns to the service tile grid, hiding the list, the map and the no-result image.
        /// </summary>
        void homeToolbarItem_Clicked(object sender, EventArgs e)
        {
            OLAListview.IsVisible = false;
            AcquaintanceMap.IsVisible = false;
            img_no_result.IsVisible = false;
            grid_service.IsVisible = true;

        }
    }
}
