// Stands in for ManagedWimLib (the .NET wrapper of wimlib): opens a WIM and extracts an image with
// progress, handing the work on to Debian's wimlib (libwim.so.15).
using System;
using Wimlib;

namespace ManagedWimLib
{
    public enum OpenFlags
    {
        DEFAULT = 0
    }

    [Flags]
    public enum ExtractFlags
    {
        NONE = 0,
        COMPACT_LZX = WimlibNative.ExtractFlagCompactLzx
    }

    public enum ProgressMsg
    {
        EXTRACT_FILE_STRUCTURE = WimlibNative.MsgExtractFileStructure,
        EXTRACT_STREAMS = WimlibNative.MsgExtractStreams,
        EXTRACT_METADATA = WimlibNative.MsgExtractMetadata
    }

    public enum CallbackStatus
    {
        CONTINUE = 0
    }

    public delegate CallbackStatus ProgressCallback(ProgressMsg msg, object info, object progctx);

    /// <summary>The counters of an extraction progress message.</summary>
    public class ProgressInfo_Extract
    {
        private readonly WimlibExtractInfo info;

        internal ProgressInfo_Extract(WimlibExtractInfo info)
        {
            this.info = info;
        }

        public ulong TotalBytes { get { return info.TotalBytes; } }
        public ulong CompletedBytes { get { return info.CompletedBytes; } }
        public ulong CurrentFileCount { get { return info.CurrentFileCount; } }
        public ulong EndFileCount { get { return info.EndFileCount; } }
    }

    public class Wim : IDisposable
    {
        private IntPtr wim;

        private Wim(IntPtr wim)
        {
            this.wim = wim;
        }

        public static Wim OpenWim(string wimFile, OpenFlags openFlags, ProgressCallback callback, object userData)
        {
            WimlibProgress progress = null;
            if (callback != null)
            {
                progress = (msg, info) =>
                {
                    // Messages 0..8 are wimlib's extraction messages, all with extract info.
                    object extractInfo = msg <= 8 ? new ProgressInfo_Extract(WimlibExtractInfo.Read(info)) : null;
                    callback((ProgressMsg)msg, extractInfo, userData);
                };
            }
            return new Wim(WimlibNative.Open(wimFile, (int)openFlags, progress));
        }

        public void ExtractImage(int image, string destDir, ExtractFlags extractFlags)
        {
            if ((extractFlags & ExtractFlags.COMPACT_LZX) != 0 && Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Compact (LZX) extraction is an NTFS feature of Windows that wimlib refuses on Linux
                // (WIMLIB_ERR_UNSUPPORTED); the stand-in machine's partitions are plain folders, so the
                // files are extracted uncompressed.
                Console.Error.WriteLine("ManagedWimLib stand-in: COMPACT_LZX is not supported here; extracting without it.");
                extractFlags &= ~ExtractFlags.COMPACT_LZX;
            }
            WimlibNative.Extract(wim, image, destDir, (int)extractFlags);
        }

        public void Dispose()
        {
            if (wim != IntPtr.Zero)
                WimlibNative.Free(wim);
            wim = IntPtr.Zero;
        }
    }
}
