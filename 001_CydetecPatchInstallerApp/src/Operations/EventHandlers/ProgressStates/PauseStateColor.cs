using System.Drawing;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates
{
    /// <summary>
    /// Colours while the work is paused for the cancel question.
    /// </summary>
    public sealed class PauseStateColor : BaseStateColor
    {
        public PauseStateColor()
            : base(Color.DarkGoldenrod, Color.LightYellow)
        {
        }
    }
}
