/*
 * Base for entities that carry domain events; NotMapped keeps the event list out of the table
 * mapping.
 */
using ConfigurationJob.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace ConfigurationJob.Infrastructure.Common;

public abstract class BaseDao
{
    [NotMapped] public ICollection<BaseEvent> DomainEvents { get; init; } = [];

    public void ClearDomainEvents()
    {
        DomainEvents.Clear();
    }
}
