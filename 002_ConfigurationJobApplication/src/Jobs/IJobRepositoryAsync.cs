using ConfigurationJob.Application.Jobs.Commands;
using ConfigurationJob.Application.Jobs.Queries.GetJobsToRetrigger;
using ConfigurationJob.Domain.Entities;

namespace ConfigurationJob.Application.Jobs;

public interface IJobRepositoryAsync
{
    Task<IQueryable<Job>> GetAllAsync(CancellationToken cancellationToken);

    ValueTask<Job> AddAsync(Job newJob, CancellationToken cancellationToken);

    Task<IQueryable<Job>> GetJobsById(ICollection<string> idList, CancellationToken cancellationToken);

    Task<JobDataRequiredForResponse> GetDataRequiredForResponse(string uuid, CancellationToken cancellationToken);

    /// <summary>
    /// folders may be null. Over the API, null, empty or unknown folders all give an empty list.
    /// </summary>
    Task<List<RetriggerJobResult>> GetJobsToRetrigger(IEnumerable<string>? folders, CancellationToken cancellationToken);
}
