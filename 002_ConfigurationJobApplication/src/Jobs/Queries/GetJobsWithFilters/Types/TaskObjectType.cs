/*
 * Exposes a job task's action type and non-null operation order; the Task alias keeps this domain
 * entity apart from System.Threading.Tasks.Task.
 */
using ConfigurationJob.Domain.Entities;
using Task = ConfigurationJob.Domain.Entities.Task;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class TaskObjectType : ObjectType<Task>
{
    protected override void Configure(IObjectTypeDescriptor<Task> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        descriptor.Field(x => x.TaskActionType);
        descriptor.Field(x => x.TaskOperationOrder)
            .Type<NonNullType<IntType>>();
    }
}
