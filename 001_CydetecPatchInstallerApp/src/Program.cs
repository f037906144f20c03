/*
 * Starts the installer: sets the thread cultures from the package settings and registry before any
 * window is built, opts into DPI awareness on newer systems, and enables visual styles. A named
 * mutex decides whether this process runs the update window, whose error code becomes the process
 * exit code. A process that finds the mutex already created shows a warning and exits with -20.
 * Language failures are logged and never stop startup.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cydetec.Patch.InstallerApp;
using Cydetec.Patch.InstallerApp.DllImport;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Operations;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.RegistryUtility;
using Cydetec.Patch.InstallerApp.Interface;

namespace Cydetec.Patch.InstallerApp
{
    static class Program
    {
        /// <summary>
        /// Код ошибка для случаев: Работает другой инсталлятор
        /// </summary>
        private const int AnotherInstallErrorCode = -20;

        [STAThreadAttribute]
        internal static void Main()
        {
            // This needs to happen first
            LanguageInitialization();
            
            // Major version 6 and above is where SetProcessDPIAware is available; older systems
            // skip the call.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                SafeNativeMethods.SetProcessDPIAware();
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool createdNew = false;
            // createdNew is false when another process already holds a handle to this name, which
            // is how a concurrent installer is detected.
            Mutex myMutex = new Mutex(true, "InstallerMutex", out createdNew);
            try
            {
                if (createdNew)
                {
                    // Only ownership is released; the open handle still keeps the name existing,
                    // so later processes still see createdNew as false.
                    myMutex.ReleaseMutex();
                    UpdateMainWindow main = new UpdateMainWindow();
                    Application.Run(main);
                    // Environment.Exit ends the process here with the window's ErrorCode, so
                    // control does not return past this line.
                    Environment.Exit(main.ErrorCode);
                }
                else
                {
                    // The dialog title comes from the assembly's title attribute.
                    MessageBox.Show(ResourceMap.Program_AnotherInstance, Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Environment.Exit(AnotherInstallErrorCode);
                    return;
                }
            }
            finally
            {
                myMutex?.Dispose();
            }
        }

        /// <summary>
        /// Obtains the language from the settings model and applies it to the UI CultureInfo
        /// </summary>
        internal static void LanguageInitialization()
        {
            LogBase log = LanguageResolverConfig.DefaultConfig.Logger;

            try
            {
                // Build a settings model - this is everything we get to load until the languages are initialized
                InstallPackageModel settings = ((IPackageXmlReader)new PackageXmlReader()).Read();
                var regUtil = new RegistryUtil();
                // Registry installation details are attached to the component before it is passed
                // to the resolver.
                settings.Component.InstallationInformation = regUtil.GetInstallationInformation(settings.Component.InstallationName);
                LanguageResolver languageResolver = new LanguageResolver(LanguageResolverConfig.DefaultConfig); 

                // Resolve the language for the component
                string referenceLanguage = languageResolver.ResolveLanguage(settings.Component);

                // A null or empty result leaves both thread cultures as they were.
                if (string.IsNullOrEmpty(referenceLanguage))
                {
                    log.Warn("Language setting for " + settings.Component.InstallationName + " was not resolved. Using default language.", "LanguageInitialization");
                    return;
                }

                // Apply the language to the current thread
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(referenceLanguage);
                // Formatting and UI culture get the same language name.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(referenceLanguage);
            }
            catch (Exception ex)
            {
                // Any failure, including reading the package XML, is logged and startup continues.
                log.Error("Failed to obtain language setting " + ex.Message + ". Using default language.", "LanguageInitialization");
            }

            return;
        }
    }
}
