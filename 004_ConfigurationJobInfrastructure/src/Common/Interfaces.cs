/*
 * Contracts that link the change tracker to the event dispatcher, and the dispatcher to the unit
 * of work that calls it before saving.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ConfigurationJob.Domain.Common;
namespace ConfigurationJob.Infrastructure.Common
{
    public interface IChangeTrackerFacade
    {
        IEnumerable<BaseDao> GetTrackedEntities();
    }

    public interface IDomainEventsDispatcher
    {
        ValueTask DispatchEventsAsync(CancellationToken cancellationToken);
    }
}
