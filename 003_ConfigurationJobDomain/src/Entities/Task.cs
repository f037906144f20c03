/*
 * One step of a job; TaskInfos may be null, which Job.CreateTaskInfos treats as empty.
 */
using ConfigurationJob.Domain.Common;
using ConfigurationJob.Domain.Enums;

namespace ConfigurationJob.Domain.Entities;

public class Task : BaseEntity
{
    public TaskType TaskActionType { get; init; }
    public int TaskOperationOrder { get; init; }
    public ICollection<TaskInfo> TaskInfos { get; init; }
}
