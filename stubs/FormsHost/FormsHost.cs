// Console host of the Forms platform stand-in: starts the directory App; in-process API for tests (Start/Execute/Stop).
using Forms.Host;

namespace Forms.Host
{
    public sealed class FormsHost
    {
        readonly FormsPlatform platform = new FormsPlatform();
        public string Screen { get; private set; }
        public static FormsHost Start(string platformName = null)
        {
            var h = new FormsHost();
            h.Screen = h.platform.Start(() => new Acquaint.XForms.App(), platformName);
            return h;
        }
        public string Execute(string command) => platform.Execute(command);
        public void Stop() => platform.Stop();
    }

    static class Program
    {
        static void Main()
        {
            System.Console.OutputEncoding = System.Text.Encoding.UTF8;
            var host = FormsHost.Start();
            System.Console.Write(host.Screen);
            string line;
            while ((line = System.Console.ReadLine()) != null)
            {
                System.Console.WriteLine("> " + line);
                System.Console.Write(host.Execute(line));
                if (line.Trim() == "quit") return;
            }
            host.Stop();
        }
    }
}
