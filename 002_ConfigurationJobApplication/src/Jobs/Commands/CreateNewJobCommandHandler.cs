/*
 * Handles RestartJobCommand by recreating jobs so they can be retriggered. Each job uuid is
 * checked one at a time with a string validator, and each failure becomes a Failed entry in the
 * response Data. The remaining uuids are loaded from the repository, and for each loaded job a
 * retrigger copy from CreateJobToRetrigger is added through the repository, with a Done or Failed
 * entry recorded. A single BaseResponse is created in Handle, and every step appends to and
 * returns that same instance. Validation must run before filtering, because the filter reads the
 * uuids already written to Data.
 */
using ConfigurationJob.Application.Common.Commands;
using ConfigurationJob.Application.Common.Responses;
using ConfigurationJob.Domain.Entities;
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Task = System.Threading.Tasks.Task;

namespace ConfigurationJob.Application.Jobs.Commands;

public class CreateNewJobCommandHandler : ICommandHandler<RestartJobCommand, BaseResponse<List<ReturnInfo>>>
{
    private readonly IJobRepositoryAsync _jobRepositoryAsync;
    /// <summary>
    /// Validates a single job uuid string. Its error messages are compared against the
    /// ValidationStatus codes to decide how each failure is reported.
    /// </summary>
    private readonly IValidator<string> _validator;

    public CreateNewJobCommandHandler(IJobRepositoryAsync jobRepositoryAsync, IValidator<string> validator)
    {
        _jobRepositoryAsync = jobRepositoryAsync;
        _validator = validator;
    }

    public async Task<BaseResponse<List<ReturnInfo>>> Handle(RestartJobCommand request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Succeeded is set here and never changed afterwards; the outcome for each job is carried
        // by its entry's Status.
        BaseResponse<List<ReturnInfo>> response = new() { Succeeded = true };
        response = await ValidateRequest(request, response, cancellationToken);
        List<string> validJobUuids = FilterValidJobUuids(request, response);

        // Every uuid failed validation, so the response holds only Failed entries.
        if (validJobUuids.Count == 0)
        {
            return response;
        }

        IQueryable<Job> jobs = await _jobRepositoryAsync.GetJobsById(validJobUuids, cancellationToken);

        // Uuids that passed validation but are not returned by the repository get no entry in
        // Data.
        if (!jobs.Any())
        {
            return response;
        }

        return await ProcessJobs(jobs, request.User, response, cancellationToken);
    }

    private async Task<BaseResponse<List<ReturnInfo>>> ValidateRequest(
        RestartJobCommand request,
        BaseResponse<List<ReturnInfo>> baseResponse,
        CancellationToken cancellationToken)
    {
        // Data starts out null when the response is built with the parameterless constructor.
        baseResponse.Data ??= new();
        // One identifier at a time: every rule looks jobs up through the same repository context.
        var validationResults = new List<(string JobUuid, FluentValidation.Results.ValidationResult Result)>();
        foreach (string jobUuid in request.JobUuidList)
        {
            validationResults.Add(await ValidateJobUuid(jobUuid, cancellationToken));
        }

        // Entries for failures on existing jobs are added before the entries for unknown devices.
        var failedJobsWithRadios = await GetFailedJobsWithRadios(validationResults, cancellationToken);

        baseResponse.Data.AddRange(failedJobsWithRadios);

        var failedJobsWithoutRadios = GetFailedJobsWithoutRadios(validationResults);
        baseResponse.Data.AddRange(failedJobsWithoutRadios);

        return baseResponse;
    }

    /// <summary>
    /// An error outside ErrorsForUnknownDevices means a job record exists, so its device name and
    /// TEI can be looked up, one job at a time on the shared repository context.
    /// </summary>
    private async Task<List<ReturnInfo>> GetFailedJobsWithRadios(List<(string JobUuid, FluentValidation.Results.ValidationResult Result)> validationResults, CancellationToken cancellationToken)
    {
        var failedJobsWithRadios = new List<ReturnInfo>();
        // A uuid whose errors mix both kinds, such as JobNotExists together with
        // JobStatusIsNotFailed, matches this filter and the one in GetFailedJobsWithoutRadios, so
        // it gets two entries.
        foreach (var failedJob in validationResults.Where(x =>
            x.Result.Errors.Any(y => !ValidationStatus.ErrorsForUnknownDevices.Contains(y.ErrorMessage))))
        {
            failedJobsWithRadios.Add(await CreateReturnInfoWithRadioDetails(
                failedJob.JobUuid, failedJob.Result.Errors.Select(y => y.ErrorMessage), cancellationToken));
        }

        return failedJobsWithRadios;
    }

    private static IEnumerable<ReturnInfo> GetFailedJobsWithoutRadios(List<(string JobUuid, FluentValidation.Results.ValidationResult Result)> validationResults)
    {
        // No repository lookup is made for these uuids, so device name and TEI are reported as
        // Unknown.
        return validationResults.Where(x =>
            x.Result.Errors.Any(y => ValidationStatus.ErrorsForUnknownDevices.Contains(y.ErrorMessage)))
            .Select(x => CreateReturnInfo("Unknown", "Unknown", "Failed", x.JobUuid, x.Result.Errors.Select(e => e.ErrorMessage)));
    }

    private async Task<ReturnInfo> CreateReturnInfoWithRadioDetails(string JobUuid, IEnumerable<string> DetailCodes, CancellationToken cancellationToken)
    {
        JobDataRequiredForResponse job = await _jobRepositoryAsync.GetDataRequiredForResponse(JobUuid, cancellationToken);

        return CreateReturnInfo(job.DeviceName, job.Tei, "Failed", JobUuid, DetailCodes);
    }

    private async Task<(string JobUuid, FluentValidation.Results.ValidationResult Result)> ValidateJobUuid(
        string jobUuid,
        CancellationToken cancellationToken)
    {
        FluentValidation.Results.ValidationResult result = await _validator.ValidateAsync(jobUuid, cancellationToken);
        return (jobUuid, result);
    }

    private static List<string> FilterValidJobUuids(
        RestartJobCommand request,
        BaseResponse<List<ReturnInfo>> response)
    {
        // Keys of Errors are excluded as well, but this handler never sets Errors, so for the
        // response built in Handle this list is empty.
        var errorsJobUuids = response.Errors?.Keys.ToList() ?? new();
        var notfoundJobUuids = response.Data?.Select(x => x.JobUUid).ToList() ?? new();

        // Except has set semantics, so duplicates also drop out: [a, b, a] with b failed gives
        // [a].
        return request.JobUuidList
            .Except(errorsJobUuids)
            .Except(notfoundJobUuids)
            .ToList();
    }

    private async Task<BaseResponse<List<ReturnInfo>>> ProcessJobs(
        IEnumerable<Job> jobs,
        string? userName,
        BaseResponse<List<ReturnInfo>> baseResponse,
        CancellationToken cancellationToken)
    {
        // Every CreateResponse call adds to and returns the same baseResponse, so the first result
        // holds every entry. The jobs are added one at a time, as they share the repository context.
        var processedJobs = new List<BaseResponse<List<ReturnInfo>>>();
        foreach (Job job in jobs)
        {
            processedJobs.Add(await CreateResponse(job, userName, baseResponse, cancellationToken));
        }

        // The Any check in Handle guarantees at least one job, so First always finds an element.
        return processedJobs.First();
    }


    private async Task<BaseResponse<List<ReturnInfo>>> CreateResponse(
    Job job,
    string userName,
    BaseResponse<List<ReturnInfo>> baseResponse,
    CancellationToken cancellationToken)
    {
        // The retrigger copy is what gets stored, while the entry reports the original job's uuid
        // and radio details.
        Job newJob = job.CreateJobToRetrigger(userName);
        ReturnInfo returnInfo;

        // Any exception from AddAsync is caught so the remaining jobs still get processed, and its
        // message becomes the single detail code.
        try
        {
            await _jobRepositoryAsync.AddAsync(newJob, cancellationToken);

            // Successful entries carry null detail codes.
            returnInfo = CreateReturnInfo(job.Radio.Name, job.Radio.Tei, "Done", job.Uuid, null);
        }
        catch (Exception e)
        {
            returnInfo = CreateReturnInfo(job.Radio.Name, job.Radio.Tei, "Failed", job.Uuid, new[] { e.Message });
        }

        baseResponse.Data ??= new();
        baseResponse.Data.Add(returnInfo);

        return baseResponse;
    }

    private static ReturnInfo CreateReturnInfo(string DeviceName, string TEI, string Status, string JobUuid, IEnumerable<string>? DetailCodes)
    {
        return new ReturnInfo
        {
            DeviceName = DeviceName,
            TEI = TEI,
            Status = Status,
            JobUUid = JobUuid,
            DetailCodes = DetailCodes
        };
    }
}
