/*
 * Presents the TaskType enum to the schema as a GraphQL Int, converting each value to and from its
 * underlying number by cast, so a member with value 1 is sent as 1.
 */
using HotChocolate.Execution.Configuration;
using HotChocolate.Types;
using HotChocolate.Utilities;
using ConfigurationJob.Domain.Enums;
using Microsoft.Extensions.DependencyInjection;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public static class TaskActionTypeConverterExtensions
{
    public static IRequestExecutorBuilder AddTaskActionTypeConverter(this IRequestExecutorBuilder builder)
    {
        return
            builder
                .BindRuntimeType<TaskType, IntType>()
                .AddTypeConverter<TaskType, int>(x => (int)x)
                .AddTypeConverter<int, TaskType>(x => (TaskType)x);
    }
}
