/*
 * Records a radio's most recent connection; LastConnectDate stays null until a value is set.
 */
using ConfigurationJob.Domain.Common;

namespace ConfigurationJob.Domain.Entities;

public class Connection : BaseEntity
{
    public DateTime? LastConnectDate { get; init; }
    public string LastConnectProxyName { get; init; }
    public Radio Radio { get; init; }
    public string ConnectionValue { get; init; }
}
