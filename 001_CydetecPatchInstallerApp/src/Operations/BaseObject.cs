/*
 * Empty abstract base class from which AsyncWorker and RegistryUtil derive; it declares no
 * members.
 */
namespace Cydetec.Patch.InstallerApp.Operations
{
    public abstract class BaseObject { }
}
