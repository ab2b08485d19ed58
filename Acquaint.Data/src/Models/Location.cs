// An organisation location (office, depot) from the Hive backend's /getAllOrganisationLocations.
namespace Acquaint.Models.Location
{
    public class Location
    {
        public int id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
    }
}
