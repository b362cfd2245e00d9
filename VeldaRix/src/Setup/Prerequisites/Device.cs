using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace VeldaRix.Setup.Prerequisites
{
    /// <summary>
    /// Describes one supported board: its display names, CPU architecture, accepted Windows builds
    /// and package sources.
    /// </summary>
    public abstract class Device
    {
        #region Device Attributes
        public abstract string DisplayName { get; }
        public abstract string DisplayShortName { get; }
        public ObservableCollection<Device> SupportedModels { get; set; }
        public abstract List<String> SupportedModelsName { get; }
        public abstract bool ExperimentalSupport { get; }
        /// <summary>
        /// Shown in brackets after DisplayName in the invalid package message, such as "[ARM64]".
        /// </summary>
        public abstract ImageEdition.Architecture CPUArch { get; }

        /// <summary>
        /// Min build number this device is compatible with. For checking compatiblity of Windows images.
        /// </summary>
        public abstract int MinBuildSupported { get; }

        /// <summary>
        /// Max build number this device is compatible with. For checking compatiblity of Windows images.
        /// </summary>
        public abstract int MaxBuildSupported { get; }

        /// <summary>
        /// Whether this device only supports GPT images with valid GPT-MSR. Necessitates a GPT workaround.
        /// </summary>
        public abstract bool RequiresGptWorkaround { get; }
        #endregion

        #region Package Sources
        public abstract GithubPackageSource DriversPackageSource { get; }
        public abstract GithubPackageSource UEFIPackageSource { get; }

        /// <summary>
        /// File names that must exist at the root of the extracted UEFI package.
        /// </summary>
        public abstract List<string> BootloaderFiles { get; }
        #endregion
    }
}
