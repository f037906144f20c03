/*
 * Connects CustomExceptionHandler to ASP.NET Core's exception handling: the service registration
 * makes the handler resolvable, and UseExceptionHandler adds the middleware that calls it for
 * exceptions thrown further down the pipeline.
 */
using ConfigurationJob.Web.Middleware;

namespace ConfigurationJob.Web.Configurations
{
    public static class ExceptionConfiguration
    {
        public static IServiceCollection ConfigureExceptionServices(
            this IServiceCollection services)
        {
            services.AddExceptionHandler<CustomExceptionHandler>();

            return services;
        }

        public static WebApplication ConfigureExceptionApp(this WebApplication app)
        {
            app.UseExceptionHandler(opt => { });

            return app;
        }
    }
}
