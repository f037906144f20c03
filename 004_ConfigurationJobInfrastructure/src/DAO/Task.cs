/*
 * Maps the dms.task table: steps of a JobInfo, each with an enum action type, an order number and
 * child Taskinfo rows. It does not derive from BaseDao. Inside this namespace, the name Task binds
 * to this class ahead of System.Threading.Tasks.Task.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Domain.Enums;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("task", Schema = "dms")]
[Index("JobUuid", Name = "dms1")]
[Index("PerAgencyBackupId", Name = "task_per_agency_backup_id_idx")]
public class Task
{
    [Key]
    [Column("task_uuid")]
    [StringLength(32)]
    public string TaskUuid { get; set; } = null!;

    [Column("job_uuid")]
    [StringLength(32)]
    public string JobUuid { get; set; } = null!;

    [Column("task_action_type")]
    public TaskType TaskActionType { get; set; }

    [Column("task_operation_order")]
    public int TaskOperationOrder { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    /// <summary>
    /// The navigation is nullable even though the JobUuid it follows is required.
    /// </summary>
    [ForeignKey("JobUuid")]
    [InverseProperty("Tasks")]
    public virtual JobInfo? JobInfo { get; set; }

    [InverseProperty("Task")]
    public virtual ICollection<Taskinfo> TaskInfos { get; set; } = [];
}
