/*
 * Wraps each request passing through the MediatR pipeline with two information entries naming the
 * request type: one before the later stages run and one after they return. The response is passed
 * back unchanged.
 */
using MediatR;
using Microsoft.Extensions.Logging;

namespace ConfigurationJob.Application.Common.Behaviors
{
    public class LoggingBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    {
        private readonly ILogger<TRequest> _logger;

        public LoggingBehavior(ILogger<TRequest> logger)
        {
            _logger = logger;
        }

        public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Processing request: {RequestType}", typeof(TRequest).Name);

            // If a later stage throws, the exception passes through and the completion entry is
            // not written.
            var response = await next();

            _logger.LogInformation("Completed processing request: {RequestType}", typeof(TRequest).Name);

            return response;
        }
    }
}
