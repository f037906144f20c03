using System;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers
{
    /**
 * Delegate that handles the event when an asynchronous process has reported progress.
 */
    public delegate void ReportProgressStateEventHandler(Object sender, EventArgs e, BaseStateColor state);
}
