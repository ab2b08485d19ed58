/*
 * Asynchronous contract for job data addressed by temporary string IDs: a job ID, a task ID inside
 * it, then image and hotspot IDs below that. It covers syncing jobs, saving or deleting task
 * images and image hotspots, fetching a task, starting, completing or cancelling tasks and jobs,
 * creating jobs, and listing and processing network groups. The edit screen uses GetJobTask,
 * SaveImageToTask and DeleteHotspotFromImage. Most calls return Task<bool>.
 */
using System.Threading.Tasks;
using Acquaint.Models.Job;
using Acquaint.Models.Job.Image.Hotspot;
using Acquaint.Models;
using System.Collections.Generic;
using Acquaint.Models.Processing;

namespace Acquaint.Native.Droid.WebServices
{
    public interface IJobService
    {
        Task<bool> SynchroniseJobs();

        Task<bool> SaveImageToTask(string jobTmpID, string taskTmpID, JobImage newImage, string currentTmpImageID);

        Task<bool> DeleteImageFromTask(string jobTmpID, string taskTmpID, string imageTmpID);

        Task<bool> SaveHotspotToImage(string jobTmpID, string taskTmpID, string imageTmpID, Hotspot hotspot);

        Task<bool> DeleteHotspotFromImage(string jobTmpID, string taskTmpID, string imageTmpID, string hotspotTmpID);

        Task<JobTask> GetJobTask(string jobTmpID, string taskTmpID);

        Task<bool> StartTask(string jobTmpID, string taskTmpID);

        Task<Job> CompleteTask(string jobTmpID, string taskTmpID);

        Task<bool> CancelTask(string jobTmpID, string taskTmpID);

        Task<bool> CreateJob(Job job);

        Task<bool> CompleteJob(string jobTmpID);

        Task<bool> CancelJob(string jobTmpID);

        Task<List<JobNetworkGroup>> GetActiveJobNetworkGroups();

        Task<bool> ProcessJobNetworkGroup(JobNetworkGroup jobNetworkGroup);
    }
}
