namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Copies the backed-up files back into the install location.
    /// </summary>
    public interface IRestoreBackupOperation : IFilesOperation
    {
    }
}
