using System;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers
{
    /**
     * Event Handler that will raise a sub-progress event.
     */
    public delegate void ReportSubProgress(Object sender, EventArgs e, int percentageComplete, string text = null);
}
