// Part of the Forms platform stand-in: what the plug-in stand-ins hand to the outside world (share sheet, opened URIs), printed by the host with the next screen.
using System.Collections.Generic;

namespace Forms.Host
{
    public static class Outbox
    {
        static readonly List<string> lines = new List<string>();
        public static void Write(string line) { lock (lines) lines.Add(line); }
        internal static List<string> Drain()
        {
            lock (lines) { var copy = new List<string>(lines); lines.Clear(); return copy; }
        }
    }
}
