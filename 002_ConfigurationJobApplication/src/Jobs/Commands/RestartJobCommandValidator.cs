/*
 * Checks a RestartJobCommand: the uuid list must be non-empty and free of duplicates, and a user
 * must be given. ValidationStatus holds the error codes that the restart handler compares against
 * validation messages.
 */
using ConfigurationJob.Domain.Enums;
using FluentValidation;

namespace ConfigurationJob.Application.Jobs.Commands;

public class RestartJobCommandValidator : AbstractValidator<RestartJobCommand>
{
    public RestartJobCommandValidator()
    {
        RuleFor(v => v.JobUuidList)
            .Cascade(CascadeMode.Stop)
            .NotEmpty().WithMessage("Job Uuid List should not be empty.")
            .Must(ContainsUniqueUuids).WithMessage("Job Uuid List should not contain duplicate entries.");

        RuleFor(v => v.User)
            .NotEmpty().WithMessage("User should not be empty.");
    }

    private bool ContainsUniqueUuids(ICollection<string> jobUuidList)
    {
        // Uses default string equality, which is case-sensitive. For example, [a, b, a] has 2
        // distinct values out of 3 and fails, while [a, A] passes.
        return jobUuidList.Distinct().Count() == jobUuidList.Count;
    }
}

public static class ValidationStatus
{
    /// <summary>
    /// Each code holds its own field name, so JobNotExists holds the text JobNotExists.
    /// </summary>
    public static readonly string JobUuidShouldNotBeEmpty = nameof(JobUuidShouldNotBeEmpty);
    public static readonly string JobNotExists = nameof(JobNotExists);
    public static readonly string JobStatusIsNotFailed = nameof(JobStatusIsNotFailed);
    public static readonly string JobIsNotTheLatestOnDevice = nameof(JobIsNotTheLatestOnDevice);
    public static readonly string JobErrorCodeIsNotSupportedByRetriggerMechanism = nameof(JobErrorCodeIsNotSupportedByRetriggerMechanism);
    public static readonly string JobIsOtapJob = nameof(JobIsOtapJob);
    public static readonly string JobRadioIsAlusLocked = nameof(JobRadioIsAlusLocked);
    public static readonly string JobRadioIsCodplugModified = nameof(JobRadioIsCodplugModified);
    public static readonly List<string> ErrorsForUnknownDevices = new()
    {
        JobUuidShouldNotBeEmpty,
        JobNotExists
    };
}
