/*
 * A node in a folder tree: ParentFolder and SubFolders link folders both ways, and Name and
 * AgencyId must be given when it is created.
 */
using ConfigurationJob.Domain.Common;

namespace ConfigurationJob.Domain.Entities;

public class Folder : BaseEntity
{
    public required string Name { get; init; }
    public Folder ParentFolder { get; init; }
    public ICollection<Folder> SubFolders { get; init; }
    public required string AgencyId { get; init; }
}
