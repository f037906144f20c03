/*
 * Times the later pipeline stages for a request and logs a warning when they take more than 500
 * ms. The warning carries the request type name and the elapsed milliseconds, and the response is
 * passed back unchanged.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace ConfigurationJob.Application.Common.Behaviors
{
    public class PerformanceBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    {
        /// <summary>
        /// Created once per behavior instance, and Start resumes without resetting, so the reading
        /// includes any earlier runs timed by the same instance.
        /// </summary>
        private readonly Stopwatch _timer;
        private readonly ILogger<TRequest> _logger;

        public PerformanceBehavior(ILogger<TRequest> logger)
        {
            _timer = new Stopwatch();
            _logger = logger;
        }

        public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
        {
            _timer.Start();

            // If a later stage throws, the timer is not stopped and no warning is logged.
            var response = await next();

            _timer.Stop();

            const long ELAPSED_MILLISECONDS_THRESHOLD = 500;

            var elapsedMilliseconds = _timer.ElapsedMilliseconds;


            // The comparison is strictly greater: 500 ms logs nothing, while 501 ms logs a
            // warning.
            if (elapsedMilliseconds > ELAPSED_MILLISECONDS_THRESHOLD)
            {
                var requestName = typeof(TRequest).Name;

                _logger.LogWarning(
                    "ConfigurationJob Long Running Request: {Name} ({ElapsedMilliseconds} milliseconds)",
                    requestName,
                    elapsedMilliseconds
                );
            }

            return response;
        }
    }
}
