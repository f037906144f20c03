using System.Drawing;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates
{
    /// <summary>
    /// Colours while a step runs.
    /// </summary>
    public sealed class RunningStateColor : BaseStateColor
    {
        public RunningStateColor()
            : base(Color.RoyalBlue, Color.LightSkyBlue)
        {
        }
    }
}
