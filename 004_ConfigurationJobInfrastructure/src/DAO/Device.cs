/*
 * Maps the dms.device table. Each row may point to one Agency through AgencyUuid and to one
 * Itmmodeltype through ItmModelTypeId. Both keys are nullable, so a device can exist without
 * either one, and the Devices collections on those classes are the other ends. Besides the
 * DeviceUuid key, DeviceId and PhysicalId each carry a unique index. The cp_uuid and
 * last_*_job_uuid columns are plain strings with no navigation property declared for them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ConfigurationJob.Infrastructure.Common;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.DAO;

[Table("device", Schema = "dms")]
[Index("DeviceId", Name = "device_id", IsUnique = true)]
[Index("PerAgencyBackupId", Name = "device_per_agency_backup_id_idx")]
[Index("PhysicalId", Name = "physical_id", IsUnique = true)]
[Index("AgencyUuid", Name = "valid_agency_uuid1")]
[Index("ItmModelTypeId", Name = "valid_itm_model_type_id__device1")]
public class Device : BaseDao
{
    [Key]
    [Column("device_uuid")]
    [StringLength(32)]
    public string DeviceUuid { get; set; } = null!;

    [Column("device_id")]
    [StringLength(65)]
    public string DeviceId { get; set; } = null!;

    /// <summary>
    /// Uniquely indexed like DeviceId, but nullable, so a device need not have a physical id.
    /// </summary>
    [Column("physical_id")]
    [StringLength(20)]
    public string? PhysicalId { get; set; }

    [Column("logical_id")]
    [StringLength(20)]
    public string? LogicalId { get; set; }

    [Column("device_name")]
    [StringLength(128)]
    public string DeviceName { get; set; } = null!;

    [Column("device_uid")]
    [StringLength(65)]
    public string? DeviceUid { get; set; }

    [Column("serial_number")]
    [StringLength(20)]
    public string SerialNumber { get; set; } = null!;

    [Column("device_full_path")]
    [StringLength(1023)]
    public string DeviceFullPath { get; set; } = null!;

    [Column("template_radio_flag")]
    public int TemplateRadioFlag { get; set; }

    /// <summary>
    /// Three characters long, matching the length of the Itmmodeltype key it refers to.
    /// </summary>
    [Column("itm_model_type_id")]
    [StringLength(3)]
    public string? ItmModelTypeId { get; set; }

    [Column("agency_uuid")]
    [StringLength(32)]
    public string? AgencyUuid { get; set; }

    [Column("sw_version")]
    [StringLength(32)]
    public string? SwVersion { get; set; }

    [Column("cp_uuid")]
    [StringLength(32)]
    public string? CpUuid { get; set; }

    [Column("last_job_uuid")]
    [StringLength(32)]
    public string? LastJobUuid { get; set; }

    [Column("last_executed_job_uuid")]
    [StringLength(32)]
    public string? LastExecutedJobUuid { get; set; }

    [Column("last_cp_update_job_uuid")]
    [StringLength(32)]
    public string? LastCpUpdateJobUuid { get; set; }

    [Column("unsynchronized")]
    public bool Unsynchronized { get; set; }

    [Column("template_name")]
    [StringLength(128)]
    public string TemplateName { get; set; } = null!;

    [Column("template_modified")]
    public int TemplateModified { get; set; }

    [Column("template_codeplug_version")]
    [StringLength(32)]
    public string? TemplateCodeplugVersion { get; set; }

    [Column("codeplug_modified")]
    public int CodeplugModified { get; set; }

    /// <summary>
    /// Stored as timestamp without time zone, so no offset is saved and the DateTime Kind does not
    /// survive the round trip.
    /// </summary>
    [Column("last_connect_date", TypeName = "timestamp without time zone")]
    public DateTime? LastConnectDate { get; set; }

    [Column("last_connect_proxy_name")]
    [StringLength(32)]
    public string? LastConnectProxyName { get; set; }

    [Column("notes")]
    [StringLength(1024)]
    public string? Notes { get; set; }

    [Column("ext_model_type")]
    [StringLength(5)]
    public string? ExtModelType { get; set; }

    [Column("notification_id")]
    [StringLength(256)]
    public string? NotificationId { get; set; }

    [Column("ms_logging_enabled")]
    public bool MsLoggingEnabled { get; set; }

    [Column("hw_config_info")]
    [StringLength(2048)]
    public string? HwConfigInfo { get; set; }

    [Column("hardware_id")]
    [StringLength(32)]
    public string? HardwareId { get; set; }

    [Column("lock_id")]
    public int LockId { get; set; }

    [Column("per_agency_backup_id")]
    [StringLength(32)]
    public string? PerAgencyBackupId { get; set; }

    /// <summary>
    /// ForeignKey ties this navigation to the AgencyUuid property above, so assigning either the id
    /// or the navigation links the device to an agency.
    /// </summary>
    [ForeignKey("AgencyUuid")]
    [InverseProperty("Devices")]
    public virtual Agency? Agency { get; set; }

    [ForeignKey("ItmModelTypeId")]
    [InverseProperty("Devices")]
    public virtual Itmmodeltype? ItmModelType { get; set; }
}
