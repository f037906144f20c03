/*
 * Registers GetJobsAsync as the jobs field: a list of non-null jobs, with projection and filtering
 * middleware and a custom filter argument.
 */
using ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.CustomFilters;
using ConfigurationJob.Domain.Entities;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class JobQueryType : ObjectType<JobQuery>
{
    protected override void Configure(IObjectTypeDescriptor<JobQuery> descriptor)
    {
        // The default! arguments only identify the method here; they are not passed to it.
        descriptor.Field(t => t.GetJobsAsync(default!, default!, default!))
            .UseProjection()
            .UseFiltering()
            .Argument("filter", a => a.Type<IsJobRetriggerableFilterInputType>())
            .Type<ListType<NonNullType<JobType>>>();
    }
}
