using System;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers
{
    /**
     * Delegate that handles the event when an asynchronous process has been cancelled.
     */
    public delegate void CancelEventHandler(Object sender, EventArgs e);
}
