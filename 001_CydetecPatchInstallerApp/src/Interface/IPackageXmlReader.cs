/*
 * Contract that reads an InstallPackageModel, produces XML for a model as a MemoryStream, and
 * accepts a logger.
 */
using System.IO;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;

namespace Cydetec.Patch.InstallerApp.Interface
{
    public interface IPackageXmlReader
    {
        InstallPackageModel Read();
        MemoryStream GetXml(InstallPackageModel model);
        void SetLogger(LogBase logger);
    }
}
