/*
 * Collects the domain events from every tracked entity that has any and clears them from those
 * entities. It then publishes each event through MediatR concurrently, waiting until all publishes
 * finish or the token is cancelled.
 */
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using MediatR;
using ConfigurationJob.Domain.Common;
using ConfigurationJob.Application.Common.Exceptions;
namespace ConfigurationJob.Infrastructure.Common;

public class DomainEventsDispatcher : IDomainEventsDispatcher
{
    private readonly IMediator _mediator;
    private readonly IChangeTrackerFacade changeTrackerFacade;
    public DomainEventsDispatcher(IMediator mediator, IChangeTrackerFacade changeTrackerFacade)
    {
        _mediator = mediator;
        this.changeTrackerFacade = changeTrackerFacade;
    }

    public async ValueTask DispatchEventsAsync(CancellationToken cancellationToken)
    {
        var entities = changeTrackerFacade.GetTrackedEntities()
                .Where(x => x.DomainEvents != null && x.DomainEvents.Any()).ToList();

        var domainEvents = entities
            .SelectMany(x => x.DomainEvents)
            .ToList();

        // The events were already copied into their own list, so clearing the entities here does
        // not empty what gets published. The token only cancels the wait; Publish itself is not
        // given it.
        entities.ForEach(entity => entity.ClearDomainEvents());
        await Task.WhenAll(domainEvents.Select(async (domainEvent) =>
        {
            await _mediator.Publish(domainEvent);
        })).WaitAsync(cancellationToken);
    }
}
