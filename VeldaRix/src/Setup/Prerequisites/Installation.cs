/*
 * Gathers everything one installation needs, with each member set independently by callers, and
 * keeps the static list of devices the program offers.
 */
using System.Collections.Generic;
using VeldaRix.Setup.Prerequisites.Devices;

namespace VeldaRix.Setup.Prerequisites
{
    public class Installation
    {
        public Disk Disk { get; set; }
        public Device Device { get; set; }
        public Image Image { get; set; }
        public ImageEdition ImageEdition { get; set; }
        public DriversPackage DriversPackage { get; set; }
        public UEFIPackage UEFIPackage { get; set; }
        public InstallOptions InstallOptions { get; set; }
        public BootConfig BootConfig { get; set; }

        public bool CompressionRequired { get; set; }

        /// <summary>
        /// One shared instance of each device class, so supporting another board means adding an
        /// instance of its Device subclass here.
        /// </summary>
        public static readonly List<Device> SupportedDevices = new List<Device>()
        {
            new RPi3_ARM64(),
            new RPi4_ARM64(),
        };

        public Installation() { }
    }
}
