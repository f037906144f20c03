namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Puts the restorable files back from the backup after the copy.
    /// </summary>
    public interface IRestorableFilesOperation : IFilesOperation
    {
    }
}
