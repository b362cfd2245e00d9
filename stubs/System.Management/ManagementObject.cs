// Stand-in for WMI's ManagementObject: a Win32_DiskDrive of the stand-in machine, with the
// properties Index (uint), Model, MediaType (string) and Size (ulong, bytes).
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(uint index, ulong size)
        {
            properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                { "Index", index },
                { "Model", "Stand-in Disk " + index },
                { "MediaType", "Removable Media" },
                { "Size", size }
            };
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }

        public void Dispose() { }
    }
}
