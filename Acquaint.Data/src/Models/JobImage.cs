// A photo on a job task: its files on the device (from ImageService), camera angles and hotspots.
using System.Collections.Generic;
using Acquaint.Models.Job.Image.Hotspot;

namespace Acquaint.Models
{
    public class JobImage
    {
        public string tmpID { get; set; }
        public string name { get; set; }
        public string physicalName { get; set; }
        public string absolutePathName { get; set; }
        public string thumbnailPhysicalName { get; set; }
        public string thumbnailAbsolutePathName { get; set; }
        public double roll { get; set; }
        public double pitch { get; set; }
        public double yaw { get; set; }
        public List<Hotspot> hotspots { get; set; }
    }
}
