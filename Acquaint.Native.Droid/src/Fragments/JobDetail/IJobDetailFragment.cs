/*
 * Contract for job-detail fragments that receive a Job through SetPropertyJob.
 */
using Acquaint.Models.Job;

namespace Acquaint.Native.Droid.Fragments.JobDetail
{
    public interface IJobDetailFragment
    {
        void SetPropertyJob(Job propertyJob);
    }

}
