/*
 * Lets JobStatus appear in the schema as a GraphQL Int, casting to and from its underlying numeric
 * value in both directions; call it on the request executor builder during setup.
 */
using ConfigurationJob.Domain.Enums;
using HotChocolate.Execution.Configuration;
using Microsoft.Extensions.DependencyInjection;
using HotChocolate.Types;
using HotChocolate.Utilities;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public static class JobStatusTypeConverterExtensions
{
    public static IRequestExecutorBuilder AddJobStatusTypeConverter(this IRequestExecutorBuilder builder)
    {
        return
            builder
                .BindRuntimeType<JobStatus, IntType>()
                .AddTypeConverter<JobStatus, int>(x => (int)x)
                .AddTypeConverter<int, JobStatus>(x => (JobStatus)x);
    }
}
