/*
 * Drives the job REST API over the in-memory test server against the reseeded database. PostAsync
 * sends JSON, asserts the expected status and returns the parsed body. The restart tests then read
 * rows back through ServiceFactory.QueryAsync to see what a restart wrote. Other tests cover the
 * retrigger candidates endpoint, the folder repository taken from the host's services, health,
 * Swagger, the localhost-only rule and the 500 error body. The error test builds a derived host
 * with its own connection string, so the shared host is left as it was.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using ConfigurationJob.Application.Jobs;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ConfigurationJob.Tests;

[Collection(nameof(ServiceCollection))]
public class JobApiTests(ServiceFactory factory) : IAsyncLifetime
{
    private readonly HttpClient client = factory.CreateClient();

    public Task InitializeAsync() => factory.SeedAsync();

    public Task DisposeAsync() => Task.CompletedTask;

    private async Task<JsonElement> PostAsync(string path, object body, HttpStatusCode expected)
    {
        var response = await client.PostAsJsonAsync(path, body);
        // Checking the status before reading the body means a wrong status fails here with both
        // codes shown, instead of as a confusing JSON mismatch later.
        Assert.Equal(expected, response.StatusCode);
        // The body is parsed even for error statuses, because the validation and error tests read
        // its members.
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    [Fact]
    public async Task RestartCreatesAPendingCopyAndPointsTheDeviceAtIt()
    {
        // A restart is a POST to /api/Job with job uuids and a user; it answers 201 with one data
        // entry per requested uuid.
        var body = await PostAsync("/api/Job", new { jobUuidList = new[] { "job1" }, user = "bob" }, HttpStatusCode.Created);

        var entry = Assert.Single(body.GetProperty("data").EnumerateArray());
        Assert.Equal("Done", entry.GetProperty("status").GetString());
        Assert.Equal("Radio One", entry.GetProperty("deviceName").GetString());
        // The new job is found as the only other job of dev1, since job1 is excluded by uuid;
        // Single fails if the restart created no job or more than one.
        var newJob = Assert.Single(await factory.QueryAsync("SELECT job_uuid, job_status, user_name, user_defers_allowed FROM dms.jobinfo WHERE device_uuid = $1 AND job_uuid <> $2", "dev1", "job1"));
        // The copy is expected in status 1, the pending state named by the test, with the
        // requesting user and zero defers allowed.
        Assert.Equal(1, newJob[1]);
        Assert.Equal("bob", newJob[2]);
        Assert.Equal(0, newJob[3]);
        // The device's last_job_uuid must now hold the new copy's uuid rather than job1.
        Assert.Equal(newJob[0], (await factory.QueryAsync("SELECT last_job_uuid FROM dms.device WHERE device_uuid = $1", "dev1"))[0][0]);
        // The LEFT JOIN keeps tasks that have no parameters, and rows are ordered by operation
        // order. Row 0 is the first task's parameter, and row 1 is the second task, whose DBNull
        // pair shows it was copied without parameters.
        var copied = await factory.QueryAsync("SELECT t.task_action_type, t.task_operation_order, i.parameter, i.value FROM dms.task t LEFT JOIN dms.taskinfo i ON i.task_uuid = t.task_uuid WHERE t.job_uuid = $1 ORDER BY t.task_operation_order", newJob[0]);
        Assert.Equal(new object[] { 1, 1, "SwVersion", "2.0" }, copied[0]);
        Assert.Equal(new object[] { 7, 2, DBNull.Value, DBNull.Value }, copied[1]);
    }

    [Fact]
    public async Task RestartRequestsAreValidated()
    {
        // Validation failures answer 400 with PascalCase Succeeded and Errors members, with errors
        // keyed by property name, unlike the camelCase data of a successful call.
        var empty = await PostAsync("/api/Job", new { jobUuidList = Array.Empty<string>(), user = "bob" }, HttpStatusCode.BadRequest);
        Assert.False(empty.GetProperty("Succeeded").GetBoolean());
        Assert.Equal("Job Uuid List should not be empty.", empty.GetProperty("Errors").GetProperty("JobUuidList")[0].GetString());

        var duplicates = await PostAsync("/api/Job", new { jobUuidList = new[] { "job1", "job1" }, user = "bob" }, HttpStatusCode.BadRequest);
        Assert.Equal("Job Uuid List should not contain duplicate entries.", duplicates.GetProperty("Errors").GetProperty("JobUuidList")[0].GetString());

        var noUser = await PostAsync("/api/Job", new { jobUuidList = new[] { "job1" }, user = "" }, HttpStatusCode.BadRequest);
        Assert.Equal("User should not be empty.", noUser.GetProperty("Errors").GetProperty("User")[0].GetString());

        // dev1 still has only job1 afterwards, so none of the rejected requests created a job.
        Assert.Single(await factory.QueryAsync("SELECT 1 FROM dms.jobinfo WHERE device_uuid = $1", "dev1"));
    }

    [Fact]
    public async Task EachRestartRuleIsReportedPerJob()
    {
        // Rule failures for individual jobs do not fail the request. The whole list still answers
        // 201, and each uuid, unknown and empty ones included, gets its own entry.
        var body = await PostAsync("/api/Job", new { jobUuidList = new[] { "job2", "job3", "job4", "job5", "job6", "job7", "job8", "job9", "nope", "" }, user = "bob" }, HttpStatusCode.Created);

        // Entries are keyed by jobUUid, spelled as the response spells it, and a null detailCodes
        // becomes an empty string, so a successful entry compares as (Done, "").
        var entries = body.GetProperty("data").EnumerateArray().ToDictionary(
            entry => entry.GetProperty("jobUUid").GetString(),
            entry => (Status: entry.GetProperty("status").GetString(), Codes: entry.GetProperty("detailCodes").ValueKind == JsonValueKind.Null ? "" : string.Join(",", entry.GetProperty("detailCodes").EnumerateArray().Select(code => code.GetString()))));
        Assert.Equal(("Failed", "JobIsNotTheLatestOnDevice"), entries["job2"]);
        Assert.Equal(("Failed", "JobStatusIsNotFailed"), entries["job3"]);
        Assert.Equal(("Failed", "JobRadioIsCodplugModified"), entries["job4"]);
        Assert.Equal(("Failed", "JobRadioIsAlusLocked"), entries["job5"]);
        Assert.Equal(("Failed", "JobErrorCodeIsNotSupportedByRetriggerMechanism"), entries["job6"]);
        Assert.Equal(("Failed", "JobIsOtapJob"), entries["job7"]);
        Assert.Equal(("Failed", "JobIsOtapJob"), entries["job8"]);
        Assert.Equal(("Done", ""), entries["job9"]);
        Assert.Equal(("Failed", "JobNotExists"), entries["nope"]);
        Assert.Equal(("Failed", "JobUuidShouldNotBeEmpty"), entries[""]);
        // deviceName is filled for failed entries too: job2 fails its rule but still names its
        // device.
        Assert.Equal("Radio Two", body.GetProperty("data").EnumerateArray().First(entry => entry.GetProperty("jobUUid").GetString() == "job2").GetProperty("deviceName").GetString());
    }

    [Fact]
    public async Task CandidatesListFailedJobsOfTheFoldersWithPathAndEligibility()
    {
        var body = await PostAsync("/api/Job/GetJobsToRetrigger", new { inFolders = new[] { "fleet" } }, HttpStatusCode.OK);

        var candidates = body.EnumerateArray().ToDictionary(job => job.GetProperty("uuid").GetString());
        // Keys are sorted before comparing because the response order is not what this test
        // checks.
        Assert.Equal(new[] { "job1", "job2", "job5", "job6", "job7", "job8", "job9" }, candidates.Keys.Order());
        Assert.Equal("Root/Fleet", candidates["job1"].GetProperty("folderFullPath").GetString());
        Assert.Equal("TPH900", candidates["job1"].GetProperty("familyTypeName").GetString());
        // Only job1 and job9 are marked eligible, the same two jobs that the restart test accepts.
        Assert.Equal(new[] { "job1", "job9" }, candidates.Where(job => job.Value.GetProperty("isJobRetriggerable").GetBoolean()).Select(job => job.Key).Order());
    }

    [Fact]
    public async Task CandidatesOfNoOrUnknownFoldersAreEmpty()
    {
        Assert.Empty((await PostAsync("/api/Job/GetJobsToRetrigger", new { inFolders = Array.Empty<string>() }, HttpStatusCode.OK)).EnumerateArray());
        // An empty body, with inFolders absent, is treated like an empty list and answers 200
        // rather than being rejected.
        Assert.Empty((await PostAsync("/api/Job/GetJobsToRetrigger", new { }, HttpStatusCode.OK)).EnumerateArray());
        Assert.Empty((await PostAsync("/api/Job/GetJobsToRetrigger", new { inFolders = new[] { "nope" } }, HttpStatusCode.OK)).EnumerateArray());

        var root = await PostAsync("/api/Job/GetJobsToRetrigger", new { inFolders = new[] { "root" } }, HttpStatusCode.OK);
        // The root folder's own path is just its name, with no separator.
        Assert.Equal("Root", Assert.Single(root.EnumerateArray()).GetProperty("folderFullPath").GetString());
    }

    [Fact]
    public async Task FolderPathsWalkUpToTheRoot()
    {
        using var scope = factory.Services.CreateScope();
        // A scope is created so the repository comes from the host's container as a request would
        // get it, and it is disposed with the scope.
        var folders = scope.ServiceProvider.GetRequiredService<IFolderRepositoryAsync>();

        Assert.Equal("Root/Fleet", await folders.GetFolderPath("fleet", CancellationToken.None));
        Assert.Equal(string.Empty, await folders.GetFolderPath("nope", CancellationToken.None));
        // Duplicates collapse into one key, and unknown or empty uuids map to empty strings, so
        // five inputs give a dictionary of four entries.
        var paths = await folders.GetFoldersPaths(["fleet", "root", "nope", "", "fleet"], CancellationToken.None);
        Assert.Equal(new Dictionary<string, string> { ["fleet"] = "Root/Fleet", ["root"] = "Root", ["nope"] = "", [""] = "" }, paths);
    }

    [Fact]
    public async Task HealthIsHealthyWhileTheDatabaseAnswers()
    {
        // /healthz answers the plain text Healthy while the seeded database is reachable.
        Assert.Equal("Healthy", await client.GetStringAsync("/healthz"));
    }

    [Fact]
    public async Task SwaggerDescribesTheApiInDevelopment()
    {
        // WebApplicationFactory runs the host in the Development environment by default, and the
        // test name ties Swagger to that environment.
        var swagger = await client.GetFromJsonAsync<JsonElement>("/swagger/v1/swagger.json");

        Assert.Equal("ConfigurationJob.Api", swagger.GetProperty("info").GetProperty("title").GetString());
        Assert.True(swagger.GetProperty("paths").TryGetProperty("/api/Job/GetJobsToRetrigger", out _));
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/swagger/index.html")).StatusCode);
    }

    [Fact]
    public async Task CallersOtherThanLocalhostAreRefused()
    {
        // Server.SendAsync builds the HttpContext directly, so the test can set a remote address.
        // The loopback startup filter then keeps that address, because it only fills a missing
        // one.
        var refused = await factory.Server.SendAsync(context =>
        {
            context.Request.Path = "/healthz";
            context.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.7");
        });

        // A caller that is not local gets 403 even on /healthz.
        Assert.Equal(StatusCodes.Status403Forbidden, refused.Response.StatusCode);
    }

    [Fact]
    public async Task OtherErrorsAnswer500WithABaseResponse()
    {
        // WithWebHostBuilder makes a separate host whose in-memory setting overrides the
        // connection string; port 1 with a 2-second timeout makes the database call fail quickly.
        // The using block disposes that host and leaves the shared one alone.
        using var unreachable = factory.WithWebHostBuilder(builder => builder.ConfigureAppConfiguration((_, configuration) =>
            configuration.AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:DefaultConnection"] = "Host=127.0.0.1;Port=1;Database=dms;Username=postgres;Timeout=2" })));

        var response = await unreachable.CreateClient().PostAsJsonAsync("/api/Job/GetJobsToRetrigger", new { inFolders = new[] { "fleet" } });

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        // An unhandled error becomes a 500 with the same Succeeded and Message members as other
        // error bodies; only a non-empty Message is checked, not its text.
        Assert.False(body.GetProperty("Succeeded").GetBoolean());
        Assert.False(string.IsNullOrEmpty(body.GetProperty("Message").GetString()));
    }
}
