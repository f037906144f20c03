using System.Windows.Forms;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Operations;

namespace Cydetec.Patch.InstallerApp
{
    /// <summary>
    /// Base for forms
    /// </summary>
    public class MainWindowBase : Form
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MainWindowBase()
            : base()
        {
        }
    }
}
