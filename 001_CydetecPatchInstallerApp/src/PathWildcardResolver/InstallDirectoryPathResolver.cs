/*
 * Resolves the InstallDirectory wildcard to the component's install location as recorded, with no
 * lookup or fallback.
 */
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public class InstallDirectoryPathResolver : IPathWildcardResolver
    {
        public string GetPath(ComponentModel componentModel)
        {
            return componentModel.InstallationInformation.InstallLocation;
        }

        public string GetWildcard()
        {
            return "InstallDirectory";
        }
    }
}
