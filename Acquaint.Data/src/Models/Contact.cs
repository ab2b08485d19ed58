// A job's contact and note, as listed by the job detail fragments.
using System;

namespace Acquaint.Models
{
    public class Contact
    {
        public string displayContactName { get; set; }
        public string type { get; set; }
        public string contactNumber { get; set; }
        public string emailAddress { get; set; }
    }

    public class Note
    {
        public string content { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(Acquaint.Models.Converters.MircosecondEpochConverter))] public DateTime createdAt { get; set; }
    }
}
