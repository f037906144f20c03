/*
 * For requests that are commands, runs the later stages and then commits the unit of work before
 * handing back the handler's result.
 */
using ConfigurationJob.Application.Common.Commands;
using MediatR;

namespace ConfigurationJob.Application.Common.Behaviors
{
    public class UnitOfWorkCommandHandlerBehavior<TCommand, TResult> : IPipelineBehavior<TCommand, TResult>
        where TCommand : ICommand<TResult>
    {
        private readonly IUnitOfWork _unitOfWork;

        public UnitOfWorkCommandHandlerBehavior(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public async Task<TResult> Handle(TCommand request, RequestHandlerDelegate<TResult> next, CancellationToken cancellationToken)
        {
            TResult result = await next();
            // This line is reached only when the handler returns normally. A throw skips the
            // commit, and the result is not returned until the commit finishes.
            await _unitOfWork.CommitAsync(cancellationToken);
            return result;
        }
    }
}
