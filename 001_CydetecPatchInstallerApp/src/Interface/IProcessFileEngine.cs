/*
 * Contract for copying a file, deleting a file and copying everything from a source to a
 * destination, each call taking a logger and AsyncWorker.
 */
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Operations;

namespace Cydetec.Patch.InstallerApp.Interface
{
    public interface IProcessFileEngine
    {
        void Copy(string sourceFileName, string destFileName, LogBase logger, AsyncWorker asyncWorker);
        void Delete(string fileName, LogBase logger, AsyncWorker asyncWorker);
        void CopyAll(string source, string destination, LogBase logger, AsyncWorker asyncWorker);
    }
}
