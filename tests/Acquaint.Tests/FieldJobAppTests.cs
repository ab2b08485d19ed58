// The field-job app from its launcher, on the Android device stand-in, against the Hive backend stand-in.
using System;
using System.IO;
using Acquaint.Util;
using Android.Host;
using Xunit;

namespace Acquaint.Tests
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own Hive process, its own config
    /// folder and a new device start, and Dispose tears all three down.
    /// </summary>
    public class FieldJobAppTests : IDisposable
    {
        readonly StandInServer hive;
        /// <summary>
        /// Null until OpenTaskPhotos starts a camera server; Dispose only disposes it when a test
        /// created one.
        /// </summary>
        StandInServer camera;

        public FieldJobAppTests()
        {
            // Each test starts on a fresh device: its own settings, jobs and photos.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Isolation.Home, Guid.NewGuid().ToString("N")));
            // The upload test later reads the received, uploads and completions folders under
            // hive.StateDir, so this server's state is checked directly, not only through the app.
            hive = new StandInServer("stubs/hive/hive_server.py", "--data", "{root}/stubs/hive/hive_data.json", "--state", "{state}");
            // HiveURL is set before DeviceHost.Start so that the app launched there talks to this
            // test's server port.
            Settings.HiveURL = "http://localhost:" + hive.Port;
            // The app assembly is located through SplashActivity; the splash is the first screen,
            // as the login-failure test checks right after start.
            DeviceHost.Start(typeof(Acquaint.Native.Droid.SplashActivity).Assembly, AppContext.BaseDirectory);
        }

        public void Dispose() { DeviceHost.Stop(); hive.Dispose(); camera?.Dispose(); }

        static string Shows(params string[] expected)
        {
            return Wait.ForScreen(DeviceHost.Execute, expected);
        }

        // The app's upload queue as stored.
        static string Queue()
        {
            // On Linux, .NET resolves ApplicationData from XDG_CONFIG_HOME, which the constructor
            // points at a fresh folder, so only this test's files are searched; with no file the
            // result is "", which differs from the "[]" of an emptied queue.
            var files = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "jobnetworkgroups.json", SearchOption.AllDirectories);
            return files.Length == 0 ? "" : File.ReadAllText(files[0]);
        }

        string LogIn(string user, string password, string expected = "activity: JobsActivity")
        {
            // Waits for the login screen first, because right after start the splash is still
            // showing.
            Shows("activity: LoginActivity");
            DeviceHost.Execute("type txtUsername " + user);
            DeviceHost.Execute("type txtPassword " + password);
            DeviceHost.Execute("tap btnLogin");
            // Callers expecting a refusal pass the error text as expected, so the wait ends on it
            // instead of on JobsActivity.
            return Shows(expected);
        }

        // From the jobs list into the first job's first task.
        static void OpenFirstTask()
        {
            // Rows count from 0, so this opens the first job of the refreshed list.
            DeviceHost.Execute("row rvJobs 0");
            // The task's action button appears once the job detail has loaded; tapping it starts
            // the task and opens its photo list.
            Shows("JobTaskRow_ActionBtn");
            DeviceHost.Execute("tap JobTaskRow_ActionBtn");
            Assert.Contains("activity: PropertyImageListActivity", Shows("activity: PropertyImageListActivity"));
        }

        // From login to the first task's photo list, with the camera stand-in running.
        void OpenTaskPhotos()
        {
            camera = new StandInServer("CameraServer.dll", "--store", "{state}");
            Settings.CameraAddress = "localhost:" + camera.Port;
            LogIn("alice", "alice123");
            // Refresh fetches the jobs from Hive; the first job's address marks that the list has
            // arrived.
            DeviceHost.Execute("tap btnRefreshJobs");
            Shows("14 Park Row, Leeds");
            OpenFirstTask();
        }

        string Capture(string name)
        {
            DeviceHost.Execute("tap fab_new_photo");
            // The capture screen counts as ready once its preview plays, and it must also show
            // ev_seek_bar.
            Assert.Contains("ev_seek_bar", Shows("cameraStreamView MJpegView playing"));
            DeviceHost.Execute("tap btn_take_picture");
            Assert.Contains("activity: Edit360PhotoActivity", Shows("activity: Edit360PhotoActivity"));
            DeviceHost.Execute("type ConfirmPhotoNameField " + name);
            DeviceHost.Execute("tap SaveBtn");
            // Back in the list, the new row is complete only when both its title and a 400x200
            // _thumb.jpg are on screen.
            return Shows("title_image TextView \"" + name + "\"", "_thumb.jpg 400x200");
        }

        // From a photo's editor: a new picture in its place, up to the new picture's editor.
        static void Retake()
        {
            DeviceHost.Execute("tap RetakeBtn");
            Shows("cameraStreamView MJpegView playing");
            DeviceHost.Execute("tap btn_take_picture");
            // Ends in the new picture's editor without saving it; callers either go back or tap
            // SaveBtn themselves.
            Shows("activity: Edit360PhotoActivity");
        }

        // Up from the photo list to the job, finish its only task: the job is complete and queued.
        void CompleteJob()
        {
            // menu home goes up from the photo list to the job detail, where the task's Complete
            // button is.
            DeviceHost.Execute("menu home");
            Shows("JobTaskRow_CompleteBtn Button \"Complete\"");
            DeviceHost.Execute("tap JobTaskRow_CompleteBtn");
            // Finishing the job's only task in the dialog completes the job, and the app returns
            // to JobsActivity.
            DeviceHost.Execute("dialog Finish");
            Assert.Contains("activity: JobsActivity", Shows("activity: JobsActivity"));
            DeviceHost.Execute("tap btnTabProcessing");
            // The processing tab then lists the queued item named Job Data Upload.
            Assert.Contains("txtName TextView \"Job Data Upload\"", Shows("txtName TextView \"Job Data Upload\""));
        }

        // A new start of the app, up to its login screen: the upload service makes its first pass at once.
        static void Restart()
        {
            // DeviceHost.Start is called again without Stop, on the same XDG folder, so the app
            // starts over on its stored settings, jobs and queue.
            DeviceHost.Start(typeof(Acquaint.Native.Droid.SplashActivity).Assembly, AppContext.BaseDirectory);
            Shows("activity: LoginActivity");
        }

        [Fact]
        public void SplashOpensLoginAndAWrongPasswordIsRefused()
        {
            // screen is read at once after start, while the splash is still the current activity.
            Assert.Contains("activity: SplashActivity", DeviceHost.Execute("screen"));
            // With a wrong password, LogIn waits for the error text instead of the jobs screen.
            var screen = LogIn("alice", "wrong", "Login failed");
            Assert.Contains("activity: LoginActivity", screen);
            Assert.Contains("Login failed", screen);
        }

        [Fact]
        public void LoggedInUserSyncsOpensAJobAndStartsATask()
        {
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
            DeviceHost.Execute("tap btnRefreshJobs");
            var jobs = Shows("14 Park Row, Leeds");
            Assert.Contains("14 Park Row, Leeds", jobs);
            Assert.DoesNotContain("[3]", jobs); // the completed job is not listed
            DeviceHost.Execute("row rvJobs 0");
            var detail = Shows("JobTaskRow_Status_Text");
            Assert.Contains("activity: JobDetailActivity", detail);
            Assert.Contains("NOT_STARTED", detail);
            DeviceHost.Execute("tap JobTaskRow_ActionBtn");
            Shows("activity: PropertyImageListActivity");
            // jobs.json is found like the queue file; starting the task must have stored
            // IN_PROGRESS in it.
            var stored = File.ReadAllText(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "jobs.json", SearchOption.AllDirectories)[0]);
            Assert.Contains("IN_PROGRESS", stored);
        }

        [Fact]
        public void SecondLoginWorksOfflineWithTheBackendStopped()
        {
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
            // The backend is stopped before the second start, so the second login can only succeed
            // on what the first one stored.
            hive.Dispose();
            DeviceHost.Start(typeof(Acquaint.Native.Droid.SplashActivity).Assembly, AppContext.BaseDirectory);
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
        }

        [Fact]
        public void CapturedPhotoArrivesWithItsThumbnailInTheListAndIsDeleted()
        {
            OpenTaskPhotos();
            var list = Capture("Kitchen");
            Assert.Contains("title_image TextView \"Kitchen\"", list);
            // The row shows file:<base>_thumb.jpg 400x200, and group 1 captures <base>; for
            // file:/d/a_thumb.jpg the base is /d/a, so both /d/a.jpg and /d/a_thumb.jpg must
            // exist.
            var thumb = System.Text.RegularExpressions.Regex.Match(list, @"file:(\S+)_thumb\.jpg 400x200").Groups[1].Value;
            Assert.True(File.Exists(thumb + ".jpg") && File.Exists(thumb + "_thumb.jpg"));
            // fab_edit takes a row index; 0 is the only photo.
            DeviceHost.Execute("tap fab_edit 0");
            Shows("activity: Edit360PhotoActivity");
            DeviceHost.Execute("back"); // the list resumes and binds its row again
            Shows("title_image TextView \"Kitchen\"");
            DeviceHost.Execute("tap fab_edit 0");
            Shows("activity: Edit360PhotoActivity");
            Assert.Contains("activity: PropertyImageListActivity", DeviceHost.Execute("back")); // one tap opened one editor
            // A retake, then back: the capture screen takes photos again, and the replaced photo's editor is gone.
            DeviceHost.Execute("tap fab_edit 0");
            Retake();
            DeviceHost.Execute("back");
            Assert.Contains("btn_take_picture Button \"Take Photo\"", Shows("cameraStreamView MJpegView playing"));
            DeviceHost.Execute("back");
            Shows("activity: PropertyImageListActivity", "title_image TextView \"Kitchen\"");
            DeviceHost.Execute("tap fab_delete 0");
            DeviceHost.Execute("dialog Delete");
            // Waits on a predicate instead of expected texts: the row is gone once no title_image
            // is on screen, and "no photo row" names the wait.
            var screen = Wait.ForScreen(DeviceHost.Execute, s => !s.Contains("title_image"), "no photo row");
            Assert.DoesNotContain("Kitchen", screen);
        }

        [Fact]
        public void HotspotLinksAnotherPhotoAndIsRemoved()
        {
            OpenTaskPhotos();
            Capture("Kitchen");
            Capture("Hall");
            // Three captures give rows 0 Kitchen, 1 Hall and 2 Bath, in the order taken.
            Capture("Bath");
            DeviceHost.Execute("tap fab_edit 0");
            Shows("activity: Edit360PhotoActivity");
            // Touching the 360 photo at (120, 60) opens the hotspot form for a new hotspot on
            // Kitchen.
            DeviceHost.Execute("touch _360Photo 120 60");
            Assert.Contains("txtPhotoName TextView \"Hall\"", Shows("txtPhotoName TextView \"Hall\""));
            DeviceHost.Execute("type txtHotspotName To hall");
            // Row 0 of listPhotos links the hotspot; the editor then lists it by name with the
            // linked photo's image and hides NoHotspots.
            DeviceHost.Execute("row listPhotos 0");
            var edit = Shows("Name TextView \"To hall\"", "JobImage ImageViewAsync image: file:");
            Assert.Contains("Name TextView \"To hall\"", edit);
            Assert.Contains("NoHotspots LinearLayout gone", edit);
            DeviceHost.Execute("tap EditActionBtn");
            Shows("activity: PhotoHotspotActivity");
            DeviceHost.Execute("back");
            Shows("activity: Edit360PhotoActivity", "Name TextView \"To hall\"");
            // Retaking the bath photo leaves the kitchen's hotspot linked to the hall.
            var hall = System.Text.RegularExpressions.Regex.Match(edit, @"JobImage ImageViewAsync image: (\S+)").Groups[1].Value;
            DeviceHost.Execute("back");
            // Row 2 is Bath, the third capture; its editor shows the name already filled in.
            DeviceHost.Execute("tap fab_edit 2");
            Shows("ConfirmPhotoNameField EditText \"Bath\"");
            Retake();
            // Saving the retake keeps the name Bath and replaces its picture.
            DeviceHost.Execute("tap SaveBtn");
            Shows("activity: PropertyImageListActivity");
            DeviceHost.Execute("tap fab_edit 0");
            // The Kitchen hotspot must still show the same Hall image address as before.
            Assert.Contains(hall, Shows("Name TextView \"To hall\"", "JobImage ImageViewAsync image: file:"));
            DeviceHost.Execute("tap DeleteActionBtn");
            DeviceHost.Execute("dialog Delete");
            Assert.DoesNotContain("Delete?", Shows("Hotspots LinearLayout gone")); // one tap, one dialog
        }

        [Fact]
        public void CompletedJobIsUploadedAndLeavesTheProcessingList()
        {
            OpenTaskPhotos();
            Capture("Bath");
            Restart(); // restarts the service's 30 s timer, so its next pass cannot come before the check in CompleteJob
            LogIn("alice", "alice123");
            OpenFirstTask();
            CompleteJob();
            Restart(); // the job data
            // After this start, UPLOAD_JOB_DATA must leave the stored queue while COMPLETE_UPLOAD
            // is still in it; Queue supplies the text shown if the wait fails.
            Wait.Until(() =>
            {
                var queue = Queue();
                return queue.Contains("COMPLETE_UPLOAD") && !queue.Contains("UPLOAD_JOB_DATA");
            }, Queue);
            Restart(); // the image and the completion
            // The queue file reads "[]" once every item has left it.
            Wait.Until(() => Queue() == "[]", Queue);
            // The server state holds one record of each kind for job-103: the job data, exactly
            // one uploaded .jpg and the completion.
            Assert.True(File.Exists(Path.Combine(hive.StateDir, "received", "job-103.json")));
            Assert.Single(Directory.GetFiles(Path.Combine(hive.StateDir, "uploads", "job-103"), "*.jpg"));
            Assert.True(File.Exists(Path.Combine(hive.StateDir, "completions", "job-103.json")));
            LogIn("alice", "alice123");
            // With nothing queued, the processing tab's layout is gone.
            Assert.Contains("layoutProcesses FrameLayout gone", DeviceHost.Execute("tap btnTabProcessing"));
        }

        [Fact]
        public void WithTheBackendStoppedTheQueuedItemStaysAndIsListed()
        {
            OpenTaskPhotos();
            Restart(); // as in the upload test: no timed pass before the backend is stopped
            LogIn("alice", "alice123");
            OpenFirstTask();
            CompleteJob();
            // Snapshot of the stored queue before the backend stops; after the failed pass it must
            // be unchanged.
            var queued = Queue();
            hive.Dispose();
            var console = Console.Out;
            var log = new StringWriter();
            // TextWriter.Synchronized serialises writes to the StringWriter, so output from more
            // than one thread cannot interleave while the log is read.
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                Restart();
                // The log line shows that the upload service reached the item, so the checks after
                // it come after a failed pass.
                Wait.Until(() => log.ToString().Contains("processing Job Data Upload"), () => log.ToString());
                Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123")); // offline, after the failed pass
            }
            finally
            {
                // Restored in finally, so a failed wait does not leave later tests writing into
                // this log.
                Console.SetOut(console);
            }
            Assert.Equal(queued, Queue());
            DeviceHost.Execute("tap btnTabProcessing");
            // The item that failed stays listed under processing.
            Assert.Contains("Job Data Upload", Shows("Job Data Upload"));
        }

        [Fact]
        public void SettingsAreKeptAcrossRunsAndTheCacheIsClearedAndTheSettingsReset()
        {
            // The image cache folder under the test's ApplicationData, which the clear-cache
            // switch must empty.
            var cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Acquaint", "image_cache");
            LogIn("alice", "alice123");
            DeviceHost.Execute("tap btnRefreshJobs");
            // Waits until the first job's photo has loaded from the server at 64x64, which fills
            // the cache.
            Shows("url:http://localhost:" + hive.Port + "/photos/job-101.png 64x64");
            DeviceHost.Execute("tap btnTabSettings");
            DeviceHost.Execute("type txtHiveURL http://127.0.0.1:" + hive.Port);
            DeviceHost.Execute("type txtImageCacheDurationHours abc");
            // abc is not kept: after saving, the field shows 24.
            Assert.Contains("txtImageCacheDurationHours EditText \"24\"", DeviceHost.Execute("tap btnSaveSettings"));
            DeviceHost.Execute("type txtImageCacheDurationHours 48");
            DeviceHost.Execute("tap btnSaveSettings");
            // After the restart, the edited URL and the 48 hours must come back from storage.
            Restart();
            LogIn("alice", "alice123");
            Shows("/photos/job-101.png 64x64");
            Assert.NotEmpty(Directory.GetFiles(cache)); // the job's photo, loaded again
            var settings = DeviceHost.Execute("tap btnTabSettings");
            Assert.Contains("txtHiveURL EditText \"http://127.0.0.1:" + hive.Port + "\"", settings);
            Assert.Contains("txtImageCacheDurationHours EditText \"48\"", settings);
            DeviceHost.Execute("type sClearImageCache on");
            DeviceHost.Execute("tap btnSaveSettings");
            // Turning sClearImageCache on and saving empties the cache folder at once.
            Assert.Empty(Directory.GetFiles(cache));
            DeviceHost.Execute("type sResetToDefaults on");
            DeviceHost.Execute("tap btnSaveSettings");
            // The test reads Settings in-process, so the reset must already have written the
            // defaults back.
            Assert.Equal(Settings.HiveURLDefault, Settings.HiveURL);
            Assert.Equal(Settings.ImageCacheDurationHoursDefault, Settings.ImageCacheDurationHours);
        }

        [Fact]
        public void AnExpiredTokenReturnsToLogin()
        {
            // The constructor's server is stopped, so only the short-lived server answers this
            // test.
            hive.Dispose();
            // --token-lifetime shortens the login token's life, and Settings.ValidUntil holds its
            // end.
            using var shortLived = new StandInServer("stubs/hive/hive_server.py", "--data", "{root}/stubs/hive/hive_data.json", "--state", "{state}", "--token-lifetime", "20");
            Settings.HiveURL = "http://localhost:" + shortLived.Port;
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
            // Waits until one second past ValidUntil by the local clock, so the next refresh
            // carries an expired token.
            Wait.Until(() => DateTime.Now > Settings.ValidUntil.AddSeconds(1), () => "the token is still valid");
            DeviceHost.Execute("tap btnRefreshJobs");
            // The refresh with the expired token sends the app back to login.
            Assert.Contains("activity: LoginActivity", Shows("activity: LoginActivity"));
        }
    }
}
