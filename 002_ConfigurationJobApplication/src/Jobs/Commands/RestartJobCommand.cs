/*
 * Defines the restart request and validates the job UUIDs it carries. RestartJobCommand holds the
 * UUIDs and the requesting user, and its response wraps a list of ReturnInfo. JobUuidValidator
 * checks one UUID string against stored jobs: it first requires the UUID to be non-empty and to
 * exist, then runs a set of eligibility checks on that job. Each check calls
 * IJobRepositoryAsync.GetAllAsync again and filters by UUID in memory.
 */
using ConfigurationJob.Application.Common.Commands;
using ConfigurationJob.Application.Common.Responses;
using ConfigurationJob.Domain.Entities;
using ConfigurationJob.Domain.Enums;
using FluentValidation;

namespace ConfigurationJob.Application.Jobs.Commands
{
    /// <summary>
    /// Holds two response values; required plus init means the object initializer must set both,
    /// and they cannot change afterwards.
    /// </summary>
    public class JobDataRequiredForResponse
    {
        // required by the Code Analyzer, even if never instantiated directly
        public JobDataRequiredForResponse() { }
        public required string DeviceName { get; init; }
        public required string Tei{ get; init; }
    }

    public class JobUuidValidator : AbstractValidator<string>
    {
        private readonly IJobRepositoryAsync _jobRepositoryAsync;

        public JobUuidValidator(IJobRepositoryAsync jobRepositoryAsync)
        {
            _jobRepositoryAsync = jobRepositoryAsync;

            // Cascade Stop ends this outer chain at the first failure, so an empty UUID skips the
            // lookup and an unknown UUID skips all the child checks.
            RuleFor(v=>v)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage(ValidationStatus.JobUuidShouldNotBeEmpty)
                .MustAsync(JobExists)
                .WithMessage(ValidationStatus.JobNotExists)
                .ChildRules(job =>
                {
                    // No Cascade is set here, so these checks follow the default cascade mode
                    // rather than the outer Stop, and one UUID can collect several messages.
                    job.RuleFor(j => j)
                        .MustAsync(IsJobFailed)
                        .WithMessage(ValidationStatus.JobStatusIsNotFailed)
                        .MustAsync(IsLastJobOnDevice)
                        .WithMessage(ValidationStatus.JobIsNotTheLatestOnDevice)
                        .MustAsync(IsJobErrorCodesSupportedByTheRetriggeringMechanism)
                        .WithMessage(ValidationStatus.JobErrorCodeIsNotSupportedByRetriggerMechanism)
                        .MustAsync(IsNotOtapJob)
                        .WithMessage(ValidationStatus.JobIsOtapJob)
                        .MustAsync(IsJobRadioStatusNotAlusLocked)
                        .WithMessage(ValidationStatus.JobRadioIsAlusLocked)
                        .MustAsync(IsJobNotPerformedByWiFi)
                        .WithMessage(ValidationStatus.JobIsOtapJob)
                        .MustAsync(IsJobRadioStatusNotCodeplugModified)
                        .WithMessage(ValidationStatus.JobRadioIsCodplugModified);
                });
        }

        /// <summary>
        /// Any over the filtered set is false when no job has the UUID, and true if any job with
        /// that UUID has no OTAP job UUID.
        /// </summary>
        private async Task<bool> IsNotOtapJob(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(j => j.OtapJobUuid == null);
        }

        private async Task<bool> IsLastJobOnDevice(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(j => j.Radio.LastJobUuid.Equals(j.Uuid));
        }

        /// <summary>
        /// Counts both FAILED and FAILED_TO_INITIALIZE as failed.
        /// </summary>
        private async Task<bool> IsJobFailed(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(j => j.Status == JobStatus.JOB_STATUS_FAILED || j.Status == JobStatus.JOB_STATUS_FAILED_TO_INITIALIZE);
        }

        private async Task<bool> JobExists(string uuid, CancellationToken cancellationToken)
        {
            var jobs = await _jobRepositoryAsync.GetAllAsync(cancellationToken);
            return jobs.Any(j => j.Uuid.Equals(uuid));
        }

        /// <summary>
        /// Reads the shared list in JobQueryFilter, so editing that list changes both this check
        /// and the query filter.
        /// </summary>
        private async Task<bool> IsJobErrorCodesSupportedByTheRetriggeringMechanism(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(x => !Queries.GetJobsWithFilters.CustomFilters.JobQueryFilter.ErrorCodesNotSupportedByTheRetriggeringMechanism.Contains(x.Result.ReturnCode));
        }

        private async Task<bool> IsJobRadioStatusNotAlusLocked(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(j => j.Radio.AlusLockStatus != AlusLockStatus.Alus);
        }

        private async Task<bool> IsJobRadioStatusNotCodeplugModified(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(j => !j.Radio.CodeplugModified);
        }

        /// <summary>
        /// Passes when the job's result has no UUID, or names a proxy that is not null or empty;
        /// this is the same test as JobQueryFilter.GetIsNotPerformedByWiFiFilter.
        /// </summary>
        private async Task<bool> IsJobNotPerformedByWiFi(string uuid, CancellationToken cancellationToken)
        {
            return (await _jobRepositoryAsync.GetAllAsync(cancellationToken)).Where(x => x.Uuid.Equals(uuid)).Any(j => j.Result.Uuid == null || (j.Result.ExecuteJobProxyName != null && j.Result.ExecuteJobProxyName != string.Empty));
        }
    }

    /// <summary>
    /// Restart request for a batch of job UUIDs, made on behalf of User.
    /// </summary>
    public class RestartJobCommand : ICommand<BaseResponse<List<ReturnInfo>>>
    {
        public required ICollection<string> JobUuidList { get; set; }
        public required string User { get; set; }
     }
}
