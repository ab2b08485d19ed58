// Console host of the Android device stand-in: starts the field-job app (launcher activity from its AndroidManifest.xml) and
// reads typed commands from standard input, printing the screen after each (see Android.Host.DeviceHost.Execute).
using System;
using System.IO;
using Android.Host;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The app dir holds AndroidManifest.xml and Resources/ (copied to Acquaint.Native.Droid's output, which is also this program's).
            string appDir = args.Length > 0 ? args[0] : AppContext.BaseDirectory;
            if (!File.Exists(Path.Combine(appDir, "AndroidManifest.xml")))
            {
                Console.Error.WriteLine("no AndroidManifest.xml in " + appDir);
                return 2;
            }
            DeviceHost.Start(typeof(Acquaint.Native.Droid.SplashActivity).Assembly, appDir);
            Console.WriteLine(DeviceHost.Execute("screen"));
            for (string line; (line = Console.ReadLine()) != null;)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.Equals("quit", StringComparison.OrdinalIgnoreCase)) break;
                Console.WriteLine("> " + line + "\n" + DeviceHost.Execute(line));
                Console.Out.Flush();
            }
            DeviceHost.Stop();
            return 0;
        }
    }
}
