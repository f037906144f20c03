namespace ConfigurationJob.Application.Jobs;

public interface IFolderRepositoryAsync
{
    /// <summary>
    /// The folder's names from the root down, joined by "/"; empty for an unknown folder.
    /// </summary>
    Task<string> GetFolderPath(string folderId, CancellationToken cancellationToken);

    /// <summary>
    /// The path of each folder asked for, keyed by its uuid.
    /// </summary>
    Task<Dictionary<string, string>> GetFoldersPaths(IEnumerable<string> folderUuids, CancellationToken cancellationToken);
}
