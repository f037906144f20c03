/*
 * Describes one file copy from a path relative to the assembly's folder to a target path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Cydetec.Patch.InstallerApp.Model.Component.Content.Copy
{
    [System.Serializable]
    public sealed class CopyModel : BaseModel
    {
        [XmlAttribute]
        public string From { get; set; }

        [XmlAttribute]
        public string To { get; set; }

        /// <summary>
        /// Joins the executing assembly's directory and From with a backslash and no normalization;
        /// for example From "bin\a.dll" gives that directory followed by "\bin\a.dll".
        /// </summary>
        public string GetAbsolutePathFrom()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + From;
        }

        public override string ToString()
        {
            return From + " => " + To;
        }
    }
}
