/*
 * Root of the install package XML, holding component entries and a product version, with helpers
 * for the backup and log folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;

namespace Cydetec.Patch.InstallerApp.Model
{
    [System.Serializable]
    [XmlRoot("InstallPackage")]
    public class InstallPackageModel
    {
        [XmlElement("Components")]
        public List<Component.ComponentsModel> Components { get; set; } = new List<Component.ComponentsModel>();

        public string ProductVersion { get; set; }

        /// <summary>
        /// Only the first Components entry is used; with none, each read returns a new empty
        /// ComponentModel, so values set through it are lost.
        /// </summary>
        public ComponentModel Component => Components.FirstOrDefault()?.Component ?? new ComponentModel();

        public string GetOrCreateBackupLocation()
        {
            // A null BackupLocation makes Exists return false and CreateDirectory throw
            // ArgumentNullException.
            if (!Directory.Exists(Component.BackupLocation))
            {
                Directory.CreateDirectory(Component.BackupLocation);
            }

            return Component.BackupLocation;
        }

        public string GetLogLocation()
        {
            // The empty string makes LogBase fall back to its default folder; otherwise
            // PathResolver resolves the location with this component.
            if (Component.LogLocation == null)
            {
                return string.Empty;
            }

            var resolverConfig = PathResolverConfig.DefaultConfig;
            var pathResolver = new PathResolver(resolverConfig);
            return pathResolver.ResolvePath(Component.LogLocation, Component);
        }
    }
}
