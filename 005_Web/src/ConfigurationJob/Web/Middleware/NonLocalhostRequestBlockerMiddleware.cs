/*
 * Middleware that passes a request on only when its remote address is loopback or IPv6 link-local
 * (fe80::/10). Any other caller gets 403 with an empty body and a logged warning. Because _next is
 * not called for that caller, the rest of the pipeline is skipped.
 */
using Microsoft.AspNetCore.Http;
using Serilog;
using System.Net;
using ILogger = Serilog.ILogger;

namespace ConfigurationJob.Web.Middleware
{
    public class NonLocalhostRequestBlockerMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger _logger;

        public NonLocalhostRequestBlockerMiddleware(RequestDelegate next, ILogger logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            if (context.Connection.RemoteIpAddress.IsIPv6LinkLocal || IPAddress.IsLoopback(context.Connection.RemoteIpAddress))
            {
                await _next(context);
            }
            else
            {
                context.Response.StatusCode = StatusCodes.Status403Forbidden;
                _logger.Warning("Request from non-localhost IP address {RemoteIpAddress} blocked", context.Connection.RemoteIpAddress);
            }
        }
    }
}
