// Test helpers: an isolated settings/app-data folder and the stand-in servers (Python scripts, the camera's dll) on free ports.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Acquaint.Tests
{
    static class Isolation
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "acquaint-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
        }

        public static string RepoRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Acquaint.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    sealed class StandInServer : IDisposable
    {
        public readonly int Port;
        public readonly string StateDir = Path.Combine(Isolation.Home, "state-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public StandInServer(string script, params string[] args)
        {
            var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
            var dll = script.EndsWith(".dll");
            var psi = new ProcessStartInfo(dll ? "dotnet" : "python3") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Path.Combine(dll ? AppContext.BaseDirectory : Isolation.RepoRoot(), script));
            psi.ArgumentList.Add("--port"); psi.ArgumentList.Add(Port.ToString());
            foreach (var a in args) psi.ArgumentList.Add(a.Replace("{state}", StateDir).Replace("{root}", Isolation.RepoRoot()));
            process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { }; process.BeginOutputReadLine();
            process.ErrorDataReceived += (s, e) => { }; process.BeginErrorReadLine();
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; } catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("server did not start: " + script);
        }

        public void Dispose() { try { process.Kill(true); process.WaitForExit(); } catch (Exception) { } }
    }
}
