/*
 * Snapshot of a radio's configuration, held as init-only values that are fixed once the object
 * initializer ends.
 */
using ConfigurationJob.Domain.Common;

namespace ConfigurationJob.Domain.Entities;

public class Configuration : BaseEntity
{
    public string CodePlugUuid { get; init; }
    public string SwVersion { get; init; }
    public bool Unsynchronized { get; init; }
    public string TemplateName { get; init; }
    public int TemplateModified { get; init; }
    public string TemplateCodeplugVersion { get; init; }
    /// <summary>
    /// This is an int here, while Radio has a bool with the same name.
    /// </summary>
    public int CodeplugModified { get; init; }
    public bool MsLoggingEnabled { get; init; }
    public int LockId { get; init; }
}
