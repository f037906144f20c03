using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("QueueMetrics Patch Installer")]
[assembly: AssemblyDescription("A QueueMetrics Patch Installer")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Software Ltd.")]
[assembly: AssemblyProduct("QueueMetrics Patch Installer")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("en")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("1b790ab3-bf15-4114-9ced-287a009ce8e6")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
// To use the global Major-Build format, use the '*' character, like this: 
// [assembly: AssemblyVersion("1.0.*")]
[assembly: AssemblyVersion("8.3.81.0")]
[assembly: AssemblyFileVersion("8.3.81.0")]
[assembly: System.Resources.SatelliteContractVersion("8.3.81.0")]
