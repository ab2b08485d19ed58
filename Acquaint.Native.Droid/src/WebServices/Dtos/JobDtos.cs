/*
 * Request and response bodies for the job endpoints that JobService posts to: job synchronisation,
 * job data upload, single image upload as base64, and completion check. The upload-data and
 * complete-job responses both return the image tmpIDs the server still lacks, and JobService turns
 * these into queued upload items. Preserve keeps all members so JSON serialization can still reach
 * them after linking.
 */
using System;
using System.Collections.Generic;
using Acquaint.Models;
using Acquaint.Models.Job;
using Microsoft.WindowsAzure.MobileServices;

namespace Acquaint.Native.Droid.WebServices.Dtos
{

    [Preserve(AllMembers = true)]
    public class SynchroniseJobsRequest: BaseRequest
    {
        //NB IDs for all current jobs
        public HashSet<int> currentJobIDs { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class SynchroniseJobsResponse: BaseResponse
    {
        public List<Job> newJobs { get; set; }

        /// <summary>
        /// SynchroniseJobs only logs these IDs; a null or empty list is tolerated.
        /// </summary>
        public List<int> deletedJobIDs { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class JobSummary
    {
        public int id { get; set; }

        public String name { get; set; }

    }

    [Preserve(AllMembers = true)]
    public class UploadJobDataRequest : BaseRequest {
        public Job job { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class UploadJobDataResponse : BaseResponse
    {
        public List<String> outstandingResourceTmpIDs { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class UploadJobResourceRequest : BaseRequest
    {
        public String jobTmpID { get; set; }

        public String taskTmpID { get; set; }

        public String tmpID { get; set; }

        public String base64Content { get; set; }


    }

    [Preserve(AllMembers = true)]
    public class UploadJobResourceResponse : BaseResponse
    {
        public bool success { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class CompleteJobRequest : BaseRequest
    {
        public String jobTmpID { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class CompleteJobResponse : BaseResponse
    {
        /// <summary>
        /// An empty list tells JobService the job is finished and its local copy can be deleted.
        /// </summary>
        public List<String> outstandingResourceTmpIDs { get; set; }
    }
}
