/*
 * Yields the tracked entities that derive from BaseDao; the Select is lazy and is re-read on each
 * enumeration.
 */
namespace ConfigurationJob.Infrastructure.Common;

public class ChangeTrackerFacade(ApplicationDbContext dbContext) : IChangeTrackerFacade
{
    public IEnumerable<BaseDao> GetTrackedEntities()
    {
        return dbContext.ChangeTracker.Entries<BaseDao>().Select(x => x.Entity);
    }
}
