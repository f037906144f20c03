using System;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers
{
    /**
     * Delegate that handles the event to set a filename.
     */
    public delegate void SetFileNameEventHandler(Object sender, EventArgs e, string text);
}
