/*
 * Turns an install package description in XML into an InstallPackageModel, and writes a model back
 * out as XML, both with XmlSerializer. The parameterless Read opens install.xml through the path
 * overload, which checks and opens the file. That overload passes the open stream to the stream
 * overload, which deserializes it.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;

namespace Cydetec.Patch.InstallerApp.Operations
{
    public class PackageXmlReader : IPackageXmlReader
    {
        /// <summary>
        /// A relative path, so it is resolved against the process's current working directory.
        /// </summary>
        private readonly string configurationFile = "install.xml";

        private LogBase logger;

        public void SetLogger(LogBase logger)
        {
            this.logger = logger;
        }

        public virtual InstallPackageModel Read()
        {
            return Read(configurationFile);
        }

        public virtual InstallPackageModel Read(string filePath)
        {
            Guard.ThrowIfNullOrEmpty<ArgumentException>(filePath, nameof(filePath));

            // A missing file raises a FileNotFoundException that names the path before any open is
            // attempted.
            Guard.Throw<FileNotFoundException>(() => !File.Exists(filePath), $"The configuration file {filePath} was not found.");

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The file stream is closed whether deserialization returns or throws.
                return Read(stream);
            }
        }

        public virtual InstallPackageModel Read(Stream stream)
        {
            Guard.ThrowIfNull<ArgumentNullException>(stream, nameof(stream));

            var serializer = new XmlSerializer(typeof(InstallPackageModel));

            return (InstallPackageModel)serializer.Deserialize(stream);
        }

        public virtual MemoryStream GetXml(InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            var stream = new MemoryStream();

            var ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the serializer from adding its
            // default xsi and xsd namespace declarations to the root element.
            ns.Add(string.Empty, string.Empty);

            var serializer = new XmlSerializer(typeof(InstallPackageModel));

            var settings = new XmlWriterSettings
            {
                Indent = true,
                OmitXmlDeclaration = true,
                IndentChars = "\t",
            };

            var xmlWriter = XmlWriter.Create(stream, settings);

            serializer.Serialize(xmlWriter, model, ns);

            // The stream is returned without being rewound, and the caller owns it from here.
            return stream;
        }
    }
}
