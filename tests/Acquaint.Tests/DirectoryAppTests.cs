// The directory app from its App class, on the Forms platform stand-in, against the directory service stand-in.
using System;
using Acquaint.Util;
using Forms.Host;
using Xunit;

namespace Acquaint.Tests
{
    public class DirectoryAppTests : IDisposable
    {
        readonly StandInServer directory;
        readonly FormsHost app;

        public DirectoryAppTests()
        {
            directory = new StandInServer("stubs/directory/directory_server.py", "--data", "{root}/stubs/directory/entities.json");
            Settings.DirectoryURL = "http://localhost:" + directory.Port;
            Settings.DataPartitionPhrase = "phrase";
            app = FormsHost.Start();
        }

        public void Dispose() { app.Stop(); directory.Dispose(); }

        [Fact]
        public void HospitalTileListsNearbyHospitalsShowsPinsAndOpensADetail()
        {
            var list = app.Execute("tap hospital");
            Assert.Contains("OLAListview ListView visible", list);
            Assert.Contains("مستشفى القصر العيني", list);
            Assert.Contains("pin [1]", app.Execute("tap MapToolbarItem"));
            app.Execute("tap MapToolbarItem");
            var detail = app.Execute("row OLAListview 1");
            Assert.Contains("page: AcquaintanceDetailPage", detail);
            Assert.Contains("0223654060", detail);
        }

        [Fact]
        public void BloodDonorSearchGoesThroughTheTwoSheets()
        {
            Assert.Contains("sheet:", app.Execute("tap bloodgive"));
            app.Execute("sheet O+");
            var donors = app.Execute("sheet القاهره");
            Assert.Contains("أحمد محمود", donors);
            Assert.DoesNotContain("مستشفى", donors);
        }

        [Fact]
        public void NameSearchListsMatchesAndShowsNoResultForNone()
        {
            app.Execute("tap searchbar_txt");
            app.Execute("type name_txt دار");
            var found = app.Execute("tap search_btn");
            Assert.Contains("مستشفى دار الفؤاد", found);
            Assert.DoesNotContain("مستشفى القصر العيني", found);
            app.Execute("tap searchbar_txt");
            app.Execute("type name_txt zzzz");
            Assert.Contains("img_no_result Image visible source=No_Result.png", app.Execute("tap search_btn"));
        }

        [Fact]
        public void StoppedServiceShowsTheConnectionImage()
        {
            directory.Dispose();
            Assert.Contains("alert:", app.Execute("tap hospital"));
            Assert.Contains("img_no_result Image visible source=internet_connection.png", app.Execute("alert OK"));
        }
    }
}
