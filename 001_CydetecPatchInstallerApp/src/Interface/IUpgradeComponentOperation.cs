namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Runs the upgrade file of a MAJOR package.
    /// </summary>
    public interface IUpgradeComponentOperation : IFilesOperation
    {
    }
}
