/*
 * Base class for repositories over one DAO type, wrapping the EF Core DbSet of an
 * ApplicationDbContext in protected async helpers for lookup, add, update, delete and queries.
 * Add, update and delete only change the context's tracking state; nothing here calls SaveChanges,
 * so changes reach the database when the context is saved elsewhere. Two Device helpers attach a
 * detached device if needed and set whether its LastJobUuid counts as modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using ConfigurationJob.Application.Common.Exceptions;
using ConfigurationJob.Infrastructure.DAO;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Data;

namespace ConfigurationJob.Infrastructure.Common;

public abstract class GenericRepositoryAsync<TDao> where TDao : BaseDao
{
    private readonly ApplicationDbContext _dbContext;
    protected readonly DbSet<TDao> DbSet;

    protected GenericRepositoryAsync(ApplicationDbContext dbContext)
    {
        _dbContext = dbContext;
        DbSet = _dbContext.Set<TDao>();
    }

    protected virtual async ValueTask<TDao> InternalGetByIdAsync(object id, CancellationToken cancellationToken)
    {
        // FindAsync returns an instance already tracked by the context when there is one, queries
        // otherwise, and yields null when no row has that key.
        return await DbSet.FindAsync(new[] { id }, cancellationToken);
    }

    protected virtual async ValueTask<TDao> InternalAddAsync(TDao entity, CancellationToken cancellationToken)
    {
        return (await DbSet.AddAsync(entity, cancellationToken)).Entity;
    }

    protected virtual async ValueTask<TDao> InternalUpdateAsync(TDao entity, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // Setting Modified attaches a detached entity and flags all its properties, so the next
        // save writes every mapped column.
        _dbContext.Entry(entity).State = EntityState.Modified;

        return await ValueTask.FromResult(DbSet.Update(entity).Entity);
    }

    protected virtual async ValueTask<TDao> InternalDeleteAsync(TDao entity, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        return await ValueTask.FromResult(DbSet.Remove(entity).Entity);
    }

    protected virtual async ValueTask<IQueryable<TDao>> InternalGetAllAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Returns the unfiltered DbSet as a query; nothing runs against the database until the
        // caller enumerates it.
        return await ValueTask.FromResult(DbSet);
    }

    protected async ValueTask<IReadOnlyList<TDao>> InternalGetAllAsync(Expression<Func<TDao, bool>> predicate, CancellationToken cancellationToken)
    {
        // Runs the query immediately and buffers the matching rows into a list.
        return await DbSet.Where(predicate).ToListAsync(cancellationToken);
    }

    protected async ValueTask<IQueryable<TDao>> InternalGetAllAsyncFiltered(Expression<Func<TDao, bool>> predicate, CancellationToken cancellationToken)
    {
        // Deferred: the filter is composed into the query and runs only when the caller enumerates
        // it.
        return await ValueTask.FromResult(DbSet.Where(predicate));
    }

    public virtual async ValueTask<int> GetNumberOfRecordsAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return await DbSet.CountAsync(cancellationToken);
    }

    /// <summary>
    /// When the device is detached it is attached as Unchanged, so flagging LastJobUuid afterwards
    /// makes the next save update only that column.
    /// </summary>
    protected virtual void InternalUpdateOneField(Device entity)
    {
        EntityEntry<Device> entry = _dbContext.Entry(entity);
        if (entry.State == EntityState.Detached)
        {
            // Looks for another tracked instance with the same DeviceUuid; if one exists, a
            // DataException is thrown rather than attaching a second copy.
            var attachedEntity = _dbContext.Set<Device>().Local.FirstOrDefault(e => e.DeviceUuid == entity.DeviceUuid);

            if (attachedEntity != null)
            {
                throw new DataException("Job for radio already added");
            }
            else
            {
                _dbContext.Attach(entity);
            }
        }
        // Změna pouze modifikovatelných polí přímo na trackované entitě
        entry.Property(x => x.LastJobUuid).IsModified = true;
    }

    protected virtual void MarkAsUnmodified(Device entity)
    {
        EntityEntry<Device> entry = _dbContext.Entry(entity);
        if (entry.State == EntityState.Detached)
        {
            var attachedEntity = _dbContext.Set<Device>().Local.FirstOrDefault(e => e.DeviceUuid == entity.DeviceUuid);

            if (attachedEntity != null)
            {
                throw new DataException("Job for radio already added");
            }
            else
            {
                _dbContext.Attach(entity);
            }
        }
        // Clearing the flag leaves LastJobUuid out of the update this device gets on the next
        // save.
        entry.Property(x => x.LastJobUuid).IsModified = false;
    }
}
