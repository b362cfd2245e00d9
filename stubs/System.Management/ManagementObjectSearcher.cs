// Stand-in for WMI's System.Management (ManagementObjectSearcher, ManagementObjectCollection,
// ManagementObject): answers "SELECT ... FROM Win32_DiskDrive" from the stand-in machine's disk files,
// "\\.\PhysicalDriveN" in the working directory. Other queries are not supported.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            if (!Regex.IsMatch(query, @"^\s*SELECT\s+.+\s+FROM\s+Win32_DiskDrive\s*$", RegexOptions.IgnoreCase))
                throw new NotSupportedException("Only SELECT ... FROM Win32_DiskDrive is supported: " + query);

            var disks = new DirectoryInfo(Environment.CurrentDirectory).GetFiles()
                .Select(file => new { File = file, Match = Regex.Match(file.Name, @"^\\\\\.\\PhysicalDrive(\d+)$") })
                .Where(disk => disk.Match.Success)
                .Select(disk => new ManagementObject(uint.Parse(disk.Match.Groups[1].Value), (ulong)disk.File.Length))
                .OrderBy(disk => (uint)disk["Index"]);
            return new ManagementObjectCollection(disks.ToList());
        }

        public void Dispose() { }
    }
}
