/*
 * Adds a health check that tests database connectivity through ApplicationDbContext and exposes
 * the combined result at /healthz, where a failing database makes the endpoint report unhealthy.
 */
using ConfigurationJob.Infrastructure.Common;

namespace ConfigurationJob.Web.Configurations;
public static class HealthCheckConfiguration
{
    public static IServiceCollection ConfigureHealthCheckServices(
        this IServiceCollection services)
    {
        services
            .AddHealthChecks()
            .AddDbContextCheck<ApplicationDbContext>();

        return services;
    }

    public static WebApplication ConfigureHealthCheckApp(
        this WebApplication app)
    {

        app.MapHealthChecks("/healthz");

        return app;
    }
}
