/*
 * Maps the dms.taskinfo table: parameter and value pairs that belong to one Task, each with an
 * operation order number. It does not derive from BaseDao.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("taskinfo", Schema = "dms")]
[Index("PerAgencyBackupId", Name = "taskinfo_per_agency_backup_id_idx")]
[Index("TaskinfoUuid", Name = "taskinfo_uuid", IsUnique = true)]
[Index("TaskUuid", Name = "valid_task_uuid__taskinfo1")]
public class Taskinfo
{
    [Key]
    [Column("taskinfo_uuid")]
    [StringLength(32)]
    public string TaskinfoUuid { get; set; } = null!;

    [Column("task_uuid")]
    [StringLength(32)]
    public string TaskUuid { get; set; } = null!;

    /// <summary>
    /// Marked required, so object initializers must set Task; setting the TaskUuid string alone
    /// does not satisfy the compiler.
    /// </summary>
    [ForeignKey("TaskUuid")]
    [InverseProperty("TaskInfos")]
    public required virtual Task Task { get; set; }

    [Column("task_info_operation_order")]
    public int TaskInfoOperationOrder { get; set; }

    [Column("parameter")]
    [StringLength(1023)]
    public string? Parameter { get; set; }

    [Column("value")]
    [StringLength(1023)]
    public string? Value { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }
}
