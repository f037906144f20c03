/*
 * Replaces default logging with Serilog, which reads its settings from application configuration,
 * and adds middleware that writes one summary event for each HTTP request.
 */
using Serilog;

namespace ConfigurationJob.Web.Configurations;

public static class LoggingConfiguration
{
    public static IHostBuilder ConfigureLoggingBuilder(
        this IHostBuilder builder)
    {
        return builder.UseSerilog((context, logConfig) =>
            logConfig.ReadFrom.Configuration(context.Configuration));
    }

    public static WebApplication ConfigureLoggingApp(
        this WebApplication app)
    {
        app.UseSerilogRequestLogging();

        return app;
    }
}
