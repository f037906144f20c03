/*
 * Contract that supplies a wildcard string and a path string for a given ComponentModel.
 */
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public interface IPathWildcardResolver
    {
        string GetWildcard();
        string GetPath(ComponentModel componentModel);
    }
}
