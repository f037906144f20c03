using ConfigurationJob.Application;
using ConfigurationJob.Infrastructure;
using ConfigurationJob.Web.Configurations;

/// <summary>
/// Entry point: builds the host, registers services, restricts listening to localhost and wires the
/// request pipeline.
/// </summary>
public class Program
{
    private static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        // Configure logging and host
        builder.Host
            .ConfigureLoggingBuilder() // Configure logging first
            .UseWindowsService(); // Enable Windows service

        // Register Services
        builder.Services
            .AddApplicationServices() // Application services
            .AddInfrastructureServices() // Infrastructure services
            .ConfigureExceptionServices() // Exception handling services
            .ConfigureControllersServices(); // MVC services

        // AddWindowsService lets the same binary run under the Windows service control manager or
        // from a console.
        builder.Services
            .AddWindowsService()
            .ConfigureGraphQLServices(builder.Configuration) // GraphQL services
            .ConfigureHealthCheckServices() // Health check services
            .ConfigureSwaggerServices(); // Swagger services

        // Configure Kestrel to only listen on localhost
        builder.WebHost
            .ConfigureLocalHostLimitationHostBuilder(builder.Configuration);

        // Build the application
        var app = builder.Build();

        // Configure the HTTP request pipeline
        app.ConfigureSwaggerApp() // Swagger UI and SwaggerGen
            .ConfigureLocalHostLimitationApp() // IpBlocker
            .ConfigureExceptionApp() // Exception handling
            .ConfigureHealthCheckApp() // Health checks
            .ConfigureControllersApp() // Controllers
            .ConfigureGraphQLApp() // GraphQL
            .ConfigureLoggingApp(); // Logging

        // Run the application
        app.Run();
    }
}
