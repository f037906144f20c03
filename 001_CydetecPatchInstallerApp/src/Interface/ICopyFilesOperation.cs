namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Copies the package's files into the install location.
    /// </summary>
    public interface ICopyFilesOperation : IFilesOperation
    {
    }
}
