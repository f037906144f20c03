/*
 * Maps the dms.otap_job table, a record attached to a single JobInfo through the required
 * JobInfoUuid. Unlike most DAO classes here, it does not derive from BaseDao, so it has no domain
 * events and ChangeTrackerFacade never returns it. CreatedDate and ModifiedDate are non-nullable,
 * so they must be set before saving, or else the default DateTime is written.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("otap_job", Schema = "dms")]
[Index("PerAgencyBackupId", Name = "otap_job_per_agency_backup_id_idx")]
public class OtapJob
{
    [Key]
    [Column("uuid")]
    [StringLength(32)]
    public string Uuid { get; set; } = null!;

    [Column("identity_uuid")]
    [StringLength(32)]
    public string IdentityUuid { get; set; } = null!;

    [Column("jobinfo_uuid")]
    [StringLength(32)]
    public string JobInfoUuid { get; set; } = null!;

    [Column("job_type")]
    public int JobType { get; set; }

    [Column("jp_uuid")]
    [StringLength(32)]
    public string JpUuid { get; set; } = null!;

    [Column("updated_cp")]
    [StringLength(32)]
    public string? UpdatedCp { get; set; }

    [Column("updated_cp_bin")]
    [StringLength(32)]
    public string? UpdatedCpBin { get; set; }

    [Column("action_type")]
    public int ActionType { get; set; }

    [Column("created_date", TypeName = "timestamp without time zone")]
    public DateTime CreatedDate { get; set; }

    [Column("modified_date", TypeName = "timestamp without time zone")]
    public DateTime ModifiedDate { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    /// <summary>
    /// One-to-one with JobInfo.OtapJob, with the foreign key on this side.
    /// </summary>
    [ForeignKey("JobInfoUuid")]
    [InverseProperty("OtapJob")]
    public virtual JobInfo JobInfo { get; set; } = null!;
}
