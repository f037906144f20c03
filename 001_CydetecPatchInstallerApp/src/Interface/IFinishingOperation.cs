namespace Cydetec.Patch.InstallerApp.Interface
{
    /// <summary>
    /// Runs the installers listed after the content step and launches the product.
    /// </summary>
    public interface IFinishingOperation : IFilesOperation
    {
    }
}
