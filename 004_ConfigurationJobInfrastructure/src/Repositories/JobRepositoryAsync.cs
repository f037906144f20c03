/*
 * Stores and reads jobs, using AutoMapper to convert between the domain Job and the stored
 * JobInfo, and builds the list of failed jobs that can be retriggered. Adding a job also writes
 * the new job's uuid onto its device. GetJobsToRetrigger runs in stages: it loads the failed jobs
 * that pass the visibility rule, keeps those whose device agency uuid is among the requested
 * folders, fetches those folders' paths from the folder repository, loads the uuids that pass the
 * eligibility rule, and merges all of it into the results. Each stage logs its start, its end and
 * the elapsed milliseconds.
 */
using AutoMapper;
using MediatR;
using ConfigurationJob.Infrastructure.Common;
using ConfigurationJob.Infrastructure.DAO;
using Microsoft.EntityFrameworkCore;
using ConfigurationJob.Domain.Entities;
using System.Linq;
using ConfigurationJob.Application.Jobs;
using ConfigurationJob.Application.Jobs.Queries.GetJobsToRetrigger;
using ConfigurationJob.Infrastructure.Helpers;
using ConfigurationJob.Application.Jobs.Commands;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace ConfigurationJob.Infrastructure.Repositories
{
    public class JobRepositoryAsync : GenericRepositoryAsync<JobInfo>, IJobRepositoryAsync
    {
        /// <summary>
        /// The same context handed to the base class; the retrigger rule expressions are built from
        /// it.
        /// </summary>
        private readonly ApplicationDbContext _dbContext;
        private readonly IMapper _mapper;
        private readonly IFolderRepositoryAsync _folderRepositoryAsync;
        private readonly ILogger<JobRepositoryAsync> _logger;

        public JobRepositoryAsync(ApplicationDbContext dbContext, IMapper mapper, IFolderRepositoryAsync folderRepositoryAsync, ILogger<JobRepositoryAsync> logger) : base(dbContext)
        {
            _dbContext = dbContext;
            _mapper = mapper;
            _folderRepositoryAsync = folderRepositoryAsync;
            _logger = logger;
        }

        public async Task<IQueryable<Job>> GetAllAsync(CancellationToken cancellationToken)
        {
            var data = await InternalGetAllAsync(cancellationToken);
            // ProjectTo keeps the result an IQueryable, so filters that callers add later still
            // run in the database.
            return _mapper.ProjectTo<Job>(data);
        }

        public async ValueTask<Job> AddAsync(Job newJob, CancellationToken cancellationToken)
        {
            JobInfo jobInfo = _mapper.Map<JobInfo>(newJob);

            // The mapped device is marked before the job is added, and the same reference is kept
            // so that, after the insert, its LastJobUuid can be set from the stored job's JobUuid
            // and saved through InternalUpdateOneField.
            MarkAsUnmodified(jobInfo.Device);

            var deviceToUpdate = jobInfo.Device;

            var addedJob = await InternalAddAsync(jobInfo, cancellationToken);

            deviceToUpdate.LastJobUuid = addedJob.JobUuid;
            InternalUpdateOneField(deviceToUpdate);

            return _mapper.Map<Job>(addedJob);
        }

        public async Task<IQueryable<Job>> GetJobsById(ICollection<string> idList, CancellationToken cancellationToken)
        {
            // EF translates idList.Contains into an IN filter, so an empty list matches no jobs.
            var data = await InternalGetAllAsyncFiltered(x => idList.Contains(x.JobUuid), cancellationToken);
            return _mapper.ProjectTo<Job>(data);
        }

        public async Task<JobDataRequiredForResponse> GetDataRequiredForResponse(string uuid, CancellationToken cancellationToken)
        {
            var jobs = await GetAllAsync(cancellationToken);

            // First throws InvalidOperationException when no job has this uuid.
            return jobs.Where(x => x.Uuid.Equals(uuid))
                       .Select(x => new JobDataRequiredForResponse { Tei = x.Radio.Tei, DeviceName = x.Radio.Name })
                       .First();
        }

        /// <summary>
        /// Holds only the columns the retrigger list needs. FolderUuid is filled from the device's
        /// AgencyUuid, and the query replaces null radio name, radio id and model type name with
        /// empty strings.
        /// </summary>
        private sealed record FailedJobDetails(
            string? FolderUuid,
            string Uuid,
            DateTime? ExecutedAt,
            string? ExecuteJobProxyName,
            string? RadioName, string RadioTei,
            string? FamilyTypeName,
            string? SerialNumber);

        /// <summary>
        /// Gets jobs that are eligible for retriggering based on various criteria
        /// </summary>
        /// <param name="folders">Collection of folders to filter jobs by (null or empty yields no jobs)</param>
        /// <returns>List of jobs to retrigger with their details</returns>
        public async Task<List<RetriggerJobResult>> GetJobsToRetrigger(
            IEnumerable<string>? folders,
            CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            _logger.LogInformation("[{Time}] Start GetJobsToRetrigger", DateTime.UtcNow);

            // A null or empty folder list returns an empty result before any database query runs.
            if (folders == null || !folders.Any())
            {
                _logger.LogInformation("[{Time}] No folders provided to GetJobsToRetrigger.", DateTime.UtcNow);
                return new List<RetriggerJobResult>();
            }

            List<FailedJobDetails> failedJobs = await GetFailedJobsWithDetails(cancellationToken);

            // Jobs whose FolderUuid is null are always dropped here, even when their other fields
            // match.
            failedJobs = FilterJobsByFolders(failedJobs, folders);

            Dictionary<string, string> folderPaths = await GetFolderPathsForJobs(failedJobs, cancellationToken);

            // This set covers every job that passes the eligibility rule, not only the filtered
            // failed jobs, so it is used only for membership checks.
            HashSet<string> retriggerableUuids = await GetRetriggerableJobUuids(cancellationToken);

            // Each remaining failed job gives exactly one result, in the order the query returned
            // it.
            var result = failedJobs.Select(job => MapToRetriggerJobResult(job, folderPaths, retriggerableUuids)).ToList();

            stopwatch.Stop();
            _logger.LogInformation("[{Time}] End GetJobsToRetrigger (elapsed: {Elapsed} ms)", DateTime.UtcNow, stopwatch.ElapsedMilliseconds);

            return result;
        }

        private static RetriggerJobResult MapToRetriggerJobResult(
            FailedJobDetails job,
            Dictionary<string, string> folderPaths,
            HashSet<string> retriggerableUuids)
        {
            // FolderFullPath falls back to an empty string when the job has no folder uuid or the
            // folder repository returned no path for it. For example, a job with uuid "j1" gets
            // IsJobRetriggerable true only if "j1" is in retriggerableUuids.
            return new RetriggerJobResult
            {
                Uuid = job.Uuid,
                ExecutedAt = job.ExecutedAt,
                ExecuteJobProxyName = job.ExecuteJobProxyName,
                RadioName = job.RadioName,
                RadioTei = job.RadioTei,
                FamilyTypeName = job.FamilyTypeName,
                SerialNumber = job.SerialNumber,
                FolderFullPath = !string.IsNullOrEmpty(job.FolderUuid) && folderPaths.TryGetValue(job.FolderUuid, out var path)
                    ? path
                    : string.Empty,
                IsJobRetriggerable = !string.IsNullOrEmpty(job.Uuid) && retriggerableUuids.Contains(job.Uuid)
            };
        }

        private async Task<List<FailedJobDetails>> GetFailedJobsWithDetails(CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            _logger.LogInformation("[{Time}] Start GetFailedJobsWithDetails", DateTime.UtcNow);

            // The projection into FailedJobDetails runs in SQL, and AsNoTracking skips change
            // tracking because nothing is saved.
            var result = await DbSet
                .Where(RetriggerJobRules.IsVisibleInRetriggerJobs(_dbContext))
                .Select(job => new FailedJobDetails(
                    job.Device.AgencyUuid,
                    job.JobUuid,
                    job.ExecutedDate,
                    job.ExecuteJobProxyName,
                    job.Device.DeviceName ?? string.Empty,
                    job.Device.DeviceId ?? string.Empty,
                    job.Device.ItmModelType.ItmModelTypeName ?? string.Empty,
                    job.Device.SerialNumber
                ))
                .AsNoTracking()
                .ToListAsync(cancellationToken);

            stopwatch.Stop();
            _logger.LogInformation("[{Time}] End GetFailedJobsWithDetails (elapsed: {Elapsed} ms)", DateTime.UtcNow, stopwatch.ElapsedMilliseconds);

            return result;
        }

        private static List<FailedJobDetails> FilterJobsByFolders(List<FailedJobDetails> jobs, IEnumerable<string> folders)
        {
            // GetJobsToRetrigger has already returned for a null list, so this check only matters
            // for other callers.
            if (folders == null)
                return jobs;

            // The HashSet makes each membership check cheap and merges duplicate folder ids.
            var folderSet = new HashSet<string>(folders);
            return jobs.Where(job => job.FolderUuid != null && folderSet.Contains(job.FolderUuid)).ToList();
        }

        private async Task<Dictionary<string, string>> GetFolderPathsForJobs(
            List<FailedJobDetails> jobs,
            CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            _logger.LogInformation("[{Time}] Start GetFolderPathsForJobs", DateTime.UtcNow);

            // Null and empty folder ids are removed and duplicates are merged, so each folder is
            // requested once; for example, three jobs in folders "f1", "f1" and null give the list
            // ["f1"].
            var folderUuids = jobs
                .Select(job => job.FolderUuid)
                .Where(uuid => !string.IsNullOrEmpty(uuid))
                .Distinct()
                .ToList();

            Dictionary<string, string> result;
            // When no job has a folder id, the folder repository is not called at all.
            if (folderUuids.Count == 0)
            {
                result = new Dictionary<string, string>();
            }
            else
            {
                result = await _folderRepositoryAsync.GetFoldersPaths(folderUuids, cancellationToken);
            }
            stopwatch.Stop();
            _logger.LogInformation("[{Time}] End GetFolderPathsForJobs (elapsed: {Elapsed} ms)", DateTime.UtcNow, stopwatch.ElapsedMilliseconds);
            return result;
        }

        private async Task<HashSet<string>> GetRetriggerableJobUuids(CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            _logger.LogInformation("[{Time}] Start GetRetriggerableJobUuids", DateTime.UtcNow);

            // Only the uuid column is read. The list is then copied into a HashSet, where
            // duplicate uuids collapse into one entry.
            var retriggerableUuids = await DbSet
                        .Where(RetriggerJobRules.IsEligibleForRetriggerAction(_dbContext))
                        .Select(job => job.JobUuid) 
                        .ToListAsync(cancellationToken);

            stopwatch.Stop();
            _logger.LogInformation("[{Time}] End GetRetriggerableJobUuids (elapsed: {Elapsed} ms)", DateTime.UtcNow, stopwatch.ElapsedMilliseconds);

            var hashSet = new HashSet<string>();
            foreach (var uuid in retriggerableUuids)
            {
                hashSet.Add(uuid);
            }
            return hashSet;
        }
    }
}
