// The upload queue: a JobNetworkGroup per finished job, holding the network items still to send.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Acquaint.Models.Processing
{
    public class JobNetworkItem
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum Type { UPLOAD_JOB_DATA, UPLOAD_RESOURCE, COMPLETE_UPLOAD }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum Status { Pending, Inprogress, Completed, Failed }

        public string id { get; set; }
        public string name { get; set; }
        public Type type { get; set; }
        public Status status { get; set; }
        public int attemptCount { get; set; }
        public string jobTmpID { get; set; }
        public string jobTaskTmpID { get; set; }
        public string jobImageTmpID { get; set; }
    }

    public class JobNetworkGroup
    {
        public string id { get; set; }
        public string jobTmpId { get; set; }
        public string jobName { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(Acquaint.Models.Converters.MircosecondEpochConverter))] public DateTime createdAt { get; set; } = DateTime.Now;
        public List<JobNetworkItem> networkItems { get; set; }

        /// <summary>Appends at the end of the queue, even when an item with the same id is queued.</summary>
        public void addNetworkItem(JobNetworkItem item)
        {
            if (networkItems == null)
                networkItems = new List<JobNetworkItem>();
            networkItems.Add(item);
        }

        /// <summary>Removes the first queued item with this id; false when there is none.</summary>
        public bool removeNetworkItem(string itemID)
        {
            var index = networkItems == null ? -1 : networkItems.FindIndex(i => i.id == itemID);
            if (index < 0)
                return false;
            networkItems.RemoveAt(index);
            return true;
        }
    }
}
