/*
 * Logs any exception thrown by the later pipeline stages, along with the request type name and the
 * request object. It then rethrows the exception so callers still see the failure.
 */
using MediatR;
using Microsoft.Extensions.Logging;

namespace ConfigurationJob.Application.Common.Behaviors
{
    public class UnhandledExceptionBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    {
        private readonly ILogger<TRequest> _logger;

        public UnhandledExceptionBehavior(ILogger<TRequest> logger)
        {
            _logger = logger;
        }

        public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
        {
            try
            {
                return await next();
            }
            catch (Exception e)
            {
                var requestName = typeof(TRequest).Name;

                _logger.LogError(e, "ConfigurationJob Request: Unhandled Exception for Request {Name} {@Request}", requestName, request);

                // A bare throw keeps the original stack trace, so the exception is neither
                // swallowed nor wrapped.
                throw;
            }
        }
    }
}
