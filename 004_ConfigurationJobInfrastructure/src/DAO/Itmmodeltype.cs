/*
 * Maps the dms.itmmodeltype lookup table, keyed by a three-character id, with three required name
 * columns and an optional backup id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Infrastructure.Common;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("itmmodeltype", Schema = "dms")]
[Index("PerAgencyBackupId", Name = "itmmodeltype_per_agency_backup_id_idx")]
public class Itmmodeltype : BaseDao
{
    [Key]
    [Column("itm_model_type_id")]
    [StringLength(3)]
    public string ItmModelTypeId { get; set; } = null!;

    [Column("itm_model_type_name")]
    [StringLength(32)]
    public string ItmModelTypeName { get; set; } = null!;

    [Column("itm_model_type_name_on_gui")]
    [StringLength(32)]
    public string ItmModelTypeNameOnGui { get; set; } = null!;

    [Column("itm_model_type_name_in_cps")]
    [StringLength(32)]
    public string ItmModelTypeNameInCps { get; set; } = null!;

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    /// <summary>
    /// Filled from Device.ItmModelTypeId. The list starts empty rather than null, so callers can
    /// add devices without a null check.
    /// </summary>
    [InverseProperty("ItmModelType")]
    public virtual ICollection<Device> Devices { get; set; } = new List<Device>();
}
