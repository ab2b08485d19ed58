/*
 * Plain data holders with no logic: the criteria a search edits, a latitude and longitude pair,
 * and the JSON shape of one directory entry.
 */
using Acquaint.Data;

namespace Acquaint.XForms
{
    /// <summary>What the directory page searches for; the search page edits the same object.</summary>
    public class search_criteria
    {
        public string search_name { get; set; }
        /// <summary>
        /// Starts as an empty city rather than null, and the search page also writes a new empty
        /// city when no city is picked, so readers can dereference it without a null check.
        /// </summary>
        public city search_city { get; set; } = new city();
        public string search_state { get; set; }
        /// <summary>
        /// Holds the chosen service's service_name, while search_service_class holds the whole
        /// service object; the search page sets both together, or both to null.
        /// </summary>
        public string search_service { get; set; }
        public service search_service_class { get; set; }
        public string search_location { get; set; }
        public string search_blood_type { get; set; }
        public _Position search_postion { get; set; }
        /// <summary>
        /// The search page always sets this to false, so a search made there drops any earlier
        /// position-based search.
        /// </summary>
        public bool is_search_postion { get; set; }
        public int page_no { get; set; }
    }

    public class _Position
    {
        public _Position(double landitude, double longitude) { this.landitude = landitude; this.longitude = longitude; }
        public double landitude { get; set; }
        public double longitude { get; set; }
    }

    /// <summary>One directory entry as /wp-json/wp/v2/entity/ returns it; count is the total of the whole search.</summary>
    public class Entity
    {
        public int id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string blood_type { get; set; }
        /// <summary>
        /// Coordinates stay strings; AcquaintanceDetailViewModel.Location joins them as text
        /// without parsing, so any format the service sends is shown unchanged.
        /// </summary>
        public string geometry_location_lat { get; set; }
        public string geometry_location_lng { get; set; }
        public int count { get; set; }
    }
}
