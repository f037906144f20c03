namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Removes the listed files from the install location.
    /// </summary>
    public interface IRemoveFilesOperation : IFilesOperation
    {
    }
}
