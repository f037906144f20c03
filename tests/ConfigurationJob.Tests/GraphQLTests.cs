/*
 * Exercises the GraphQL endpoint against the seeded database. JobsAsync builds a jobs query from a
 * filter literal and a field selection, posts it to /graphql, fails the test if the response
 * carries an errors member, and returns the jobs array. UuidsAsync narrows that to a sorted list
 * of uuids, so filter results compare as exact sets. The class shares one ServiceFactory through
 * the xUnit collection, and InitializeAsync reseeds before each test, so every test starts from
 * the same data, where the unfiltered query expects nine jobs.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace ConfigurationJob.Tests;

[Collection(nameof(ServiceCollection))]
public class GraphQLTests(ServiceFactory factory) : IAsyncLifetime
{
    private readonly HttpClient client = factory.CreateClient();

    public Task InitializeAsync() => factory.SeedAsync();

    public Task DisposeAsync() => Task.CompletedTask;

    private async Task<JsonElement[]> JobsAsync(string filter, string fields = "uuid")
    {
        // Doubled braces are literal braces in the interpolated string, so filter "{isLastJob:
        // true}" with the default fields gives { jobs(filter: {isLastJob: true}) { uuid } }; the
        // filter is pasted in as a GraphQL object literal, not sent as a variable.
        var response = await client.PostAsJsonAsync("/graphql", new { query = $"{{ jobs(filter: {filter}) {{ {fields} }} }}" });
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        // When there is no errors member, TryGetProperty leaves errors as a default element, which
        // is used only for the failure message. A GraphQL error therefore shows up in the test
        // output instead of causing a later missing-data exception.
        Assert.False(body.TryGetProperty("errors", out var errors), errors.ToString());
        return body.GetProperty("data").GetProperty("jobs").EnumerateArray().ToArray();
    }

    private async Task<string[]> UuidsAsync(string filter) =>
        (await JobsAsync(filter)).Select(job => job.GetProperty("uuid").GetString()).Order().ToArray();

    [Fact]
    public async Task JobsQueryAnswersNestedFields()
    {
        // One query reaches five nested objects and the tasks list, so a single round trip checks
        // each of those field paths.
        var jobs = await JobsAsync("{isLastJob: true}", "uuid status radio { name folder { fullPath } familyType { name } } result { returnCode executeJobProxyName } tasks { taskActionType taskOperationOrder } configurationBefore { swVersion } isJobRetriggerable");

        var job1 = jobs.Single(job => job.GetProperty("uuid").GetString() == "job1");
        Assert.Equal(5, job1.GetProperty("status").GetInt32());
        Assert.Equal("Root/Fleet", job1.GetProperty("radio").GetProperty("folder").GetProperty("fullPath").GetString());
        Assert.Equal("TPH900", job1.GetProperty("radio").GetProperty("familyType").GetProperty("name").GetString());
        Assert.Equal(-1, job1.GetProperty("result").GetProperty("returnCode").GetInt32());
        Assert.Equal(2, job1.GetProperty("tasks").GetArrayLength());
        Assert.Equal("1.0", job1.GetProperty("configurationBefore").GetProperty("swVersion").GetString());
        // isJobRetriggerable is compared against the strings True and False, so this field is read
        // as text here, unlike the boolean that the REST candidates endpoint returns.
        Assert.Equal("True", job1.GetProperty("isJobRetriggerable").GetString());
        Assert.Equal("False", jobs.Single(job => job.GetProperty("uuid").GetString() == "job4").GetProperty("isJobRetriggerable").GetString());
        // job2 is the only job with isLastJob false, so the isLastJob: true filter must drop it.
        Assert.DoesNotContain(jobs, job => job.GetProperty("uuid").GetString() == "job2");
    }

    [Fact]
    public async Task EachFilterFlagKeepsTheJobsItNames()
    {
        // An empty filter object applies no flag, so all nine seeded jobs come back.
        Assert.Equal(9, (await UuidsAsync("{}")).Length);
        Assert.Equal(new[] { "job2" }, await UuidsAsync("{isLastJob: false}"));
        Assert.Equal(new[] { "job7" }, await UuidsAsync("{isNotOtapJob: false}"));
        Assert.Equal(new[] { "job5" }, await UuidsAsync("{isNotAlusLocked: false}"));
        Assert.Equal(new[] { "job4" }, await UuidsAsync("{isRadioNotCodeplugModified: false}"));
        // Only JOB_STATUS_FAILED counts here, so job9, which failed to initialize, is left out too.
        Assert.Equal(new[] { "job3", "job6", "job9" }, await UuidsAsync("{isErrorCodeSupported: false}"));
        // Flags combine as an AND. Removing job2 (not latest) and job3, job6 and job9 (error code
        // not supported) from the nine jobs leaves these five.
        Assert.Equal(new[] { "job1", "job4", "job5", "job7", "job8" }, await UuidsAsync("{isErrorCodeSupported: true, isLastJob: true}"));
    }
}
