/*
 * Configures the OpenAPI document, titled with the build's semantic version, and serves the JSON
 * document and Swagger UI only in Development.
 */
using Microsoft.OpenApi.Models;

namespace ConfigurationJob.Web.Configurations;

public static class SwaggerConfiguration
{

    public static IServiceCollection ConfigureSwaggerServices(
        this IServiceCollection services)
    {
        services.AddSwaggerGen(c =>
        {
            // Get Application version
            var version = typeof(Program).Assembly
                            .GetType("GitVersionInformation")?
                            .GetField("SemVer")?
                            .GetValue(null)?.ToString()
                            ?? "Unknown";
            // The version comes from the SemVer constant of GitVersionInformation; renaming either
            // one silently yields Unknown.
            c.SwaggerDoc("v1", new OpenApiInfo
            {
                Title = "ConfigurationJob.Api",
                Version = version
            });

            // Enum values appear inline in each schema instead of as shared enum definitions.
            c.UseInlineDefinitionsForEnums();
        });

        return services;
    }

    public static WebApplication ConfigureSwaggerApp(this WebApplication app)
    {
        if (app.Environment.IsDevelopment())
        {
            app.UseSwagger();
            app.UseSwaggerUI();
        }

        return app;
    }
}
