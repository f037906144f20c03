/*
 * Contract for an operation applied to an InstallPackageModel through an AsyncWorker, returning a
 * success flag.
 */
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Operations;

namespace Cydetec.Patch.InstallerApp.Interface
{
    public interface IFilesOperation
    {
        bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model);
    }
}
