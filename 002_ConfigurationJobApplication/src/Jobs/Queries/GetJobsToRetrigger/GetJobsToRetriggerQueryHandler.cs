/*
 * Answers GetJobsToRetriggerQuery by passing its folder list and cancellation token straight to
 * the repository's GetJobsToRetrigger. It adds no filtering or mapping of its own, and a null
 * InFolders is passed on unchanged.
 */
using ConfigurationJob.Application.Common.Queries;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsToRetrigger;

public class GetJobsToRetriggerQueryHandler : IQueryHandler<GetJobsToRetriggerQuery, List<RetriggerJobResult>>
{
    private readonly IJobRepositoryAsync _jobRepositoryAsync;

    public GetJobsToRetriggerQueryHandler(IJobRepositoryAsync jobRepositoryAsync)
    {
        _jobRepositoryAsync = jobRepositoryAsync;
    }

    public async Task<List<RetriggerJobResult>> Handle(GetJobsToRetriggerQuery request, CancellationToken cancellationToken)
    {
        return await _jobRepositoryAsync.GetJobsToRetrigger(request.InFolders, cancellationToken);
    }
}
