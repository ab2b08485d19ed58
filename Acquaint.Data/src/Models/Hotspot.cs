// A point on a 360 photo (in the view's pixels when it was placed) that links another photo of the job.
namespace Acquaint.Models.Job.Image.Hotspot
{
    public class Hotspot
    {
        public string tmpID { get; set; }
        public string name { get; set; }
        public string linkedPhotoTmpID { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int imageWidth { get; set; }
        public int imageHeight { get; set; }
    }
}
