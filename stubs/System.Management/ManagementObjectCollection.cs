// Stand-in for WMI's ManagementObjectCollection: the objects a ManagementObjectSearcher found.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Dispose releases nothing here, unlike WMI's collection, which frees its objects.
        /// </summary>
        public void Dispose() { }
    }
}
