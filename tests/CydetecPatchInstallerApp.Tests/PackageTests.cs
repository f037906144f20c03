/*
 * Tests the patch installer against packages built by the Package helper. That helper sets the
 * working folder to the package folder, registers the component under the machine's uninstall key,
 * and removes both on disposal. ReadComponent wires the operations as the app does, reads
 * install.xml from the current folder and returns its component, so each test must write the XML
 * inside its using block before calling it. The tests cover language detection from each
 * component's own settings, path wildcard expansion, errors for a missing package or component,
 * and writing and re-reading the package XML.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Operations;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;
using Cydetec.Patch.InstallerApp.RegistryUtility;
using Xunit;

namespace CydetecPatchInstallerApp.Tests
{
    public class PackageTests
    {
        private static Cydetec.Patch.InstallerApp.Model.Component.ComponentModel ReadComponent()
        {
            // Each call builds a fresh set of operations; ReadXml must run before
            // GetInstallPackageModel has a component to return.
            var handle = Package.Handle(new AsyncWorker());
            handle.ReadXml();
            return handle.GetInstallPackageModel().Component;
        }

        [Fact]
        public void LanguageInitializationTakesTheClientsLanguage()
        {
            // Both cultures are saved and restored in finally, since the method under test changes
            // the thread's UI culture and the same thread may run later tests.
            var culture = Thread.CurrentThread.CurrentUICulture;
            var formatCulture = Thread.CurrentThread.CurrentCulture;
            using (var package = new Package("iTMClient").Registered())
            {
                package.WithFile(package.Install("configuration/config.ini"), "eclipse.product=x\nosgi.nl=de_DE\n").WithXml("");
                // LanguageInitialization is a non-public static method of the app's entry class,
                // so it is reached by reflection and invoked with no target and no arguments.
                var program = typeof(HandleFileOperations).Assembly.GetType("Cydetec.Patch.InstallerApp.Program");

                try
                {
                    program.GetMethod("LanguageInitialization", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

                    // With osgi.nl=de_DE in the client's config.ini, the resulting UI culture is
                    // the two-letter neutral culture de.
                    Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
                }
                finally
                {
                    Thread.CurrentThread.CurrentUICulture = culture;
                    Thread.CurrentThread.CurrentCulture = formatCulture;
                }
            }
        }

        [Fact]
        public void LanguageIsReadFromEachComponentsOwnSettings()
        {
            // A single resolver serves each component in turn; which settings file it reads
            // depends on the component name in install.xml.
            var resolver = new LanguageResolver(LanguageResolverConfig.DefaultConfig);

            using (var client = new Package("iTMClient").Registered())
            {
                // The ini names the configuration folder; its parent holds configuration/config.ini.
                var data = Path.Combine(client.Root, "data");
                client.WithFile(client.Install("iTMClient.exe"), "")
                      .WithFile(client.Install("iTMClient.ini"), "-configuration\n" + Path.Combine(data, "configuration") + "\n")
                      .WithFile(Path.Combine(data, "configuration", "config.ini"), "osgi.nl=pt_BR\n")
                      .WithXml("");
                // The locale pt_BR resolves to the neutral language pt.
                Assert.Equal("pt", resolver.ResolveLanguage(ReadComponent()));
            }

            using (var proxy = new Package("iTM Proxy").Registered())
            {
                var data = Path.Combine(proxy.Root, "data");
                // The proxy's exe.config names its data folder, where etc/config.xml holds the
                // StartLanguage setting; the resolver maps that value to de here.
                proxy.WithFile(proxy.Install("bin/iTMProxyModern.exe.config"), $"<configuration><appSettings><add key=\"ProgramDataPath\" value=\"{data}\" /></appSettings></configuration>")
                     .WithFile(Path.Combine(data, "etc", "config.xml"), "<iTMProxyConfig><IntConfig><config name=\"StartLanguage\">7</config></IntConfig></iTMProxyConfig>")
                     .WithXml("");
                Assert.Equal("de", resolver.ResolveLanguage(ReadComponent()));
            }

            using (var updater = new Package("iTMUpdater").Registered())
            {
                // Without a config naming the data folder, the legacy Bin\etc folder is read.
                updater.WithFile(updater.Install("Bin/etc/config.xml"), "<iTMProxyConfig><IntConfig><config name=\"StartLanguage\">17</config></IntConfig></iTMProxyConfig>")
                       .WithXml("");
                // The updater's Bin/etc/config.xml carries the same StartLanguage setting, which
                // resolves to ja here.
                Assert.Equal("ja", resolver.ResolveLanguage(ReadComponent()));
            }

            using (var unknown = new Package("Other").Registered())
            {
                unknown.WithXml("");
                // A component name the resolver does not know yields null rather than a default
                // language.
                Assert.Null(resolver.ResolveLanguage(ReadComponent()));
            }
        }

        [Fact]
        public void EachWildcardIsResolved()
        {
            // Two packages are registered because the updater wildcard is resolved from the
            // separately installed updater, while the other wildcards come from the component
            // being read.
            using (var updater = new Package("iTMUpdater").Registered())
            using (var package = new Package("iTM Proxy").Registered())
            {
                updater.WithFile(updater.Install("iTMUpdater.properties"), "port=1\ndatadir=/srv/updater\n");
                package.WithFile(package.Install("iTMClient.exe"), "")
                       .WithFile(package.Install("iTMClient.ini"), "-configuration\n/srv/client/configuration\n")
                       .WithFile(package.Install("bin/iTMProxyModern.exe.config"), "<configuration><appSettings><add key=\"ProgramDataPath\" value=\"/srv/proxy\" /></appSettings></configuration>")
                       .WithXml("");

                // All the wildcards sit in one string joined by |, so a single call and a single
                // comparison cover them.
                var resolved = new PathResolver(PathResolverConfig.DefaultConfig).ResolvePath(
                    "{InstallDirectory}|{ITMClientProgramDataDirectory}|{ITMClientUserConfigurationDirectory}|{ITMProxyProgramDataDirectory}|{ITMProxyUserConfigurationDirectory}|{iTMUpdaterProgramDataDirectory}",
                    ReadComponent());

                // The client's data folder is the parent of the ini's -configuration folder,
                // /srv/client from /srv/client/configuration. The proxy's user folder is its data
                // folder plus /etc, and the updater's data folder comes from the datadir line in
                // its properties file.
                Assert.Equal(package.InstallDirectory + "|/srv/client|/srv/client/configuration|/srv/proxy|/srv/proxy/etc|/srv/updater", resolved);
            }
        }

        [Fact]
        public void MissingPackageOrComponentIsReportedByName()
        {
            using (var package = new Package())
            {
                var handle = Package.Handle(new AsyncWorker());

                // With no install.xml in the current folder, ReadXml throws FileNotFoundException
                // naming the file.
                var missingXml = Assert.Throws<FileNotFoundException>(() => handle.ReadXml());
                Assert.Contains("install.xml", missingXml.Message);

                package.WithXml("");
                // The XML now exists, but this package skipped Registered(), so the component is
                // not installed.
                Assert.Throws<ComponentNotInstalledException>(() => handle.ReadXml());

                // A registered component whose folder is gone counts as not installed too.
                Package.Register(package.Name, "1.0.0", Path.Combine(package.Root, "gone"));
                // RegistryUtil is called directly here: a registry entry alone is not enough when
                // its InstallLocation folder does not exist.
                Assert.Throws<ComponentNotInstalledException>(() => new RegistryUtil().GetInstallationInformation(package.Name));
            }
        }

        [Fact]
        public void GetXmlWritesWhatReadReadsAgain()
        {
            using (var package = new Package().Registered())
            {
                package.WithXml(@"<Before><Install><File>setup.exe</File><CommandArgs>/quiet</CommandArgs><ReturnCode>0|3010</ReturnCode></Install>
<KillProcesses><Process>client.exe</Process></KillProcesses><RestorableFiles><File>\config\settings.ini</File></RestorableFiles></Before>
<Content><Copy From=""a.txt"" To=""\a.txt"" /><Remove Name=""\old.txt"" /></Content>");
                var reader = new PackageXmlReader();
                // Read with no argument reads install.xml from the current folder; Read(xml) below
                // reads a stream instead.
                var model = reader.Read();

                var xml = reader.GetXml(model);
                // The stream is rewound so that the second Read starts from the first byte.
                xml.Position = 0;
                var again = reader.Read(xml);

                Assert.Equal("8.3.81", again.ProductVersion);
                Assert.Equal(package.Name, again.Component.Name);
                // ReturnCode keeps the pipe-separated list as one string through the round trip.
                Assert.Equal("0|3010", again.Component.Before.Install[0].ReturnCode);
                Assert.Equal("client.exe", again.Component.Before.KillProcesses[0]);
                Assert.Equal(@"\config\settings.ini", again.Component.Before.RestorableFiles[0].File);
                Assert.Equal(@"\a.txt", again.Component.Content.Copy[0].To);
                Assert.Equal(@"\old.txt", again.Component.Content.Remove[0].Name);
            }
        }
    }
}
