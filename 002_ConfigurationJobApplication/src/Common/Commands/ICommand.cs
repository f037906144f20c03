using MediatR;

namespace ConfigurationJob.Application.Common.Commands;

/// <summary>
/// A request that changes state; UnitOfWorkCommandHandlerBehavior commits after its handler.
/// </summary>
public interface ICommand<out TResult> : IRequest<TResult>
{
}

public interface ICommandHandler<in TCommand, TResult> : IRequestHandler<TCommand, TResult>
    where TCommand : ICommand<TResult>
{
}

/// <summary>
/// Saves everything the handlers of one request scope added or changed.
/// </summary>
public interface IUnitOfWork
{
    ValueTask<int> CommitAsync(CancellationToken cancellationToken);
}
