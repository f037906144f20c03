/*
 * Carries a process name with its parsed property records and the raw WMI ManagementObject and
 * PropertyData values. Every collection defaults to an empty array, and ToString gives an empty
 * string when Name is null.
 */
using System.Collections.Generic;
using System.Management;

namespace Cydetec.Patch.InstallerApp.Model.Process
{
    public sealed class ProcessInformation
    {
        public IEnumerable<ProcessPropertyInformation> Properties { get; set; } = System.Array.Empty<ProcessPropertyInformation>();

        public string Name { get; internal set; }

        public IEnumerable<ManagementObject> RawValue { get; internal set; } = System.Array.Empty<ManagementObject>();

        public IEnumerable<PropertyData> RawPropertyData { get; internal set; } = System.Array.Empty<PropertyData>();

        public override string ToString()
        {
            return Name ?? "";
        }
    }
}
