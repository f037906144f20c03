// Stand-in for WMI's System.Management (see the README): answers "SELECT * FROM Win32_Process"
// from /proc, with the members and properties that ProcessRunCheck reads.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        /// <summary>
        /// Only "SELECT * FROM Win32_Process" is answered, whatever the query says.
        /// </summary>
        public ManagementObjectSearcher(string queryString)
        {
        }

        /// <summary>
        /// One Win32_Process object per process folder under /proc; a process that ends while it
        /// is read is left out.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var processes = new List<ManagementBaseObject>();
            var bootLine = File.ReadAllLines("/proc/stat").First(line => line.StartsWith("btime "));
            var boot = DateTimeOffset.FromUnixTimeSeconds(long.Parse(bootLine.Substring(6), CultureInfo.InvariantCulture));
            foreach (var folder in Directory.GetDirectories("/proc"))
            {
                if (!uint.TryParse(Path.GetFileName(folder), out var processId))
                {
                    continue;
                }

                try
                {
                    processes.Add(ReadProcess(folder, processId, boot));
                }
                catch (IOException)
                {
                }
            }

            return new ManagementObjectCollection(processes);
        }

        public void Dispose()
        {
        }

        private static ManagementObject ReadProcess(string folder, uint processId, DateTimeOffset boot)
        {
            var name = File.ReadAllText(Path.Combine(folder, "comm")).Trim();
            var commandLine = File.ReadAllText(Path.Combine(folder, "cmdline")).Replace('\0', ' ').Trim();
            var executablePath = ReadLink(Path.Combine(folder, "exe"));

            return new ManagementObject(new Dictionary<string, object>
            {
                ["__RELPATH"] = $"Win32_Process.Handle=\"{processId}\"",
                ["Caption"] = name,
                ["CommandLine"] = commandLine.Length == 0 ? null : commandLine,
                ["CreationDate"] = ManagementDateTimeConverter.ToDmtfDateTime(StartTime(folder, boot)),
                ["CSName"] = Environment.MachineName,
                ["Description"] = name,
                ["ExecutablePath"] = executablePath,
                ["Name"] = name,
                ["OSName"] = Environment.OSVersion.VersionString,
                ["ProcessId"] = processId,
                ["WindowsVersion"] = Environment.OSVersion.Version.ToString(),
            });
        }

        [DllImport("libc", EntryPoint = "readlink")]
        private static extern IntPtr NativeReadLink(string path, byte[] buffer, IntPtr size);

        /// <summary>
        /// Null where the link cannot be read, as for another user's process; WMI leaves the path
        /// empty then too.
        /// </summary>
        private static string ReadLink(string path)
        {
            var buffer = new byte[4096];
            var length = NativeReadLink(path, buffer, (IntPtr)buffer.Length).ToInt64();
            return length <= 0 ? null : Text.Encoding.UTF8.GetString(buffer, 0, (int)length);
        }

        /// <summary>
        /// Field 22 of /proc/PID/stat counts clock ticks (100 a second) from boot, given as btime
        /// in /proc/stat and read once per query.
        /// </summary>
        private static DateTime StartTime(string folder, DateTimeOffset boot)
        {
            var stat = File.ReadAllText(Path.Combine(folder, "stat"));
            var fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            var ticks = long.Parse(fields[19], CultureInfo.InvariantCulture);
            return boot.AddSeconds(ticks / 100.0).LocalDateTime;
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly IList<ManagementBaseObject> objects;

        internal ManagementObjectCollection(IList<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator() => objects.GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        private readonly IDictionary<string, object> values;

        internal ManagementBaseObject(IDictionary<string, object> values)
        {
            this.values = values;
        }

        public object this[string propertyName] => values.TryGetValue(propertyName, out var value) ? value : null;

        /// <summary>
        /// The class's own properties; the system ones, such as __RELPATH, are read by name only.
        /// </summary>
        public PropertyDataCollection Properties =>
            new PropertyDataCollection(values.Where(pair => !pair.Key.StartsWith("__")).Select(pair => new PropertyData(pair.Key, pair.Value)).ToList());

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> values)
            : base(values)
        {
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly IList<PropertyData> properties;

        internal PropertyDataCollection(IList<PropertyData> properties)
        {
            this.properties = properties;
        }

        public IEnumerator GetEnumerator() => properties.GetEnumerator();
    }

    /// <summary>
    /// WMI dates are DMTF strings: yyyyMMddHHmmss.ffffff followed by the offset in minutes.
    /// </summary>
    public static class ManagementDateTimeConverter
    {
        public static DateTime ToDateTime(string dmtfDate)
        {
            var local = DateTime.ParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            var offset = TimeSpan.FromMinutes(int.Parse(dmtfDate.Substring(21), CultureInfo.InvariantCulture));
            return new DateTimeOffset(local, offset).LocalDateTime;
        }

        public static string ToDmtfDateTime(DateTime date)
        {
            var offset = TimeZoneInfo.Local.GetUtcOffset(date);
            return date.ToString("yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture) + ((int)offset.TotalMinutes).ToString("+000;-000", CultureInfo.InvariantCulture);
        }
    }
}
