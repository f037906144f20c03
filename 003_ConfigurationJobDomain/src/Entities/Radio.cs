/*
 * A radio entity tied to its required model type and folder, with details that are fixed at
 * initialization.
 */
using ConfigurationJob.Domain.Common;

namespace ConfigurationJob.Domain.Entities;

public class Radio : BaseEntity
{
    public required string Tei { get; init; }
    public required string Name { get; init; }
    public string SerialNumber { get; init; }
    /// <summary>
    /// Has a private setter, so only code inside Radio can change it after creation.
    /// </summary>
    public Configuration Configuration { get; private set; }
    public string Notes { get; init; }
    public string RadioType { get; init; }
    public required ItmModelType FamilyType { get; init; }
    public required Folder Folder { get; init; }
    public string LastJobUuid { get; init; }
    public AlusLockStatus AlusLockStatus { get; init; }
    public bool CodeplugModified { get; init; }
}

/// <summary>
/// None is 0, which is the default for an unset value.
/// </summary>
public enum AlusLockStatus
{
    None,
    Egus,
    Alus
}
