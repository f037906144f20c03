using System.Linq.Expressions;
using ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.CustomFilters;
using ConfigurationJob.Domain.Entities;
using ConfigurationJob.Domain.Enums;
using ConfigurationJob.Infrastructure.Common;
using ConfigurationJob.Infrastructure.DAO;

namespace ConfigurationJob.Infrastructure.Helpers;

/// <summary>
/// The restart rules of JobUuidValidator said on the stored records, so EF runs them in one query.
/// The device columns are read as GeneralProfile maps them: LockId is the AlusLockStatus, and only
/// a CodeplugModified of 1 means modified.
/// </summary>
public static class RetriggerJobRules
{
    private static readonly JobStatus[] FailedStatuses = [JobStatus.JOB_STATUS_FAILED, JobStatus.JOB_STATUS_FAILED_TO_INITIALIZE];

    /// <summary>
    /// Jobs listed as restart candidates: the failed ones, including those that failed to
    /// initialize.
    /// </summary>
    public static Expression<Func<JobInfo, bool>> IsVisibleInRetriggerJobs(ApplicationDbContext dbContext)
    {
        return job => FailedStatuses.Contains(job.JobStatus);
    }

    /// <summary>
    /// Visible jobs that pass every other check of JobUuidValidator.
    /// </summary>
    public static Expression<Func<JobInfo, bool>> IsEligibleForRetriggerAction(ApplicationDbContext dbContext)
    {
        var notSupportedCodes = JobQueryFilter.ErrorCodesNotSupportedByTheRetriggeringMechanism;

        return job => FailedStatuses.Contains(job.JobStatus)
                      && (job.ReturncodeInfo == null || !notSupportedCodes.Contains(job.ReturncodeInfo.ReturnCode))
                      && job.Device.LastJobUuid == job.JobUuid
                      && !dbContext.Set<OtapJob>().Any(otapJob => otapJob.JobInfoUuid == job.JobUuid)
                      && job.Device.LockId != (int)AlusLockStatus.Alus
                      && job.Device.CodeplugModified != 1
                      && (job.ReturncodeInfo == null
                          || (job.ExecuteJobProxyName != null && job.ExecuteJobProxyName != string.Empty));
    }
}
