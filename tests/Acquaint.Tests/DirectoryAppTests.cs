// The directory app from its App class, on the Forms platform stand-in, against the directory service stand-in.
using System;
using System.Net.Http;
using System.Text;
using Acquaint.Util;
using Forms.Host;
using Xunit;

namespace Acquaint.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its
    /// own directory service process, its own Settings values and a freshly started App.
    /// </summary>
    public class DirectoryAppTests : IDisposable
    {
        readonly StandInServer directory;
        readonly FormsHost app;

        public DirectoryAppTests()
        {
            directory = new StandInServer("stubs/directory/directory_server.py", "--data", "{root}/stubs/directory/entities.json");
            // Settings are written before FormsHost.Start, where the App is constructed, so the
            // app sees this test's service port and phrase from the start.
            Settings.DirectoryURL = "http://localhost:" + directory.Port;
            Settings.DataPartitionPhrase = "phrase";
            app = FormsHost.Start();
        }

        public void Dispose() { app.Stop(); directory.Dispose(); }

        /// <summary>
        /// Passes app.Execute and the expected texts to Wait.ForScreen and returns the screen text
        /// it yields, which the caller then asserts on.
        /// </summary>
        string Shows(params string[] expected)
        {
            return Wait.ForScreen(app.Execute, expected);
        }

        [Fact]
        public void HospitalTileListsNearbyHospitalsShowsPinsAndOpensADetail()
        {
            app.Execute("tap hospital");
            var list = Shows("مستشفى القصر العيني");
            Assert.Contains("OLAListview ListView visible", list);
            Assert.Contains("مستشفى القصر العيني", list);
            // The first MapToolbarItem tap switches the list to the map, whose screen must show
            // pin [1].
            Assert.Contains("pin [1]", app.Execute("tap MapToolbarItem"));
            // A second tap switches back, so the row command below finds OLAListview; rows count
            // from 0, which makes row 1 the second entry.
            app.Execute("tap MapToolbarItem");
            var detail = app.Execute("row OLAListview 1");
            Assert.Contains("page: AcquaintanceDetailPage", detail);
            Assert.Contains("0223654060", detail);
        }

        [Fact]
        public void BloodDonorSearchGoesThroughTheTwoSheets()
        {
            app.Execute("tap bloodgive");
            Assert.Contains("sheet:", Shows("sheet:"));
            // The first sheet picks a blood group, and that answer opens the second sheet, whose
            // title the next wait checks.
            app.Execute("sheet O+");
            Shows("sheet: \"اختارالمنطقه\"");
            app.Execute("sheet القاهره");
            // The donor list is awaited by a known donor's name, and no hospital name may appear
            // among the results.
            var donors = Shows("أحمد محمود");
            Assert.Contains("أحمد محمود", donors);
            Assert.DoesNotContain("مستشفى", donors);
        }

        [Fact]
        public void NameSearchListsMatchesOnTheMapAndShowsNoResultForNone()
        {
            var entry = new StringContent("{\"name\":\"مستشفى دار الشفاء\",\"type\":\"hospital\"}", Encoding.UTF8, "application/json"); // no coordinates
            using var client = new HttpClient();
            // .Result blocks until the POST has finished, so the new entry exists in the service
            // before the app searches.
            client.PostAsync("http://localhost:" + directory.Port + "/wp-json/wp/v2/entity/", entry).Result.EnsureSuccessStatusCode();
            app.Execute("tap searchbar_txt");
            app.Execute("type name_txt دار");
            app.Execute("tap search_btn");
            // Both entries containing the typed text must show: the one from the data file and the
            // one just posted.
            var found = Shows("مستشفى دار الفؤاد", "مستشفى دار الشفاء");
            Assert.DoesNotContain("مستشفى القصر العيني", found);
            Assert.Contains("region: 30.0626,31.33", app.Execute("tap MapToolbarItem")); // centred on the one result with coordinates
            app.Execute("tap searchbar_txt");
            app.Execute("type name_txt zzzz");
            app.Execute("tap search_btn");
            var none = Shows("img_no_result Image visible source=No_Result.png");
            Assert.DoesNotContain("MapToolbarItem", none); // no switching to an empty map
        }

        [Fact]
        public void StateAndCitySearchShowsTheArabicCityAndFindsItsEntries()
        {
            app.Execute("tap searchbar_txt");
            Assert.Contains("city_picker Picker visible selected=-1 \"\" items=55", app.Execute("row state_picker 8")); // الإسكندرية, with its districts
            // The search bar text checked below lists the typed name, then the picked city, then
            // the state, each followed by "; ".
            app.Execute("row city_picker 36");
            app.Execute("type name_txt رشدي");
            app.Execute("tap search_btn");
            var found = Shows("صيدلية رشدي");
            Assert.Contains("searchbar_txt SearchBar visible text=\"رشدي; سموحة; الإسكندرية; \"", found);
        }

        [Fact]
        public void StoppedServiceShowsTheConnectionImage()
        {
            // The service is stopped before the first request, so the hospital lookup fails: first
            // an alert, then, after OK, the connection image in place of results.
            directory.Dispose();
            app.Execute("tap hospital");
            Assert.Contains("alert:", Shows("alert:"));
            app.Execute("alert OK");
            Assert.Contains("img_no_result Image visible source=internet_connection.png", Shows("img_no_result Image visible source=internet_connection.png"));
        }
    }
}
