/*
 * Declares a P/Invoke binding to the Win32 SetProcessDPIAware function exported by user32.dll.
 */
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;


namespace Cydetec.Patch.InstallerApp.DllImport {

    static internal class SafeNativeMethods {

        /// <summary>
        /// Returns true when the call succeeds.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        static internal extern bool SetProcessDPIAware();
    }
}
