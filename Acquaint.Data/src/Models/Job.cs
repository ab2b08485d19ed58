// A field job as the Hive backend sends it (/synchronisejobs) and the app stores it in jobs.json,
// with its tasks, address, position, contacts and notes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Acquaint.Models.Job
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobStatus { NOT_STARTED, IN_PROGRESS, COMPLETED }

    /// <summary>Available and Completed are the UI's names for NOT_STARTED and COMPLETED.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobTaskStatus
    {
        NOT_STARTED, IN_PROGRESS, COMPLETED,
        Available = NOT_STARTED, Completed = COMPLETED
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobTaskType { PHOTO_360, INSPECTION }

    public static class JobTaskTypeExtensions
    {
        public static string GetDisplayName(this JobTaskType type)
        {
            switch (type)
            {
                case JobTaskType.PHOTO_360: return "360 Photos";
                case JobTaskType.INSPECTION: return "Inspection";
                default: return type.ToString();
            }
        }
    }

    public class JobAddress
    {
        public string line1 { get; set; }
        public string line2 { get; set; }
        public string city { get; set; }
        public string postcode { get; set; }
    }

    public class JobLatLng
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
    }

    public class JobTask
    {
        public int id { get; set; }
        public string tmpID { get; set; }
        public JobTaskType type { get; set; }
        public JobTaskStatus status { get; set; }
        public List<JobImage> images { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(Acquaint.Models.Converters.MircosecondEpochConverter))] public DateTime? startedAt { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(Acquaint.Models.Converters.MircosecondEpochConverter))] public DateTime? completedAt { get; set; }

        public JobImage GetJobImage(string imageTmpID)
        {
            return images?.FirstOrDefault(i => i.tmpID == imageTmpID);
        }

        /// <summary>Only a started task can be marked complete.</summary>
        public bool IsCompletable()
        {
            return status == JobTaskStatus.IN_PROGRESS;
        }
    }

    public class Job
    {
        /// <summary>Server id; 0 or less for a job made on the device.</summary>
        public int id { get; set; }
        public string tmpID { get; set; }
        public int createdUserID { get; set; }
        public string name { get; set; }
        public string customerName { get; set; }
        public JobStatus currentStatus { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(Acquaint.Models.Converters.MircosecondEpochConverter))] public DateTime dueDate { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(Acquaint.Models.Converters.MircosecondEpochConverter))] public DateTime? startedAt { get; set; }
        public string mainImageURL { get; set; }
        public JobAddress address { get; set; }
        public JobLatLng latLng { get; set; }
        public List<Contact> contacts { get; set; }
        public List<Note> notes { get; set; }
        public List<JobTask> tasks { get; set; }

        [JsonIgnore]
        public Contact primaryContact => contacts?.FirstOrDefault();

        /// <summary>The address parts that are set, joined by ", ".</summary>
        [JsonIgnore]
        public string AddressString => address == null ? "" : string.Join(", ",
            new[] { address.line1, address.line2, address.city, address.postcode }.Where(p => !string.IsNullOrWhiteSpace(p)));

        [JsonIgnore]
        public string DisplayName => string.IsNullOrWhiteSpace(name) ? AddressString : name;

        [JsonIgnore]
        public string DisplayCustomerName => !string.IsNullOrWhiteSpace(customerName) ? customerName : primaryContact?.displayContactName ?? "";

        public JobTask GetJobTask(string taskTmpID)
        {
            return tasks?.FirstOrDefault(t => t.tmpID == taskTmpID);
        }

        public JobTask GetJobTask(int taskID)
        {
            return tasks?.FirstOrDefault(t => t.id == taskID);
        }

        /// <summary>True when the job is marked completed or it has tasks and all are completed.</summary>
        public bool IsCompleted()
        {
            return currentStatus == JobStatus.COMPLETED ||
                (tasks != null && tasks.Count > 0 && tasks.All(t => t.status == JobTaskStatus.COMPLETED));
        }

        /// <summary>The job's address line (its name when it has no address).</summary>
        public override string ToString()
        {
            var a = AddressString;
            return string.IsNullOrWhiteSpace(a) ? (name ?? tmpID ?? "") : a;
        }
    }
}
