using System.Drawing;

namespace Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates
{
    /// <summary>
    /// Colours of a progress bar in one state: BackColor fills the top, ForeColor the bottom.
    /// </summary>
    public class BaseStateColor
    {
        public BaseStateColor()
            : this(Color.SteelBlue, Color.LightSteelBlue)
        {
        }

        protected BaseStateColor(Color foreColor, Color backColor)
        {
            ForeColor = foreColor;
            BackColor = backColor;
        }

        public Color ForeColor { get; }

        public Color BackColor { get; }
    }
}
