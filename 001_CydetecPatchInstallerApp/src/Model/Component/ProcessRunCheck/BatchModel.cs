/*
 * Holds a batch file, its command and an expected return code; ToString renders, for example,
 * "check.bat => run = 0".
 */
using System;

namespace Cydetec.Patch.InstallerApp.Model.Component.ProcessRunCheck
{
    [Serializable]
    public sealed class BatchModel : BaseModel
    {
        public string File { get; set; }

        public string Command { get; set; }

        public int ReturnCode { get; set; }

        public override string ToString()
        {
            return $"{File} => {Command} = {ReturnCode}";
        }
    }
}
