/*
 * Name, version, publisher and install location of a component's installation. ToString joins Name
 * and AppVersion, e.g. "App 1.2.0", and a null version prints nothing.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Model
{
    public sealed class RegistryInformation : BaseModel
    {
        public string Name { get; internal set; }

        public Version AppVersion { get; internal set; }

        public string Publisher { get; internal set; }

        public string InstallLocation { get; internal set; }

        public override string ToString()
        {
            return $"{Name} {AppVersion}";
        }
    }
}
