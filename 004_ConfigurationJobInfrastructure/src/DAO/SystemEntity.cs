/*
 * Maps the dms.system table to SystemEntity. Each system belongs to one required Agency through
 * ExtendedAgencyUuid and appears in that agency's Systems collection. It can also name a parent
 * system by uuid.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Infrastructure.Common;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("system", Schema = "dms")]
[Index("PerAgencyBackupId", Name = "system_per_agency_backup_id_idx")]
public class SystemEntity : BaseDao
{
    /// <summary>
    /// Id is not the key; SystemUuid below is. Precision(20, 0) allows up to 20 whole digits, which
    /// is why the property is decimal.
    /// </summary>
    [Column("id")]
    [Precision(20, 0)]
    public decimal Id { get; set; }

    [Key]
    [Column("system_uuid")]
    [StringLength(32)]
    public string SystemUuid { get; set; } = null!;

    [Column("version")]
    [StringLength(20)]
    public string Version { get; set; } = null!;

    [Column("name")]
    [StringLength(128)]
    public string? Name { get; set; }

    [Column("extended_agency_uuid")]
    [StringLength(32)]
    public string ExtendedAgencyUuid { get; set; } = null!;

    /// <summary>
    /// Only the parent id is kept; no navigation property to a parent system is declared.
    /// </summary>
    [Column("parent_system_uuid")]
    [StringLength(32)]
    public string? ParentSystemUuid { get; set; }

    [Column("system_status")]
    public int SystemStatus { get; set; }

    [Column("spu_schedule")]
    [StringLength(64)]
    public string? SpuSchedule { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    [ForeignKey("ExtendedAgencyUuid")]
    [InverseProperty("Systems")]
    public virtual Agency ExtendedAgency { get; set; } = null!;
}
