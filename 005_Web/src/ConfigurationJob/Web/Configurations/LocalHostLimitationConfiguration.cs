/*
 * Limits the service to local callers in two layers: Kestrel binds only localhost on the port
 * taken from configuration, and the blocker middleware rejects any request whose remote address is
 * not local.
 */
using ConfigurationJob.Infrastructure.ConfigurationHelper;
using Microsoft.AspNetCore.Hosting;
using ConfigurationJob.Web.Middleware;

namespace ConfigurationJob.Web.Configurations;

public static class LocalHostLimitationConfiguration
{
    public static IWebHostBuilder ConfigureLocalHostLimitationHostBuilder(
        this IWebHostBuilder hostBuilder,
        IConfiguration configuration)
    {
        return hostBuilder.ConfigureKestrel(
            (context, options) =>
            {
                options.ListenLocalhost(configuration.GetPortFromConfiguration());
            });
    }

    public static WebApplication ConfigureLocalHostLimitationApp(this WebApplication app)
    {
        app.UseMiddleware<NonLocalhostRequestBlockerMiddleware>();
        return app;
    }
}
