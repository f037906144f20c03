/*
 * Maps the dms.jobinfo table: one job against one device, with its status, dates and an optional
 * result. It references Device through the required DeviceUuid. The Task rows and at most one
 * OtapJob point back to it through their own foreign keys, while the link to Returncodeinfo is
 * held here in ReturncodeinfoUuid.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Domain.Enums;
using ConfigurationJob.Infrastructure.Common;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("jobinfo", Schema = "dms")]
[Index("DeviceUuid", Name = "device_uuid")]
[Index("InstanceId", Name = "instance_id", IsUnique = true)]
[Index("PerAgencyBackupId", Name = "jobinfo_per_agency_backup_id_idx")]
public class JobInfo : BaseDao
{
    [Key]
    [Column("job_uuid")]
    [StringLength(32)]
    public string JobUuid { get; set; } = null!;

    [Column("device_uuid")]
    [StringLength(32)]
    public string DeviceUuid { get; set; } = null!;

    /// <summary>
    /// A required reference that, unlike the other navigations, is not virtual; it is null at
    /// runtime until EF loads it or a caller assigns it.
    /// </summary>
    [ForeignKey("DeviceUuid")]
    public Device Device { get; set; } = null!;

    [Column("created_date", TypeName = "timestamp without time zone")]
    public DateTime? CreatedDate { get; set; }

    [Column("executed_date", TypeName = "timestamp without time zone")]
    public DateTime? ExecutedDate { get; set; }

    /// <summary>
    /// Enum property mapped to job_status; by default EF stores its underlying numeric value.
    /// </summary>
    [Column("job_status")]
    public JobStatus JobStatus { get; set; }

    [Column("returncodeinfo_uuid")]
    [StringLength(32)]
    public string? ReturncodeinfoUuid { get; set; }

    [Column("user_name")]
    [StringLength(50)]
    public string? UserName { get; set; }

    /// <summary>
    /// The unique index instance_id means no two jobs can share an InstanceId.
    /// </summary>
    [Column("instance_id")]
    public int InstanceId { get; set; }

    [Column("execute_job_proxy_name")]
    [StringLength(32)]
    public string? ExecuteJobProxyName { get; set; }

    [Column("notification_message")]
    [StringLength(1024)]
    public string? NotificationMessage { get; set; }

    [Column("programming_interface")]
    public int ProgrammingInterface { get; set; }

    [Column("user_defers_allowed")]
    public int UserDefersAllowed { get; set; }

    [Column("forced")]
    public bool Forced { get; set; }

    [Column("ignore_autosync")]
    public bool? IgnoreAutosync { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    [ForeignKey("ReturncodeinfoUuid")]
    [InverseProperty("JobInfo")]
    public virtual Returncodeinfo? ReturncodeInfo { get; set; }

    [InverseProperty("JobInfo")]
    public virtual OtapJob? OtapJob { get; set; }
    
    /// <summary>
    /// Here Task resolves to the DAO class in this namespace, not to System.Threading.Tasks.Task.
    /// </summary>
    [InverseProperty("JobInfo")]
    public virtual ICollection<Task> Tasks { get; set; } = new List<Task>();
}
