/*
 * Builds the web app in memory for the tests and gives them two direct database tools. SeedAsync
 * runs seed.sql from the test output folder as one command, and QueryAsync runs a parameterized
 * query and returns each row as an object array. ConfigureWebHost adds the LoopbackCallers startup
 * filter, so in-memory requests carry a remote address. ServiceCollection makes xUnit share one
 * factory, and so one host and one database, across the classes in the collection; xUnit runs
 * those classes one after another, so reseeding in each InitializeAsync does not overlap another
 * test.
 */
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace ConfigurationJob.Tests;

/// <summary>
/// The service as Program builds it, on the database that ConnectionStrings__DefaultConnection
/// names; each test starts from seed.sql.
/// </summary>
public sealed class ServiceFactory : WebApplicationFactory<Program>
{
    /// <summary>
    /// Read on each access, and throws if the variable is unset, so the first database call fails
    /// with this message.
    /// </summary>
    public static string ConnectionString =>
        Environment.GetEnvironmentVariable("ConnectionStrings__DefaultConnection")
        ?? throw new InvalidOperationException("Set ConnectionStrings__DefaultConnection (tests/run.sh does).");

    /// <summary>
    /// The in-memory server gives requests no remote address; these come from this machine, as a
    /// local caller's do, unless a test sets another.
    /// </summary>
    private sealed class LoopbackCallers : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            // This middleware is added before next(app), so it runs ahead of the app's own
            // middleware, including the check that refuses callers that are not local.
            app.Use((context, nextMiddleware) =>
            {
                // ??= fills only a missing address, so a test that sets one, as the refused-caller
                // test does, keeps it.
                context.Connection.RemoteIpAddress ??= IPAddress.Loopback;
                return nextMiddleware(context);
            });
            next(app);
        };
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureServices(services => services.AddSingleton<IStartupFilter, LoopbackCallers>());
    }

    public async Task SeedAsync()
    {
        await using var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        // seed.sql must be copied to the test output folder; the whole script is sent as a single
        // command text.
        await using var command = new NpgsqlCommand(await File.ReadAllTextAsync(Path.Combine(AppContext.BaseDirectory, "seed.sql")), connection);
        await command.ExecuteNonQueryAsync();
    }

    public async Task<List<object[]>> QueryAsync(string sql, params object[] values)
    {
        await using var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        foreach (var value in values)
        {
            // The parameters are unnamed, so they bind by position: the first value to $1, the
            // second to $2, and so on.
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        }

        var rows = new List<object[]>();
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            var row = new object[reader.FieldCount];
            // GetValues fills the array in column order; SQL NULLs come back as DBNull.Value,
            // which the restart test compares against.
            reader.GetValues(row);
            rows.Add(row);
        }

        return rows;
    }
}

/// <summary>
/// Test classes marked with this collection name all receive the same ServiceFactory instance.
/// </summary>
[CollectionDefinition(nameof(ServiceCollection))]
public sealed class ServiceCollection : ICollectionFixture<ServiceFactory>
{
}
