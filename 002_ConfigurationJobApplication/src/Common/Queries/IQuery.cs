using MediatR;

namespace ConfigurationJob.Application.Common.Queries;

/// <summary>
/// A read-only request; no unit of work is committed after its handler.
/// </summary>
public interface IQuery<out TResult> : IRequest<TResult>
{
}

public interface IQueryHandler<in TQuery, TResult> : IRequestHandler<TQuery, TResult>
    where TQuery : IQuery<TResult>
{
}
