/*
 * A job groups the tasks to run on one radio with the configuration captured before it, its status
 * and its result. CreateJobToRetrigger builds a fresh pending job from an existing one. It copies
 * the tasks, and their TaskInfos through CreateTaskInfos, into new objects. The radio and the
 * configuration are shared by reference rather than copied.
 */
using ConfigurationJob.Domain.Common;
using ConfigurationJob.Domain.Enums;

namespace ConfigurationJob.Domain.Entities;

public class Job : BaseEntity
{
    public required Configuration ConfigurationBefore { get; init; }
    public required Radio Radio { get; init; }
    public JobStatus Status { get; init; }
    /// <summary>
    /// Starts as an empty list so tasks can be added right after creation; CreateJobToRetrigger
    /// relies on this when it fills the new job.
    /// </summary>
    public ICollection<Task> Tasks { get; init; } = new List<Task>();
    public string CreatedBy { get; init; }
    public JobResult Result { get; init; }
    public DateTime? CreatedAt { get; init; }
    public DateTime? ExecutedAt { get; init; }
    public string OtapJobUuid { get; init; }
    public string NotificationMessage { get; init; }
    public ProgrammingInterface ProgrammingInterface { get; init; }
    public int UserDefersAllowed { get; init; }
    public bool Forced { get; init; }
    public bool? IgnoreAutosync { get; init; }

    public Job CreateJobToRetrigger(string userName)
    {
        // Result, ExecutedAt, OtapJobUuid and Uuid are not copied, and ProgrammingInterface is
        // always SERIAL whatever the source job used.
        Job newJob = new()
        {
            ConfigurationBefore = ConfigurationBefore,
            Radio = Radio,
            CreatedAt = DateTime.Now,
            Status = JobStatus.JOB_STATUS_PENDING,
            CreatedBy = userName,
            NotificationMessage = NotificationMessage,
            ProgrammingInterface = ProgrammingInterface.SERIAL,
            UserDefersAllowed = UserDefersAllowed,
            Forced = Forced,
            IgnoreAutosync = IgnoreAutosync
        };

        // Tasks must not be null here, or the loop throws.
        foreach (var task in Tasks)
        {
            var taskInfos = CreateTaskInfos(task);

            newJob.Tasks.Add(new Task
            {
                TaskActionType = task.TaskActionType,
                TaskOperationOrder = task.TaskOperationOrder,
                TaskInfos = taskInfos
            });
        }

        return newJob;
    }

    /// <summary>
    /// A null TaskInfos becomes an empty list; otherwise each entry is copied in order, so two
    /// infos yield two new ones with equal values.
    /// </summary>
    private static List<TaskInfo> CreateTaskInfos(Task taskToCopy)
    {
        return taskToCopy.TaskInfos?
            .Select(taskInfo => new TaskInfo
            {
                TaskInfoOperationOrder = taskInfo.TaskInfoOperationOrder,
                Parameter = taskInfo.Parameter,
                Value = taskInfo.Value
            }).ToList() ?? [];
    }
}
