/*
 * Base logger that appends timestamped lines, each tagged with its caller, to a file whose path
 * subclasses supply by overriding GetLogFolderPath. The constructor picks the folder and creates
 * it. Each Error, Warn or Info call finds the caller's class on the stack and builds a tag.
 * LogToFile then opens the file, appends one line and closes it again, all under a per-instance
 * lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Cydetec.Patch.InstallerApp.Log
{
    public abstract class LogBase
    {
        private readonly object lockObj = new object();
        /// <summary>
        /// Applies when the constructor gets null, empty or whitespace; otherwise the trimmed
        /// location replaces it.
        /// </summary>
        private readonly string folderPath = @"C:\Pritatro\iTMData\logs\";

        protected LogBase(string logLocation)
        {
            if (!string.IsNullOrWhiteSpace(logLocation))
            {
                folderPath = logLocation.Trim();
            }

            // Only the folder is created here; the file itself is created by AppendText on the
            // first write.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Overrides return a file path inside this folder, and LogToFile appends to whatever this
        /// returns.
        /// </summary>
        public virtual string GetLogFolderPath()
        {
            return folderPath;
        }

        public virtual void Error(string message, [CallerMemberName] string callerMemberName = null)
        {
            // Frame 1 is the method that called Error, and its ReflectedType names the class; when
            // that is null the message is dropped and nothing is written.
            var callerClassType = new StackTrace().GetFrame(1).GetMethod().ReflectedType;
            if (callerClassType == null)
            {
                return;
            }
            var callerClassName = callerClassType.Name + "." + callerMemberName;
            // The "Class.Member" tag is cut to 20 characters; for example
            // "ITMProxyLanguageResolver.GetLanguage" becomes "ITMProxyLanguageReso".
            LogToFile($"[{DateTime.UtcNow}][{callerClassName.Substring(0, Math.Min(callerClassName.Length, 20))}] => ERROR: {message}");
        }

        public virtual void Error(string message, Exception e, [CallerMemberName] string callerMemberName = null)
        {
            var callerClassType = new StackTrace().GetFrame(1).GetMethod().ReflectedType;
            if (callerClassType == null)
            {
                return;
            }
            var callerClassName = callerClassType.Name + "." + callerMemberName;
            LogToFile($"[{DateTime.UtcNow}][{callerClassName.Substring(0, Math.Min(callerClassName.Length, 20))}] => ERROR: {message}");
            // The message and the exception's ToString are written as two lines, and the file is
            // opened once for each.
            LogToFile($"[{DateTime.UtcNow}][{callerClassName.Substring(0, Math.Min(callerClassName.Length, 20))}] => ERROR: {e}");
        }

        public virtual void Info(string message, [CallerMemberName] string callerMemberName = null)
        {
            var callerClassType = new StackTrace().GetFrame(1).GetMethod().ReflectedType;
            if (callerClassType == null)
            {
                return;
            }
            var callerClassName = callerClassType.Name + "." + callerMemberName;
            // Info keeps up to 60 characters of the caller tag, while Error and Warn keep 20.
            LogToFile($"[{DateTime.UtcNow}][{callerClassName.Substring(0, Math.Min(callerClassName.Length, 60))}] => INFO: {message}");
        }

        public virtual void Warn(string message, [CallerMemberName] string callerMemberName = null)
        {
            var callerClassType = new StackTrace().GetFrame(1).GetMethod().ReflectedType;
            if (callerClassType == null)
            {
                return;
            }
            var callerClassName = callerClassType.Name + "." + callerMemberName;
            LogToFile($"[{DateTime.UtcNow}][{callerClassName.Substring(0, Math.Min(callerClassName.Length, 20))}] => WARN: {message}");
        }

        private void LogToFile(string message)
        {
            // The lock belongs to this instance, so it orders only the writes made through this
            // one logger object.
            lock (lockObj)
            {
                var logFile = File.AppendText(GetLogFolderPath());
                logFile.WriteLine(message);
                logFile.Dispose();
            }
        }
    }
}
