/*
 * Maps the dms.returncodeinfo table: a job result with its source, an enum return code and the
 * date it was recorded.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Domain.Enums;
using ConfigurationJob.Infrastructure.Common;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("returncodeinfo", Schema = "dms")]
[Index("PerAgencyBackupId", Name = "returncodeinfo_per_agency_backup_id_idx")]
public class Returncodeinfo : BaseDao
{
    [Key]
    [Column("returncodeinfo_uuid")]
    [StringLength(32)]
    public string ReturncodeinfoUuid { get; set; } = null!;

    [Column("return_source")]
    public int ReturnSource { get; set; }

    [Column("return_code")]
    public JobReturnCode ReturnCode { get; set; }

    [Column("return_code_date", TypeName = "timestamp without time zone")]
    public DateTime ReturnCodeDate { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    /// <summary>
    /// Optional back-reference. JobInfo holds the ReturncodeinfoUuid foreign key, so a result row
    /// can exist with no job pointing at it.
    /// </summary>
    [InverseProperty("ReturncodeInfo")]
    public virtual JobInfo? JobInfo { get; set; }
}
