// The field-job app from its launcher, on the Android device stand-in, against the Hive backend stand-in.
using System;
using System.IO;
using Acquaint.Util;
using Android.Host;
using Xunit;

namespace Acquaint.Tests
{
    public class FieldJobAppTests : IDisposable
    {
        readonly PythonServer hive;

        public FieldJobAppTests()
        {
            hive = new PythonServer("stubs/hive/hive_server.py", "--data", "{root}/stubs/hive/hive_data.json", "--state", "{state}");
            Settings.HiveURL = "http://localhost:" + hive.Port;
            DeviceHost.Start(typeof(Acquaint.Native.Droid.SplashActivity).Assembly, AppContext.BaseDirectory);
        }

        public void Dispose() { DeviceHost.Stop(); hive.Dispose(); }

        string LogIn(string user, string password)
        {
            Assert.Contains("activity: LoginActivity", DeviceHost.Execute("wait 3"));
            DeviceHost.Execute("type txtUsername " + user);
            DeviceHost.Execute("type txtPassword " + password);
            DeviceHost.Execute("tap btnLogin");
            return DeviceHost.Execute("wait 2");
        }

        [Fact]
        public void SplashOpensLoginAndAWrongPasswordIsRefused()
        {
            Assert.Contains("activity: SplashActivity", DeviceHost.Execute("screen"));
            var screen = LogIn("alice", "wrong");
            Assert.Contains("activity: LoginActivity", screen);
            Assert.Contains("Login failed", screen);
        }

        [Fact]
        public void LoggedInUserSyncsOpensAJobAndStartsATask()
        {
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
            DeviceHost.Execute("tap btnRefreshJobs");
            var jobs = DeviceHost.Execute("wait 2");
            Assert.Contains("14 Park Row, Leeds", jobs);
            Assert.DoesNotContain("[3]", jobs); // the completed job is not listed
            var detail = DeviceHost.Execute("row rvJobs 0");
            Assert.Contains("activity: JobDetailActivity", detail);
            Assert.Contains("NOT_STARTED", detail);
            DeviceHost.Execute("tap JobTaskRow_ActionBtn");
            DeviceHost.Execute("wait 1");
            var stored = File.ReadAllText(Directory.GetFiles(Isolation.Home, "jobs.json", SearchOption.AllDirectories)[0]);
            Assert.Contains("IN_PROGRESS", stored);
        }

        [Fact]
        public void SecondLoginWorksOfflineWithTheBackendStopped()
        {
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
            hive.Dispose();
            DeviceHost.Start(typeof(Acquaint.Native.Droid.SplashActivity).Assembly, AppContext.BaseDirectory);
            Assert.Contains("activity: JobsActivity", LogIn("alice", "alice123"));
        }
    }
}
