/*
 * The outcome of a job run; ReturnCodeDate is not nullable, so an unset value is
 * DateTime.MinValue.
 */
using ConfigurationJob.Domain.Common;
using ConfigurationJob.Domain.Enums;

namespace ConfigurationJob.Domain.Entities;

public class JobResult : BaseEntity
{
    public int ReturnSource { get; init; }
    public JobReturnCode ReturnCode { get; init; }
    public DateTime ReturnCodeDate { get; init; }
    public string ExecuteJobProxyName { get; init; }
}
