/*
 * Maps the ProgrammingInterface enum to a GraphQL Int, with converters that cast to and from its
 * numeric value so input and output round-trip, matching the Int declared for the job's
 * ProgrammingInterface field.
 */
using ConfigurationJob.Domain.Entities;
using HotChocolate.Types;
using HotChocolate.Utilities;
using Microsoft.Extensions.DependencyInjection;
using HotChocolate.Execution.Configuration;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public static class ProgrammingInterfaceTypeConverterExtensions
{
    public static IRequestExecutorBuilder AddProgrammingInterfaceTypeConverter(this IRequestExecutorBuilder builder)
    {
        return
            builder
                .BindRuntimeType<ProgrammingInterface, IntType>()
                .AddTypeConverter<ProgrammingInterface, int>(x => (int)x)
                .AddTypeConverter<int, ProgrammingInterface>(x => (ProgrammingInterface)x);
    }
}
