using System.Drawing;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates
{
    /// <summary>
    /// Colours of a finished step.
    /// </summary>
    public sealed class CompleteStateColor : BaseStateColor
    {
        public CompleteStateColor()
            : base(Color.ForestGreen, Color.PaleGreen)
        {
        }
    }
}
