/*
 * Exposes a job result's proxy name and non-null return code, and adds a builder extension that
 * presents JobReturnCode as a GraphQL Int.
 */
using ConfigurationJob.Domain.Entities;
using ConfigurationJob.Domain.Enums;
using HotChocolate.Execution.Configuration;
using Microsoft.Extensions.DependencyInjection;
using HotChocolate.Utilities;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class JobResultType : ObjectType<JobResult>
{
    protected override void Configure(IObjectTypeDescriptor<JobResult> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        descriptor.Field(x => x.ExecuteJobProxyName)
            .Type<StringType>();

        descriptor.Field(x => x.ReturnCode)
            .Type<NonNullType<IntType>>();
    }
}

public static class JobResultCodeConverterExtensions
{
    public static IRequestExecutorBuilder AddJobResultCodeConverter(this IRequestExecutorBuilder builder)
    {
        // Both converters cast by the enum's numeric value, so a code stored as 2 reaches clients
        // as 2 and an incoming 2 maps back to the same member.
        return
            builder
                .BindRuntimeType<JobReturnCode, IntType>()
                .AddTypeConverter<JobReturnCode, int>(x => (int)x)
                .AddTypeConverter<int, JobReturnCode>(x => (JobReturnCode)x);
    }
}
