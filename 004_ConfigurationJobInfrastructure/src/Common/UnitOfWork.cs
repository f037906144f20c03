/*
 * Commits pending work by first publishing all queued domain events, then saving the context and
 * returning the number of state entries written.
 */
using System.Threading.Tasks;
using System.Threading;
using ConfigurationJob.Application.Common.Commands;

namespace ConfigurationJob.Infrastructure.Common;

public class UnitOfWork : IUnitOfWork
{
    private ApplicationDbContext _applicationDbContext;
    private IDomainEventsDispatcher _domainEventsDispatcher;
    public UnitOfWork(ApplicationDbContext applicationDbContext, IDomainEventsDispatcher domainEventsDispatcher)
    {
        _applicationDbContext = applicationDbContext;
        _domainEventsDispatcher = domainEventsDispatcher;
    }
    public async ValueTask<int> CommitAsync(CancellationToken cancellationToken)
    {
        // Events go out before saving, so changes that handlers make through the same context are
        // saved too; if publishing throws, the save is never reached.
        await _domainEventsDispatcher.DispatchEventsAsync(cancellationToken);
        return await _applicationDbContext.SaveChangesAsync(cancellationToken); 
    }
}
