/*
 * Registers controller services before the app is built and maps attribute-routed controller
 * endpoints afterwards, with one extension method for each phase.
 */
namespace ConfigurationJob.Web.Configurations;

public static class ControllersConfiguration
{
    public static IServiceCollection ConfigureControllersServices(
        this IServiceCollection services)
    {
        services.AddControllers();

        return services;
    }

    public static WebApplication ConfigureControllersApp(this WebApplication app)
    {
        app.MapControllers();

        return app;
    }
}
