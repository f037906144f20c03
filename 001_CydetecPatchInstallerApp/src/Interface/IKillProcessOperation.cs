namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Ends the processes listed before the content step.
    /// </summary>
    public interface IKillProcessOperation : IFilesOperation
    {
    }
}
