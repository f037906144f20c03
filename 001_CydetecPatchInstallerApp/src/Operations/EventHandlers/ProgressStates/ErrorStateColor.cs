using System.Drawing;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates
{
    /// <summary>
    /// Colours after a failure or a cancel.
    /// </summary>
    public sealed class ErrorStateColor : BaseStateColor
    {
        public ErrorStateColor()
            : base(Color.Firebrick, Color.MistyRose)
        {
        }
    }
}
