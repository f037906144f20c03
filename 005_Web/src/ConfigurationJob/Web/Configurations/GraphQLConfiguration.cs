/*
 * Builds the HotChocolate GraphQL server with jobs as the query root, adds projections, filtering
 * and several type converters, and exposes it at /graphql with a configurable execution timeout.
 */
using ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;
using HotChocolate.AspNetCore;

namespace ConfigurationJob.Web.Configurations;
public static class GraphQLConfiguration
{
    public static IServiceCollection ConfigureGraphQLServices(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        // Read as seconds; a missing key yields 0, so the timeout becomes TimeSpan.Zero.
        int timeout = configuration.GetValue<int>("GraphQL:ExecutionTimeout");

        services
            .AddGraphQLServer()
            .InitializeOnStartup()
             .AddType<JobType>()
            .AddQueryType<JobQueryType>()
             .AddProjections()
             .AddFiltering()
             .AddJobResultCodeConverter()
            .AddJobStatusTypeConverter()
            .AddTaskActionTypeConverter()
            .AddProgrammingInterfaceTypeConverter()
            .AddTypeConverter<DateTimeOffset, DateTime>(x => x.DateTime)
            .ModifyRequestOptions(options =>
            {
                options.ExecutionTimeout = TimeSpan.FromSeconds(timeout);
            });
        return services;
    }

    public static WebApplication ConfigureGraphQLApp(
        this WebApplication app)
    {

        // The browser GraphQL IDE is served only in Development, but the endpoint itself is mapped
        // in every environment.
        app.MapGraphQL("/graphql")
           .WithOptions(new GraphQLServerOptions
           {
               Tool = { Enable = app.Environment.IsDevelopment() }
           });

        return app;
    }
}
