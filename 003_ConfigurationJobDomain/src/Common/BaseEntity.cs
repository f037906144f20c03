/*
 * Gives entities an init-only Uuid and a private list of domain events, which are MediatR
 * notifications that callers add, remove or clear.
 */
using MediatR;

namespace ConfigurationJob.Domain.Common;

public abstract class BaseEntity
{
    public string Uuid { get; init; }

    /// <summary>
    /// AsReadOnly wraps the live list, so events added later still show through this view.
    /// </summary>
    public IReadOnlyCollection<BaseEvent> DomainEvents => _domainEvents.AsReadOnly();

    public void AddDomainEvent(BaseEvent domainEvent)
    {
        _domainEvents.Add(domainEvent);
    }

    public void RemoveDomainEvent(BaseEvent domainEvent)
    {
        _domainEvents.Remove(domainEvent);
    }

    public void ClearDomainEvents()
    {
        _domainEvents.Clear();
    }

    private readonly List<BaseEvent> _domainEvents = new();
}

public abstract class BaseEvent : INotification
{
}
