using System.Linq.Expressions;
using ConfigurationJob.Application.Common;
using ConfigurationJob.Domain.Entities;
using ConfigurationJob.Domain.Enums;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.CustomFilters;

/// <summary>
/// Each non-null property adds one predicate; a null property leaves jobs unfiltered on that
/// condition.
/// </summary>
public class JobQueryFilter : IQueryFilter<Job>
{
    /// <summary>
    /// Jobs that failed with one of these codes are never offered for restart, both here and in the
    /// restart validator.
    /// </summary>
    public static readonly List<JobReturnCode> ErrorCodesNotSupportedByTheRetriggeringMechanism = new()
    {
        JobReturnCode.MissingSiteFile,
        JobReturnCode.DN_INVALID_INCOMPATIBLE_PERSONALITY_FILE,
        JobReturnCode.DN_RADIO_STATUS_MISMATCH_ALUS,
        JobReturnCode.Device_radio_personality_manager_process_is_busy,
        JobReturnCode.AlusFirmwareMismatch,
        JobReturnCode.AlusProgrammingDeviceMismatch,
        JobReturnCode.AlusBadRecordConfiguration,
    };

    // Filter: Failed with an error that is supported by the retriggering mechanism
    public bool? IsErrorCodeSupported { get; init; }

    // Filter: Is the last job on the radio
    public bool? IsLastJob { get; init; }

    // Filter: Is not an OTAP job
    public bool? IsNotOtapJob { get; init; }

    // Filter: Is not ALUS locked
    public bool? IsNotAlusLocked { get; init; }

    // Filter: Radio is not codeplug modified
    public bool? IsRadioNotCodeplugModified { get; init; }

    // Filter: The job is NOT performed over WiFi
    public bool? IsNotPerformedByWiFi { get; set; }

    // Filter: Is Error Code Supported
    private Expression<Func<Job, bool>> GetIsErrorCodeSupportedFilter()
    {
        // Comparing with the nullable flag means true keeps supported failures and false keeps
        // everything else, including jobs that did not fail.
        return x => (x.Status == JobStatus.JOB_STATUS_FAILED && !ErrorCodesNotSupportedByTheRetriggeringMechanism.Contains(x.Result.ReturnCode)) == IsErrorCodeSupported;
    }

    // Filter : Is Last Job
    private Expression<Func<Job, bool>> GetIsLastJobFilter()
    {
        // A job counts as last only when the radio's recorded last job uuid matches its own.
        return x => (x.Uuid == x.Radio.LastJobUuid) == IsLastJob;
    }

    // Filter : Is Not an OTAP Job
    private Expression<Func<Job, bool>> GetIsNotOtapJobFilter()
    {
        return x => (x.OtapJobUuid == null) == IsNotOtapJob;
    }

    // Filter : Is Not Alus Locked
    public Expression<Func<Job, bool>> GetIsNotAlusLockedFilter()
    {
        return x => (x.Radio.AlusLockStatus != AlusLockStatus.Alus) == IsNotAlusLocked;
    }

    // Filter: Radio not codeplug modified
    public Expression<Func<Job, bool>> GetIsRadioNotCodeplugModifiedFilter()
    {
        // Negated so that a true flag keeps radios whose codeplug was not modified.
        return j => (!j.Radio.CodeplugModified == IsRadioNotCodeplugModified);
    }

    // Filter: Is not performed over WiFi
    public Expression<Func<Job, bool>> GetIsNotPerformedByWiFiFilter()
    {
        // A job with no result uuid, or one run through a named proxy, counts as not performed
        // over WiFi.
        return j => ((j.Result.Uuid == null || (j.Result.ExecuteJobProxyName != null && j.Result.ExecuteJobProxyName != string.Empty)) == IsNotPerformedByWiFi);
    }

    // Queryfilter only uses IQueryFilter to use the generic base queries
    public IEnumerable<Expression<Func<Job, bool>>> GetExpressions()
    {
        // Filters whose flag is null are dropped before their expressions are built, so an empty
        // filter yields no predicates.
        return new (bool? Value,Func<Expression<Func<Job, bool>>> Expression)[]
            {
                new(IsErrorCodeSupported, GetIsErrorCodeSupportedFilter),
                new(IsLastJob, GetIsLastJobFilter),
                new(IsNotOtapJob, GetIsNotOtapJobFilter),
                new(IsRadioNotCodeplugModified, GetIsRadioNotCodeplugModifiedFilter),
                new(IsNotAlusLocked, GetIsNotAlusLockedFilter),
                new(IsNotPerformedByWiFi, GetIsNotPerformedByWiFiFilter)
            }.Where(x => x.Value.HasValue).Select(x => x.Expression());
    }
}
