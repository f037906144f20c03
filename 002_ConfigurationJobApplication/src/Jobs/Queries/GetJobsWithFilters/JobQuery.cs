/*
 * Builds the jobs query as an untracked queryable, narrowed by each expression the optional filter
 * yields.
 */
using ConfigurationJob.Application.Common;
using ConfigurationJob.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters;

public class JobQuery
{
    public async Task<IQueryable<Job>> GetJobsAsync([Service] IJobRepositoryAsync jobRepositoryAsync, IQueryFilter<Job>? filter, CancellationToken cancellationToken)
    {
        // With a null filter the list is empty and every job is returned.
        var expressions = filter?.GetExpressions() ?? [];
        return expressions.Aggregate(await jobRepositoryAsync.GetAllAsync(cancellationToken), (current, expression) => current.Where(expression)).AsNoTracking();
    }
}
