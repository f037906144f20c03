namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Runs the installers listed before the content step.
    /// </summary>
    public interface IInstallPreRequesitesOperation : IFilesOperation
    {
    }
}
