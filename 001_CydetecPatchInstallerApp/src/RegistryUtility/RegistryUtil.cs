/*
 * Looks up an installed component in the machine-wide uninstall registry entries. It reads each
 * subkey's display name, version, publisher, install location and uninstall string, then picks the
 * entry whose name matches and whose install directory exists. The result is returned as
 * RegistryInformation; when nothing matches, ComponentNotInstalledException is thrown.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Operations;

namespace Cydetec.Patch.InstallerApp.RegistryUtility
{
    public class RegistryUtil : BaseObject
    {
        public virtual RegistryInformation GetInstallationInformation(string componentName)
        {
            Guard.ThrowIfNullOrEmpty<ArgumentNullException>(componentName, nameof(componentName));

            RegistryKey registryKey = Registry.LocalMachine;
            // On 64-bit Windows only the Wow6432Node view is searched; otherwise the native
            // uninstall key is used.
            string subKey = Environment.Is64BitOperatingSystem ? "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall" : "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            var uninstallKey = registryKey?.OpenSubKey(subKey);
            // Entries without a DisplayName are dropped, and the rest are sorted by name, so the
            // first match below is the earliest name in that order.
            var keys = uninstallKey
                ?.GetSubKeyNames()
                .Select((x) =>
                {
                    // Each subkey is opened and disposed inside the projection, after all its
                    // values have been read.
                    using (RegistryKey applicationKey = registryKey.OpenSubKey(subKey + "\\" + x))
                    {
                        return new
                        {
                            Name = (string)applicationKey?.GetValue("DisplayName"),
                            AppVersion = applicationKey?.GetValue("DisplayVersion"),
                            Publisher = (string)applicationKey?.GetValue("Publisher"),
                            InstallLocation = (string)applicationKey?.GetValue("InstallLocation"),
                            UninstallString = applicationKey?.GetValue("UninstallString") as string
                        };
                    }
                })
                .Where(x => x.Name != null)
                .OrderBy(x => x.Name)
                .ToList();
            uninstallKey?.Dispose();

            // A match needs a trimmed, case-insensitive name equal to componentName, an existing
            // install directory and a non-empty uninstall string. E.g. " iTMUpdater " matches
            // "ITMUPDATER".
            var registryInfo = keys?.Where(a => a.Name.Trim().Equals(componentName.Trim(), StringComparison.InvariantCultureIgnoreCase)).Where(x => Directory.Exists(x.InstallLocation)).Where(x => !string.IsNullOrEmpty(x.UninstallString)).FirstOrDefault();
            // Also covers a missing uninstall key, where keys and registryInfo are null.
            if (string.IsNullOrEmpty(registryInfo?.InstallLocation) || !Directory.Exists(registryInfo?.InstallLocation))
            {
                throw new ComponentNotInstalledException(string.Format(ResourceMap.RegistryUtil_ComponentNotInstalledError, componentName));
            }

            return new RegistryInformation()
            {
                AppVersion = Version.TryParse(registryInfo.AppVersion?.ToString(), out var appVersion) ? appVersion : null,
                InstallLocation = registryInfo.InstallLocation,
                Name = registryInfo.Name,
                Publisher = registryInfo.Publisher
            };
        }
    }
}
