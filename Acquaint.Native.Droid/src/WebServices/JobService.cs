/*
 * Keeps the local job store and an upload queue in step with the server. Job, task, image and
 * hotspot edits each load the whole job by its tmpID from the job data source, change it in memory
 * and write the whole job back with UpdateItem. Completing the last task turns the job into a
 * JobNetworkGroup holding one job-data upload item. ProcessJobNetworkGroup then works through that
 * group's items: each upload step may queue image uploads and a completion check, until the server
 * reports nothing outstanding and the job, its image files and the group are removed. Data sources
 * and the image service are resolved lazily from the service locator.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Acquaint.Abstractions;
using Acquaint.Data;
using Acquaint.Models;
using Acquaint.Models.Job;
using Acquaint.Models.Job.Image.Hotspot;
using Acquaint.Models.Processing;
using Acquaint.Native.Abstractions;
using Acquaint.Native.Droid.WebService;
using Acquaint.Native.Droid.WebServices.Dtos;
using Acquaint.Native.Droid.WebServices.Exceptions;
using Acquaint.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Acquaint.Native.Droid.WebServices
{
    public class JobService : BaseService, IJobService
    {

        /// <summary>
        /// Job store keyed by tmpID string; read it only through GetJobDataSource, which fills it
        /// on first use.
        /// </summary>
        private IDataSource<Job, string> _JobDataSource;
        /// <summary>
        /// Pending upload groups, keyed by each group's own GUID id.
        /// </summary>
        private IDataSource<JobNetworkGroup, string> _JobNetworkGroupDataSource;

        /// <summary>
        /// Deletes, saves and base64-encodes image files; used when an image is replaced and when a
        /// job is uploaded.
        /// </summary>
        private IImageService _ImageService;

        public JobService() : base()
        {

        }

        /// <summary>
        /// Sends the server the positive server IDs of the locally held jobs and stores the new
        /// jobs it returns. Jobs with an id of 0 or less are left out of the set. An expired token
        /// is passed on as TokenExpiredException; any other failed post returns false before
        /// anything is stored; otherwise the result is true even when nothing changed.
        /// </summary>
        public async Task<Boolean> SynchroniseJobs()
        {

            var request = (SynchroniseJobsRequest) setBaseRequestData(new SynchroniseJobsRequest());

            var currentJobs = GetJobDataSource().GetItems().Result;
            request.currentJobIDs = new HashSet<int>();
            foreach (Job j in currentJobs)
            {
                if (j.id > 0)
                {
                    request.currentJobIDs.Add(j.id);
                }
            }

            SynchroniseJobsResponse syncResponse;
            try
            {
                syncResponse = await Post<SynchroniseJobsResponse>($"/synchronisejobs", request);
            }
            catch (TokenExpiredException)
            {
                throw;
            }
            catch (Exception)
            {
                return false;
            }

           
            // handle deleted jobs
            if (syncResponse.deletedJobIDs != null && syncResponse.deletedJobIDs.Count > 0)
            {
                foreach (int jobid in syncResponse.deletedJobIDs)
                {
                    Console.WriteLine("deleting job "+jobid);
                }
            }

            if (syncResponse.newJobs != null && syncResponse.newJobs.Count > 0)
            {
                foreach (Job nj in syncResponse.newJobs)
                {
                    Console.WriteLine("recieved new job " + nj);
                    await GetJobDataSource().AddItem(nj);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds or replaces an image on a task and saves the job. With currentTmpImageID set, the
        /// image with that tmpID is swapped for newImage, which takes over the old name, and the
        /// old image's files are deleted after the swap. Without it, newImage replaces any image
        /// that shares its tmpID, or is appended. Returns false only when the task is not found.
        /// </summary>
        public async Task<bool> SaveImageToTask(string jobTmpID, string taskTmpID, JobImage newImage, string currentTmpImageID)
        {
            //load the job
            var job = await GetJobDataSource().GetItem(jobTmpID);
            var task = job.GetJobTask(taskTmpID);
            if (task != null){
                // The task may have no image list yet, so one is created before Add or indexing
                // below.
                if (task.images == null) {
                    task.images = new List<JobImage>();
                }

                if (!string.IsNullOrEmpty(currentTmpImageID))
                {
                    //remove the old image
                    JobImage currentImage = null;
                    for (var i = task.images.Count-1; i >= 0; i--)
                    {
                        if (task.images[i].tmpID.Equals(currentTmpImageID)){
                            currentImage = task.images[i];
                            newImage.name = currentImage.name;
                            task.images[i] = newImage;
                        }//NB:: bit of a hack to re-link the old image's spots to the new image
                        else if (task.images[i].hotspots != null && task.images[i].hotspots.Count > 0)
                        {
                            for (var x = task.images[i].hotspots.Count-1; x >= 0; x--)
                            {
                                if (currentTmpImageID.Equals(task.images[i].hotspots[x].linkedPhotoTmpID))
                                {
                                    task.images[i].hotspots[x].linkedPhotoTmpID = newImage.tmpID;
                                }
                            }
                        }
                    }
                    // Files are deleted only when an image with the given tmpID was found; an
                    // unknown currentTmpImageID still repoints links to it and the job is still saved.
                    if (currentImage != null)
                    {
                        await GetImageService().DeleteImage(currentImage);
                    }
                }
                else
                {
                    // Example: an edited copy whose tmpID matches a stored image overwrites it in
                    // place, while a fresh tmpID makes the list one longer.
                    var isNew = true;
                    for (var i = task.images.Count-1; i >= 0; i--)
                    {
                        if (task.images[i].tmpID.Equals(newImage.tmpID))
                        {
                            task.images[i] = newImage;
                            isNew = false;
                        }
                    }
                    
                    if (isNew)
                    {
                        task.images.Add(newImage);
                    }
                }

                return await GetJobDataSource().UpdateItem(job);
            }

            return false;
        }

        /// <summary>
        /// Removes an image and every hotspot on the task that links to it, then saves the job.
        /// Also returns true when the task is not found.
        /// </summary>
        public async Task<bool> DeleteImageFromTask(string jobTmpID, string taskTmpID, String imageTmpID)
        {
            //load the job
            var job = await GetJobDataSource().GetItem(jobTmpID);
            var task = job.GetJobTask(taskTmpID);
            if (task != null)
            {
                // Walking from the end lets RemoveAt run inside the loop without skipping the
                // element that shifts into the freed index.
                for (int i = task.images.Count-1; i >= 0; i--)
                {
                    if (task.images[i].hotspots != null)
                    {
                        for (int x = task.images[i].hotspots.Count - 1; x >= 0; x--)
                        {
                            // The null check comes first because linkedPhotoTmpID may be null on
                            // hotspots.
                            if (task.images[i].hotspots[x].linkedPhotoTmpID != null && task.images[i].hotspots[x].linkedPhotoTmpID.Equals(imageTmpID))
                            {
                                task.images[i].hotspots.RemoveAt(x);
                            }
                        }
                    }


                    if (task.images[i].tmpID.Equals(imageTmpID)) {
                        task.images.RemoveAt(i);
                    }
                }
                return await GetJobDataSource().UpdateItem(job);
            }
            return true;
        }

        /// <summary>
        /// Adds or replaces one hotspot on an image; returns false when the task or image is not
        /// found. A hotspot whose tmpID matches a stored one replaces it; otherwise it is treated
        /// as new and given a fresh GUID tmpID, discarding the one it came with. Example: a hotspot
        /// passed with a null tmpID matches no stored hotspot that has a tmpID, so it is appended
        /// under a new GUID.
        /// </summary>
        public async Task<bool> SaveHotspotToImage(string jobTmpID, string taskTmpID, string imageTmpID, Hotspot hotspot)
        {
            //load the job
            var job = await GetJobDataSource().GetItem(jobTmpID);
            var task = job.GetJobTask(taskTmpID);
            if (task == null)
            {
                return false;
            }
            var image = task.GetJobImage(imageTmpID);
            if (image == null)
            {
                return false;
            }
            if (image.hotspots == null) {
                image.hotspots = new List<Hotspot>();
            }
            var isNew = true;
            for (var i = image.hotspots.Count-1; i >= 0; i--)
            {
                if (image.hotspots[i].tmpID.Equals(hotspot.tmpID)) {
                    image.hotspots[i] = hotspot;
                    isNew = false;
                }
            }
            if (isNew) {
                hotspot.tmpID = Guid.NewGuid().ToString();
                image.hotspots.Add(hotspot);
            }

            return await GetJobDataSource().UpdateItem(job);
        }

        /// <summary>
        /// Removes the hotspot with the given tmpID and saves the job only when one was removed.
        /// Returns false when the task, image or hotspot is missing; an absent hotspot list is
        /// replaced by an empty one so the loop runs zero times.
        /// </summary>
        public async Task<bool> DeleteHotspotFromImage(string jobTmpID, string taskTmpID, string imageTmpID, String hotspotTmpID)
        {
            //load the job
            var job = await GetJobDataSource().GetItem(jobTmpID);
            
            var task = job.GetJobTask(taskTmpID);
            if (task == null)
            {
                return false;
            }
            var image = task.GetJobImage(imageTmpID);
            if (image == null)
            {
                return false;
            }
            if (image.hotspots == null)
            {
                image.hotspots = new List<Hotspot>();
            }
            // Returns on the first match, so at most one hotspot is removed even if tmpIDs repeat.
            for (var i = image.hotspots.Count-1; i >= 0; i--)
            {
                if (image.hotspots[i].tmpID.Equals(hotspotTmpID))
                {
                    image.hotspots.RemoveAt(i);
                    return await GetJobDataSource().UpdateItem(job);
                }
            }

            return false;
        }

        public async Task<JobTask> GetJobTask(string jobTmpID, string taskTmpID)
        {
            //load the job
            var job = await GetJobDataSource().GetItem(jobTmpID);
            return job.GetJobTask(taskTmpID);
        }

        /// <summary>
        /// Moves a task from NOT_STARTED to IN_PROGRESS and saves the job; a missing task or any
        /// other status returns false without saving.
        /// </summary>
        public async Task<bool> StartTask(string jobTmpID, string taskTmpID)
        {
            //load the job
            var job = await GetJobDataSource().GetItem(jobTmpID);
            var task = job.GetJobTask(taskTmpID);
            if (task != null)
            {
                if (JobTaskStatus.NOT_STARTED.Equals(task.status))
                {
                    // One timestamp is shared, so when this is the job's first started task, the
                    // job's startedAt equals the task's startedAt.
                    DateTime now = DateTime.Now;
                    if (JobStatus.NOT_STARTED.Equals(job.currentStatus)) {
                        job.currentStatus = JobStatus.IN_PROGRESS;
                        job.startedAt = now;
                    }
                    task.status = JobTaskStatus.IN_PROGRESS;
                    task.startedAt = now;
                    
                    return await GetJobDataSource().UpdateItem(job);
                }
            }
            return false;
        }

        /// <summary>
        /// Moves an IN_PROGRESS task to COMPLETED and saves it; a task in any other state is left
        /// as it is. The completion check runs either way, so calling this when every task is
        /// already done still queues the upload. Returns the in-memory job with the change applied.
        /// </summary>
        public async Task<Job> CompleteTask(string jobTmpID, string taskTmpID)
        {
            var job = await GetJobDataSource().GetItem(jobTmpID);
            var task = job.GetJobTask(taskTmpID);
            if (task != null)
            {
                if (JobTaskStatus.IN_PROGRESS.Equals(task.status))
                {
                    task.status = JobTaskStatus.COMPLETED;
                    task.completedAt = DateTime.Now;
                    
                    // CompleteJob reloads the job by tmpID from the store, so the new task status
                    // is written first.
                    await GetJobDataSource().UpdateItem(job);
                    
                }
            }
            if (job.IsCompleted())
            {
                await CompleteJob(jobTmpID);
            }
            return job;
        }

        public async Task<bool> CancelTask(string jobTmpID, string taskTmpID)
        {
            return true;
        }

        /// <summary>
        /// Prepares a locally created job: fresh GUID tmpIDs for the job and each task, NOT_STARTED
        /// statuses, the current time as dueDate and Settings.UserID as creator. The server id is
        /// left as given, so SynchroniseJobs reports the job only once that id is positive.
        /// </summary>
        public async Task<bool> CreateJob(Job job)
        {
            job.tmpID = Guid.NewGuid().ToString();
            job.currentStatus = JobStatus.NOT_STARTED;
            job.dueDate = DateTime.Now;
            job.createdUserID = Settings.UserID;

            foreach (JobTask t  in job.tasks)
            {
                t.tmpID = Guid.NewGuid().ToString();
                t.status = JobTaskStatus.NOT_STARTED;
            }
            return await GetJobDataSource().AddItem(job);
        }


        /// <summary>
        /// Queues the upload of a finished job; returns false and queues nothing if the job is not
        /// completed. The group starts with a single UPLOAD_JOB_DATA item whose id embeds the job
        /// tmpID, e.g. job "abc" gives "UPLOAD_JOB_DATA_abc".
        /// </summary>
        public async Task<bool> CompleteJob(string jobTmpID)
        {
            
            var job = await GetJobDataSource().GetItem(jobTmpID);
            if (!job.IsCompleted())
            {
                return false;
            }

            JobNetworkGroup networkGroup = new JobNetworkGroup();
            networkGroup.id = Guid.NewGuid().ToString();
            networkGroup.jobTmpId = jobTmpID;
            networkGroup.jobName = job.DisplayName;
            networkGroup.networkItems = new List<JobNetworkItem>();

            JobNetworkItem networkItem = new JobNetworkItem();
            networkItem.id = "UPLOAD_JOB_DATA_"+jobTmpID;
            networkItem.type = JobNetworkItem.Type.UPLOAD_JOB_DATA;
            networkItem.attemptCount = 0;
            networkItem.name = "Job Data Upload";
            networkItem.status = JobNetworkItem.Status.Pending;
            networkItem.jobTmpID = jobTmpID;
            networkGroup.addNetworkItem(networkItem);

            await GetJobNetworkGroupDataSource().AddItem(networkGroup);

            return true;
        }

        public async Task<bool> CancelJob(string jobTmpID)
        {
            return true;
        }

        /// <summary>
        /// Copies the stored groups into a new list, so callers can change the list without
        /// changing the collection the store returned.
        /// </summary>
        public async Task<List<JobNetworkGroup>> GetActiveJobNetworkGroups()
        {
            return new List<JobNetworkGroup>(await GetJobNetworkGroupDataSource().GetItems()); ;
        }

        /// <summary>
        /// Works through a group by always handling the item at index 0; each handler removes its
        /// item once done, and that is what advances the loop. After a job-data upload the group is
        /// saved and the method returns, so resource and completion items run on a later call. Any
        /// exception from a post or store call returns false and leaves the stored group as last
        /// saved, so the next run resumes from there.
        /// </summary>
        public async Task<bool> ProcessJobNetworkGroup(JobNetworkGroup jobNetworkGroup)
        {
            try
            {
                while (jobNetworkGroup.networkItems != null && jobNetworkGroup.networkItems.Count > 0)
                {
                    JobNetworkItem jobNetworkItem = jobNetworkGroup.networkItems[0];
                    Console.WriteLine("processing " + jobNetworkItem.name);
                    if (JobNetworkItem.Type.UPLOAD_JOB_DATA.Equals(jobNetworkItem.type))
                    {
                        jobNetworkGroup = await UploadJobData(jobNetworkGroup, jobNetworkItem);
                        await GetJobNetworkGroupDataSource().UpdateItem(jobNetworkGroup);
                        return true;
                    }
                    else if (JobNetworkItem.Type.COMPLETE_UPLOAD.Equals(jobNetworkItem.type))
                    {
                        // Nothing is saved here; when the server reports no outstanding resources,
                        // UploadCompleteJob has already removed the group from the store.
                        jobNetworkGroup = await UploadCompleteJob(jobNetworkGroup, jobNetworkItem);
                    }
                    else if (JobNetworkItem.Type.UPLOAD_RESOURCE.Equals(jobNetworkItem.type))
                    {
                        jobNetworkGroup = await UploadJobResource(jobNetworkGroup, jobNetworkItem);
                        await GetJobNetworkGroupDataSource().UpdateItem(jobNetworkGroup);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Asks the server whether the job is complete. An empty outstanding list means all data
        /// has arrived, so the local image files, the job and the group are deleted. Otherwise each
        /// outstanding image is queued again together with a new completion check. In both cases
        /// the handled item is removed from the in-memory group.
        /// </summary>
        private async Task<JobNetworkGroup> UploadCompleteJob(JobNetworkGroup jobNetworkGroup, JobNetworkItem jobNetworkItem)
        {
            var job = await GetJobDataSource().GetItem(jobNetworkItem.jobTmpID);
            var request = (CompleteJobRequest)setBaseRequestData(new CompleteJobRequest());
            request.jobTmpID = jobNetworkItem.jobTmpID;
            CompleteJobResponse resp = await Post<CompleteJobResponse>($"/completejob", request);
            if (resp.outstandingResourceTmpIDs.Count == 0)
            {
                // job is done
                //remove photos
                foreach (JobTask jobTask in job.tasks) {
                    foreach (JobImage jobImage in jobTask.images ?? new List<JobImage>()) {
                        await GetImageService().DeleteImage(jobImage);
                    }
                }
                await GetJobDataSource().RemoveItem(job);
                await GetJobNetworkGroupDataSource().RemoveItem(jobNetworkGroup);
            }
            else
            {
                AddResourceIDsToJobNetworkGroup(job, jobNetworkGroup, resp.outstandingResourceTmpIDs);
            }

            jobNetworkGroup.removeNetworkItem(jobNetworkItem.id);
            return jobNetworkGroup;
        }

        /// <summary>
        /// Uploads one image as base64 inside a JSON request, finding it through the job, task and
        /// image tmpIDs stored on the item. The item leaves the queue only when the server reports
        /// success.
        /// </summary>
        private async Task<JobNetworkGroup> UploadJobResource(JobNetworkGroup jobNetworkGroup, JobNetworkItem jobNetworkItem)
        {
            var resourceRequest = (UploadJobResourceRequest)setBaseRequestData(new UploadJobResourceRequest());
            resourceRequest.jobTmpID = jobNetworkItem.jobTmpID;
            resourceRequest.taskTmpID = jobNetworkItem.jobTaskTmpID;
            resourceRequest.tmpID = jobNetworkItem.jobImageTmpID;
            //grab the job image
            var jobImage = (await GetJobDataSource().GetItem(jobNetworkItem.jobTmpID)).GetJobTask(jobNetworkItem.jobTaskTmpID).GetJobImage(jobNetworkItem.jobImageTmpID);
            //encode it
            resourceRequest.base64Content = await GetImageService().GetBase64Image(jobImage);
            //add it to the request
            var response = await Post<UploadJobResourceResponse>($"/uploadjobresource", resourceRequest);
            if (response.success)
            {
                jobNetworkGroup.removeNetworkItem(jobNetworkItem.id);
            }
            else
            {
                throw new WebRequestException("The server did not accept " + jobNetworkItem.name);
            }
            return jobNetworkGroup;
        }

        /// <summary>
        /// Posts the whole job; the image tmpIDs the server lists as outstanding are queued before
        /// the job-data item itself is removed.
        /// </summary>
        private async Task<JobNetworkGroup> UploadJobData(JobNetworkGroup jobNetworkGroup, JobNetworkItem jobNetworkItem)
        {
            var uploadRequest = (UploadJobDataRequest)setBaseRequestData(new UploadJobDataRequest());

            var job = await GetJobDataSource().GetItem(jobNetworkItem.jobTmpID);
            uploadRequest.job = job;
            var response = await Post<UploadJobDataResponse>($"/uploadjobdata", uploadRequest);
            AddResourceIDsToJobNetworkGroup(job, jobNetworkGroup, response.outstandingResourceTmpIDs);

            jobNetworkGroup.removeNetworkItem(jobNetworkItem.id);
            return jobNetworkGroup;
        }

        /// <summary>
        /// Builds one UPLOAD_RESOURCE item per outstanding ID and one COMPLETE_UPLOAD item even
        /// when the list is empty, so a completion check follows every data upload. Example: IDs
        /// "p1" and "p2" for job "j" add "UPLOAD_p1", "UPLOAD_p2" and "COMPLETE_UPLOAD_j".
        /// </summary>
        private void AddResourceIDsToJobNetworkGroup(Job job, JobNetworkGroup jobNetworkGroup, List<string> outstandingResourceTmpIDs)
        {
            foreach (String resourcetmpid in outstandingResourceTmpIDs)
            {
                JobNetworkItem resourceJni = new JobNetworkItem();
                resourceJni.id = "UPLOAD_" + resourcetmpid;
                resourceJni.type = JobNetworkItem.Type.UPLOAD_RESOURCE;
                resourceJni.attemptCount = 0;
                resourceJni.name = "Image Upload";
                resourceJni.status = JobNetworkItem.Status.Pending;
                resourceJni.jobTmpID = job.tmpID;
                //find the photo and task
                foreach (JobTask task in job.tasks)
                {
                    foreach (JobImage jobImage in task.images ?? new List<JobImage>())
                    {
                        if (jobImage.tmpID.Equals(resourcetmpid))
                        {
                            resourceJni.jobTaskTmpID = task.tmpID;
                            break;
                        }
                    }
                }
                resourceJni.jobImageTmpID = resourcetmpid;
                jobNetworkGroup.addNetworkItem(resourceJni);
            }

            JobNetworkItem completeJni = new JobNetworkItem();
            completeJni.id = "COMPLETE_UPLOAD_" + job.tmpID;
            completeJni.type = JobNetworkItem.Type.COMPLETE_UPLOAD;
            completeJni.attemptCount = 0;
            completeJni.name = "Complete Upload";
            completeJni.status = JobNetworkItem.Status.Pending;
            completeJni.jobTmpID = job.tmpID;
            jobNetworkGroup.addNetworkItem(completeJni);
        }

        /// <summary>
        /// Because resolution is lazy, the service locator only has to be configured before the
        /// first job operation, not when the service is constructed; the two getters below follow
        /// the same pattern.
        /// </summary>
        private IDataSource<Job, String> GetJobDataSource()
        {
            if (_JobDataSource == null)
            {
                _JobDataSource = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IDataSource<Job, String>>();
            }
            return _JobDataSource;
        }
        private IDataSource<JobNetworkGroup, String> GetJobNetworkGroupDataSource()
        {
            if (_JobNetworkGroupDataSource == null)
            {
                _JobNetworkGroupDataSource = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IDataSource<JobNetworkGroup, String>>();
            }
            return _JobNetworkGroupDataSource;
        }

        private IImageService GetImageService()
        {
            if (_ImageService == null)
            {
                _ImageService = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IImageService>();
            }
            return _ImageService;
        }

    }
}
