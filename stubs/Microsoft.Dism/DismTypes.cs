// Stands in for Microsoft.Dism (the .NET wrapper of Windows' DISM API): the types its callers use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Microsoft.Dism
{
    public enum DismLogLevel
    {
        LogErrorsWarningsInfo
    }

    /// <summary>Values as in a WIM's WINDOWS/ARCH.</summary>
    public enum DismProcessorArchitecture
    {
        Intel = 0,
        ARM = 5,
        AMD64 = 9,
        ARM64 = 12
    }

    public delegate void DismProgressCallback(DismProgress progress);

    public class DismProgress
    {
        internal DismProgress(int current, int total)
        {
            Current = current;
            Total = total;
        }

        public int Current { get; private set; }
        public int Total { get; private set; }
    }

    /// <summary>An offline Windows image: a folder holding a Windows folder.</summary>
    public class DismSession : IDisposable
    {
        internal DismSession(string imagePath)
        {
            ImagePath = imagePath;
        }

        internal string ImagePath { get; private set; }

        /// <summary>
        /// Dispose closes nothing here, whereas Microsoft.Dism's DismSession closes its DISM
        /// session when disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DismDriverPackage
    {
        internal DismDriverPackage(string publishedName)
        {
            PublishedName = publishedName;
        }

        public string PublishedName { get; private set; }
    }

    public class DismDriverPackageCollection : ReadOnlyCollection<DismDriverPackage>
    {
        internal DismDriverPackageCollection(IList<DismDriverPackage> list) : base(list)
        {
        }
    }

    public class DismImageInfo
    {
        public int ImageIndex { get; internal set; }
        public string ImageName { get; internal set; }
        public string ImageDescription { get; internal set; }
        public DismProcessorArchitecture Architecture { get; internal set; }
        public Version ProductVersion { get; internal set; }
        public string EditionId { get; internal set; }
        public CultureInfo DefaultLanguage { get; internal set; }
    }

    public class DismImageInfoCollection : ReadOnlyCollection<DismImageInfo>
    {
        internal DismImageInfoCollection(IList<DismImageInfo> list) : base(list)
        {
        }
    }
}
