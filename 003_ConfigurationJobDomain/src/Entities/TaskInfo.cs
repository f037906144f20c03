/*
 * An ordered parameter/value pair for a task; all three members must be set in the object
 * initializer.
 */
using ConfigurationJob.Domain.Common;

namespace ConfigurationJob.Domain.Entities;

public class TaskInfo : BaseEntity
{
    public required int TaskInfoOperationOrder { get; init; }
    public required string Parameter { get; init; }
    public required string Value { get; init; }
}
