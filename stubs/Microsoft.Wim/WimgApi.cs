// Stands in for Microsoft.Wim (the .NET wrapper of Windows' WIMGAPI): opens a WIM, loads an image
// and applies it, sending Progress messages to the registered callback; the work is handed on to
// Debian's wimlib (libwim.so.15).
using System;
using Wimlib;

namespace Microsoft.Wim
{
    public enum WimFileAccess
    {
        Read
    }

    public enum WimCreationDisposition
    {
        OpenExisting
    }

    public enum WimCreateFileOptions
    {
        Chunked
    }

    public enum WimCompressionType
    {
        None
    }

    public enum WimApplyImageOptions
    {
        None
    }

    public enum WimMessageType
    {
        Progress,
        Warning,
        Error
    }

    public enum WimMessageResult
    {
        Success
    }

    public delegate WimMessageResult WimMessageCallback(WimMessageType messageType, object message, object userData);

    public class WimMessageProgress
    {
        internal WimMessageProgress(int percentComplete)
        {
            PercentComplete = percentComplete;
        }

        public int PercentComplete { get; private set; }
    }

    // Warning and Error messages are never sent here: wimlib stops the apply at a failing file and
    // ApplyImage throws instead.
    public class WimMessageWarning
    {
        public string Path { get; private set; }
        public int Win32ErrorCode { get; private set; }
    }

    public class WimMessageError
    {
        public string Path { get; private set; }
        public int Win32ErrorCode { get; private set; }
    }

    /// <summary>A handle of an opened WIM file, or of an image loaded from one.</summary>
    public class WimHandle : IDisposable
    {
        internal IntPtr Wim;
        internal WimHandle File;   // the WIM file's handle; itself for a file handle
        internal int Index;
        internal WimMessageCallback Callback;
        internal object UserData;

        public void Dispose()
        {
            if (File == this && Wim != IntPtr.Zero)
                WimlibNative.Free(Wim);
            Wim = IntPtr.Zero;
        }
    }

    public static class WimgApi
    {
        public static WimHandle CreateFile(string path, WimFileAccess desiredAccess, WimCreationDisposition creationDisposition, WimCreateFileOptions options, WimCompressionType compressionType)
        {
            var handle = new WimHandle { Wim = WimlibNative.Open(path, 0, null) };
            handle.File = handle;
            return handle;
        }

        public static void SetTemporaryPath(WimHandle wimHandle, string path)
        {
            // WIMGAPI keeps temporary files there; wimlib applies without any, so nothing is kept.
        }

        public static void RegisterMessageCallback(WimHandle wimHandle, WimMessageCallback messageCallback, object userData)
        {
            wimHandle.Callback = messageCallback;
            wimHandle.UserData = userData;
        }

        public static void UnregisterMessageCallback(WimHandle wimHandle, WimMessageCallback messageCallback)
        {
            wimHandle.Callback = null;
            wimHandle.UserData = null;
        }

        public static WimHandle LoadImage(WimHandle wimHandle, int index)
        {
            if (index < 1 || index > WimlibNative.ImageCount(wimHandle.Wim))
                throw new ArgumentOutOfRangeException("index", index, "The WIM has no such image.");
            return new WimHandle { Wim = wimHandle.Wim, File = wimHandle, Index = index };
        }

        public static void ApplyImage(WimHandle imageHandle, string path, WimApplyImageOptions options)
        {
            WimHandle file = imageHandle.File;
            int last = -1;
            WimlibNative.SetProgress(imageHandle.Wim, (msg, info) =>
            {
                int percent = WimlibNative.BytesPercent(msg, info);
                if (percent < 0 || percent == last)
                    return;
                last = percent;
                if (file.Callback != null)
                    file.Callback(WimMessageType.Progress, new WimMessageProgress(percent), file.UserData);
            });
            try
            {
                WimlibNative.Extract(imageHandle.Wim, imageHandle.Index, path, 0);
            }
            finally
            {
                WimlibNative.SetProgress(imageHandle.Wim, null);
            }
            if (last != 100 && file.Callback != null)
                file.Callback(WimMessageType.Progress, new WimMessageProgress(100), file.UserData);
        }
    }
}
