/*
 * Exposes a job with its radio, result, configuration, tasks and status, and adds
 * isJobRetriggerable, which queries the repository again for the same job and checks it still
 * matches a fixed set of JobQueryFilter conditions. Status and ProgrammingInterface are sent as
 * integers.
 */
using System.Linq.Expressions;
using ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.CustomFilters;
using ConfigurationJob.Domain.Entities;
using HotChocolate.Resolvers;
using Microsoft.EntityFrameworkCore;
using Task = ConfigurationJob.Domain.Entities.Task;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class JobType : ObjectType<Job>
{
    protected override void Configure(IObjectTypeDescriptor<Job> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        
        // Projected even if not requested, because the isJobRetriggerable resolver needs it from
        // the parent.
        descriptor.Field(x => x.Uuid)
            .Type<NonNullType<IdType>>()
            .IsProjected();
        descriptor.Field(x => x.CreatedAt)
            .Type<NonNullType<DateTimeType>>();
        descriptor.Field(x => x.ExecutedAt)
            .Type<DateTimeType>();
        descriptor.Field(x => x.CreatedBy)
            .Type<NonNullType<StringType>>();
        descriptor.Field(x => x.Radio)
            .Type<NonNullType<RadioType>>();
        descriptor.Field(x => x.Result)
            .Type<JobResultType>();
        descriptor.Field(x => x.ConfigurationBefore)
            .Type<NonNullType<ConfigurationType>>();
        descriptor.Field(x => x.Status)
            .Type<NonNullType<IntType>>();
        descriptor.Field(x => x.Tasks)
            .Type<ListType<NonNullType<TaskObjectType>>>();
        descriptor.Field(x => x.ProgrammingInterface)
            .Type<NonNullType<IntType>>();
        // Runs with its own service scope, from which the job repository is taken.
        descriptor.Field("isJobRetriggerable")
            .UseServiceScope()
            .Type<StringType>()
            .Resolve(ResolveIsRetriggerable);
    }

    private async Task<object> ResolveIsRetriggerable(IResolverContext context)
    {
        var job = context.Parent<Job>();

        // A job without a Uuid cannot be matched, so an error object is returned instead of a
        // value.
        if (job?.Uuid == null)
        {
            return ErrorBuilder.New()
                .SetMessage("Job or Job Uuid cannot be null")
                .SetCode("NULL_REFERENCE")
                .SetExtension("details", "Cannot find job.")
                .Build();
        }
        
        // The filter is built with five flags set, and the expressions it yields are applied
        // together below.
        var expressions = new JobQueryFilter
            {
                IsErrorCodeSupported = true,
                IsLastJob = true,
                IsNotAlusLocked = true,
                IsRadioNotCodeplugModified = true,
                IsNotPerformedByWiFi = true
            }.GetExpressions();

        var jobs = (await context.Service<IJobRepositoryAsync>()
                .GetAllAsync(context.RequestAborted))
                .Where(x => x.Uuid == job.Uuid);

        // Each expression adds a Where, so they combine as AND; the result is true only if the
        // single matching job passes all of them.
        return expressions
                .Aggregate(jobs, (current, expression) => current.Where(expression))
                .Any();
    }
}
