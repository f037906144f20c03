/*
 * Argument checks that throw a caller-chosen exception type when a condition holds, building the
 * exception by reflection from the supplied constructor arguments.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;

namespace Cydetec.Patch.InstallerApp.Extensions
{
    public static class Guard
    {
        [DebuggerStepThrough]
        public static void Throw<T>(Func<bool> when, params object[] args) where T : Exception
        {
            // Activator picks the constructor of T that matches args; if none matches,
            // MissingMethodException is thrown instead of T.
            if (when())
                throw (Exception)Activator.CreateInstance(typeof(T), args);
        }

        public static void ThrowIfNull<T>(object subject, string name) where T : Exception
        {
            Throw<T>(() => (subject == null), name);
        }

        public static void ThrowIfNull(object subject, string name)
        {
            // ArgumentNullException(string) takes this single argument as the parameter name.
            ThrowIfNull<ArgumentNullException>(subject, name);
        }

        public static void ThrowIfNullOrEmpty(string subject, string name)
        {
            ThrowIfNullOrEmpty<ArgumentException>(subject, name);
        }

        public static void ThrowIfNullOrEmpty<T>(string subject, string name) where T : Exception
        {
            // Message comes first and name second, which fits ArgumentException(message,
            // paramName).
            Throw<T>(() => (string.IsNullOrEmpty(subject)), "'" + name + "' cannot be null or whitespace", name);
        }
    }
}
