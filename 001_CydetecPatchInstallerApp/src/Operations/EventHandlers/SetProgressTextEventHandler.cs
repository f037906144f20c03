using System;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers
{
    /**
     * Delegate that handles the event to set progress text.
     */
    public delegate void SetProgressTextEventHandler(Object sender, EventArgs e, string text);
}
