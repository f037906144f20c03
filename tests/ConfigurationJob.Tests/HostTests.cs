/*
 * Checks the service as a host. One test starts the built web app as its own process and confirms
 * it answers health checks on localhost at the port given by the Port variable. Another confirms
 * that request and handler logging reaches the console through Serilog, and a third confirms that
 * PerformanceBehavior warns only for slow handlers. The first two tests own their hosts and
 * restore what they change, by killing the process or resetting Console.Out. The third drives the
 * pipeline behavior directly with RecordingLogger and needs no host.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using System.Net.Sockets;
using ConfigurationJob.Application.Common.Behaviors;
using MediatR;
using Microsoft.Extensions.Logging;

namespace ConfigurationJob.Tests;

[Collection(nameof(ServiceCollection))]
public class HostTests(ServiceFactory factory) : IAsyncLifetime
{
    public Task InitializeAsync() => factory.SeedAsync();

    public Task DisposeAsync() => Task.CompletedTask;

    [Fact]
    public async Task ServiceListensOnLocalhostAtTheConfiguredPort()
    {
        // Binding to port 0 asks the OS for a free port; stopping the listener then releases that
        // port for the child process to use.
        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The child process runs the web assembly found beside the tests, from that folder, with
        // Port set in its environment.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ConfigurationJob.Web.dll"))
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            Environment = { ["Port"] = port.ToString() }
        };

        using var service = Process.Start(start);
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}") };
            string health = null;
            // Polls up to 60 times, waiting 500 ms after each refused connection. The process
            // therefore gets about 30 seconds to start; after that, health stays null and the
            // assertion fails.
            for (var attempt = 0; attempt < 60 && health == null; attempt++)
            {
                try
                {
                    health = await client.GetStringAsync("/healthz");
                }
                catch (HttpRequestException)
                {
                    await Task.Delay(500);
                }
            }

            Assert.Equal("Healthy", health);
        }
        finally
        {
            // Kill runs even when the assertion fails, so no service process outlives the test and
            // keeps holding the port.
            service.Kill();
        }
    }

    [Fact]
    public async Task RequestsAndHandlersAreLoggedThroughSerilog()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Swapping Console.Out makes console log lines land in output; the finally block restores
        // the real console even if the request throws.
        Console.SetOut(output);
        try
        {
            // A host of its own: request logging writes through Serilog's static logger, which
            // the last host started sets and its disposal closes.
            using var service = new ServiceFactory();
            // The status of this call is not checked; the assertions below rely only on the log
            // lines.
            await service.CreateClient().PostAsJsonAsync("/api/Job/GetJobsToRetrigger", new { inFolders = new[] { "fleet" } });
            // The request line is written once the response has gone out.
            for (var wait = 0; wait < 50 && !output.ToString().Contains("responded 200"); wait++)
            {
                // Waits at most 50 × 100 ms, about five seconds; a missing line then shows up as a
                // failed Contains below rather than a hang.
                await Task.Delay(100);
            }
        }
        finally
        {
            Console.SetOut(console);
        }

        var log = output.ToString();
        // The two handler lines name the request type, GetJobsToRetriggerQuery, while the request
        // line below names the route and the status.
        Assert.Contains("Processing request: GetJobsToRetriggerQuery", log);
        Assert.Contains("Completed processing request: GetJobsToRetriggerQuery", log);
        Assert.Contains("HTTP POST /api/Job/GetJobsToRetrigger responded 200", log);
    }

    /// <summary>
    /// Captures each log call's level and formatted message in memory, so a test can assert on
    /// exactly what a component logged; scopes are ignored and every level counts as enabled.
    /// </summary>
    private sealed class RecordingLogger<T> : ILogger<T>
    {
        public List<(LogLevel Level, string Message)> Entries { get; } = [];

        public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) =>
            Entries.Add((logLevel, formatter(state, exception)));
    }

    [Fact]
    public async Task OnlyRequestsOverHalfASecondAreReportedAsLongRunning()
    {
        var logger = new RecordingLogger<string>();
        // The request type here is a plain string, so the warning names it by its type name,
        // String.
        var behavior = new PerformanceBehavior<string, int>(logger);

        await behavior.Handle("fast", _ => Task.FromResult(1), CancellationToken.None);
        Assert.Empty(logger.Entries);

        // A 600 ms handler is past the half-second threshold named by the test, so exactly one
        // Warning entry is expected; the fast call above added none.
        await behavior.Handle("slow", async _ => { await Task.Delay(600); return 1; }, CancellationToken.None);
        var warning = Assert.Single(logger.Entries);
        Assert.Equal(LogLevel.Warning, warning.Level);
        Assert.StartsWith("ConfigurationJob Long Running Request: String", warning.Message);
    }
}
