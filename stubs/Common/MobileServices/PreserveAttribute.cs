// Stand-in for Microsoft.WindowsAzure.MobileServices' Preserve attribute (a linker hint; no effect here).
using System;

namespace Microsoft.WindowsAzure.MobileServices
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }
}
