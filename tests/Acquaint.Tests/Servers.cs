// Test helpers: an isolated settings/app-data folder, the stand-in servers (Python scripts, the camera's dll) on free ports,
// and waiting for what a step expects.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Acquaint.Tests
{
    static class Isolation
    {
        /// <summary>
        /// A folder under the system temp path, named with a fresh GUID, so each test process gets
        /// its own settings and app-data home.
        /// </summary>
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "acquaint-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The module initializer runs before any other code in the test assembly, so HOME and
        /// XDG_CONFIG_HOME point at Home before anything reads them; processes started later
        /// inherit these variables.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
        }

        public static string RepoRoot()
        {
            // Starts at the test build output folder and walks up one parent at a time until a
            // folder holds Acquaint.slnx.
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Acquaint.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    static class Wait
    {
        /// <summary>
        /// Both Until and ForScreen give up after 30 seconds.
        /// </summary>
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(30);

        /// <summary>Checks again every short while until done() holds; fails with what() after the limit.</summary>
        public static void Until(Func<bool> done, Func<string> what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                // The limit is checked only after done() has failed, so done() is always tried at
                // least once, then again about every 200 ms.
                if (watch.Elapsed > Limit) Xunit.Assert.Fail("not seen within " + Limit.TotalSeconds + " s: " + what());
                Thread.Sleep(200);
            }
        }

        /// <summary>A host's screen once it shows every expected text; the host's main loop runs meanwhile.</summary>
        public static string ForScreen(Func<string, string> execute, params string[] expected)
        {
            // Passes only when the screen contains every expected text; the joined texts name the
            // failure.
            return ForScreen(execute, screen => expected.All(screen.Contains), string.Join(", ", expected));
        }

        /// <summary>A host's screen once shown() holds for it; the host's main loop runs meanwhile.</summary>
        public static string ForScreen(Func<string, string> execute, Func<string, bool> shown, string what)
        {
            var watch = Stopwatch.StartNew();
            // The first read uses "screen" without waiting, so a screen that already matches is
            // returned at once; later reads ask the host to wait 0.2 s first.
            var screen = execute("screen");
            while (!shown(screen))
            {
                if (watch.Elapsed > Limit) Xunit.Assert.Fail("not shown within " + Limit.TotalSeconds + " s: " + what + "\n" + screen);
                screen = execute("wait 0.2");
            }
            return screen;
        }
    }

    sealed class StandInServer : IDisposable
    {
        public readonly int Port;
        public readonly string StateDir = Path.Combine(Isolation.Home, "state-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public StandInServer(string script, params string[] args)
        {
            // Port 0 makes the OS pick a free loopback port; the listener is stopped so the server
            // can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
            // A .dll runs under dotnet from the test output folder; anything else runs under
            // python3, with the path taken from the repo root.
            var dll = script.EndsWith(".dll");
            var psi = new ProcessStartInfo(dll ? "dotnet" : "python3") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(dll ? AppContext.BaseDirectory : Isolation.RepoRoot(), script));
            psi.ArgumentList.Add("--port"); psi.ArgumentList.Add(Port.ToString());
            // In each extra argument, "{state}" becomes StateDir and "{root}" becomes the repo
            // root.
            foreach (var a in args) psi.ArgumentList.Add(a.Replace("{state}", StateDir).Replace("{root}", Isolation.RepoRoot()));
            process = Process.Start(psi);
            // Redirected output and error are read in the background and thrown away, so the
            // server never blocks on a full pipe.
            process.OutputDataReceived += (s, e) => { }; process.BeginOutputReadLine();
            process.ErrorDataReceived += (s, e) => { }; process.BeginErrorReadLine();
            // The constructor returns only once the port accepts a TCP connection.
            Wait.Until(() => Answers(Port), () => "server did not start: " + script);
        }

        static bool Answers(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; }
        }

        /// <summary>
        /// Kill(true) ends the whole process tree; any exception, such as one for a process that
        /// has already exited, is ignored.
        /// </summary>
        public void Dispose() { try { process.Kill(true); process.WaitForExit(); } catch (Exception) { } }
    }
}
