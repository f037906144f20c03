namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Copies the files the patch touches into the backup folder.
    /// </summary>
    public interface IBackupFilesOperation : IFilesOperation
    {
    }
}
