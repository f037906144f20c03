/*
 * Describes an installer to run, its arguments and the exit codes it may return.
 */
using System;
using System.Linq;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [System.Serializable]
    public sealed class InstallModel : BaseModel
    {
        public string File { get; set; }

        public string CommandArgs { get; set; }

        public string ReturnCode { get; set; } = string.Empty;

        /// <summary>
        /// ReturnCode is split on '|' and each part compared as an exact string; "0|3010" accepts
        /// 3010, and the default empty string accepts no code.
        /// </summary>
        public bool IsExpected(int exitCode)
        {
            return ReturnCode.Split('|').ToList().Contains(exitCode.ToString());
        }
    }
}
