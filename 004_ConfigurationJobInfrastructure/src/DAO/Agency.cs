/*
 * Maps the dms.agency table. Agencies form a tree through ParentAgencyUuid and own devices and
 * systems. The key is the 32-character AgencyUuid, while the numeric Id has its own unique index.
 * ParentAgency and InverseParentAgency are the two ends of one self-reference. Devices and Systems
 * are filled from the foreign keys held on Device and SystemEntity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Infrastructure.Common;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("agency", Schema = "dms")]
[Index("PerAgencyBackupId", Name = "agency_per_agency_backup_id_idx")]
[Index("Id", Name = "id", IsUnique = true)]
[Index("ParentAgencyUuid", Name = "valid_parentagency_uuid1")]
public class Agency : BaseDao
{
    [Key]
    [Column("agency_uuid")]
    [StringLength(32)]
    public string AgencyUuid { get; set; } = null!;

    /// <summary>
    /// Precision(20, 0) allows whole numbers of up to 20 digits, which is more than a long can
    /// hold, so the property is decimal.
    /// </summary>
    [Column("id")]
    [Precision(20, 0)]
    public decimal Id { get; set; }

    [Column("agency_name")]
    [StringLength(128)]
    public string AgencyName { get; set; } = null!;

    /// <summary>
    /// Null for an agency with no parent; such a root row has no ParentAgency to load.
    /// </summary>
    [Column("parent_agency_uuid")]
    [StringLength(32)]
    public string? ParentAgencyUuid { get; set; }

    [Column("root_flag")]
    public int RootFlag { get; set; }

    [Column("template_enforce_mask")]
    public int? TemplateEnforceMask { get; set; }

    [Column("use_sitewide_license")]
    public int UseSitewideLicense { get; set; }

    [Column("system_uuid")]
    [StringLength(32)]
    public string? SystemUuid { get; set; }

    [Column("license_host_identifier")]
    [StringLength(32)]
    public string? LicenseHostIdentifier { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    [InverseProperty("Agency")]
    public virtual ICollection<Device> Devices { get; set; } = new List<Device>();

    [InverseProperty("ParentAgency")]
    public virtual ICollection<Agency> InverseParentAgency { get; set; } = new List<Agency>();

    [ForeignKey("ParentAgencyUuid")]
    [InverseProperty("InverseParentAgency")]
    public virtual Agency? ParentAgency { get; set; }

    [InverseProperty("ExtendedAgency")]
    public virtual ICollection<SystemEntity> Systems { get; set; } = new List<SystemEntity>();
}
