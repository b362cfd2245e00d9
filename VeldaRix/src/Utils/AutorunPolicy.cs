using System.Threading.Tasks;
using Microsoft.Win32;

namespace VeldaRix.Utils
{
    /// <summary>
    /// The machine policy that turns autorun off per drive type (NoDriveTypeAutoRun), which also
    /// stops Windows from offering to format the new partitions.
    /// </summary>
    static class AutorunPolicy
    {
        private const string PolicyKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer";
        private const string PolicyValueName = "NoDriveTypeAutoRun";

        /// <summary>
        /// Every bit set: autorun is off for all drive types.
        /// </summary>
        public const uint DisableForAllDrivesValue = 0xFF;

        /// <summary>
        /// Returns null when the policy is not set.
        /// </summary>
        public static Task<uint?> GetValue()
        {
            return Task.Run(() =>
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PolicyKeyPath))
                {
                    object value = key?.GetValue(PolicyValueName);
                    return value == null ? (uint?)null : unchecked((uint)(int)value);
                }
            });
        }

        /// <summary>
        /// Null removes the policy value, so that Windows is back to its default.
        /// </summary>
        public static Task SetValue(uint? value)
        {
            return Task.Run(() =>
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PolicyKeyPath))
                {
                    if (value == null)
                        key.DeleteValue(PolicyValueName, false);
                    else
                        key.SetValue(PolicyValueName, unchecked((int)value.Value), RegistryValueKind.DWord);
                }
            });
        }
    }
}
