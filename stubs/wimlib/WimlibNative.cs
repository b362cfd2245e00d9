// Shared by the stand-ins of ManagedWimLib, Microsoft.Wim (WIMGAPI) and Microsoft.Dism: the calls into
// Debian's wimlib (libwim.so.15, package libwim15) that they hand their work on to. On Linux every
// wimlib string is UTF-8; the calls are cdecl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Wimlib
{
    /// <summary>Called with wimlib's progress message number and its info pointer.</summary>
    internal delegate void WimlibProgress(int msg, IntPtr info);

    /// <summary>The counters of wimlib's extract progress info (x86_64 layout).</summary>
    internal struct WimlibExtractInfo
    {
        public ulong TotalBytes, CompletedBytes, CurrentFileCount, EndFileCount;

        public static WimlibExtractInfo Read(IntPtr info)
        {
            return new WimlibExtractInfo
            {
                TotalBytes = (ulong)Marshal.ReadInt64(info, 40),
                CompletedBytes = (ulong)Marshal.ReadInt64(info, 48),
                CurrentFileCount = (ulong)Marshal.ReadInt64(info, 96),
                EndFileCount = (ulong)Marshal.ReadInt64(info, 104)
            };
        }
    }

    internal static class WimlibNative
    {
        private const string Lib = "libwim.so.15";

        public const int OpenFlagWriteAccess = 0x4;
        public const int ExtractFlagCompactLzx = 0x08000000;
        public const int MsgExtractFileStructure = 3, MsgExtractStreams = 4, MsgExtractMetadata = 6, MsgWriteStreams = 12;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int NativeProgress(int msg, IntPtr info, IntPtr ctx);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int wimlib_global_init(int flags);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int wimlib_open_wim(byte[] path, int flags, out IntPtr wim);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern void wimlib_register_progress_function(IntPtr wim, NativeProgress progress, IntPtr ctx);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int wimlib_extract_image(IntPtr wim, int image, byte[] target, int flags);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int wimlib_get_wim_info(IntPtr wim, IntPtr info);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr wimlib_get_image_name(IntPtr wim, int image);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr wimlib_get_image_description(IntPtr wim, int image);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr wimlib_get_image_property(IntPtr wim, int image, byte[] name);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int wimlib_update_image(IntPtr wim, int image, IntPtr cmds, UIntPtr count, int flags);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int wimlib_overwrite(IntPtr wim, int flags, uint threads);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern void wimlib_free(IntPtr wim);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr wimlib_get_error_string(int code);

        // Kept in a static field: native code calls it for as long as any WIM is open.
        private static readonly NativeProgress Progress = OnProgress;
        private static bool initialized;
        // The progress function of each open WIM, kept alive for native code.
        private static readonly Dictionary<IntPtr, GCHandle> handles = new Dictionary<IntPtr, GCHandle>();

        /// <summary>
        /// For the messages that count bytes (extracting or writing file data) the percentage done
        /// (100 when there is nothing to do), otherwise -1.
        /// </summary>
        public static int BytesPercent(int msg, IntPtr info)
        {
            ulong total, done;
            if (msg == MsgExtractStreams)
            {
                WimlibExtractInfo extract = WimlibExtractInfo.Read(info);
                total = extract.TotalBytes;
                done = extract.CompletedBytes;
            }
            else if (msg == MsgWriteStreams)
            {
                total = (ulong)Marshal.ReadInt64(info, 0);
                done = (ulong)Marshal.ReadInt64(info, 16);
            }
            else
                return -1;
            return total == 0 ? 100 : (int)(done * 100 / total);
        }

        private static int OnProgress(int msg, IntPtr info, IntPtr ctx)
        {
            if (ctx != IntPtr.Zero)
                ((WimlibProgress)GCHandle.FromIntPtr(ctx).Target)(msg, info);
            return 0; // WIMLIB_PROGRESS_STATUS_CONTINUE
        }

        private static byte[] Utf8(string s)
        {
            return s == null ? null : Encoding.UTF8.GetBytes(s + "\0");
        }

        private static string FromUtf8(IntPtr p)
        {
            if (p == IntPtr.Zero)
                return null;
            int n = 0;
            while (Marshal.ReadByte(p, n) != 0)
                n++;
            byte[] bytes = new byte[n];
            Marshal.Copy(p, bytes, 0, n);
            return Encoding.UTF8.GetString(bytes);
        }

        private static void Check(int code, string what)
        {
            if (code != 0)
                throw new IOException(string.Format("wimlib: {0} failed: {1} (error {2})", what, FromUtf8(wimlib_get_error_string(code)), code));
        }

        /// <summary>Opens a WIM; progress (may be null) receives every progress message of the handle.</summary>
        public static IntPtr Open(string path, int flags, WimlibProgress progress)
        {
            lock (handles)
            {
                // The callers never initialize wimlib, so it is done on first use.
                if (!initialized)
                    Check(wimlib_global_init(0), "init");
                initialized = true;
            }
            IntPtr wim;
            Check(wimlib_open_wim(Utf8(path), flags, out wim), "opening " + path);
            if (progress != null)
                SetProgress(wim, progress);
            return wim;
        }

        /// <summary>Sends the WIM's progress messages to progress (null: to nobody).</summary>
        public static void SetProgress(IntPtr wim, WimlibProgress progress)
        {
            lock (handles)
            {
                GCHandle old;
                if (handles.TryGetValue(wim, out old))
                {
                    handles.Remove(wim);
                    old.Free();
                }
                if (progress == null)
                {
                    wimlib_register_progress_function(wim, null, IntPtr.Zero);
                    return;
                }
                GCHandle h = GCHandle.Alloc(progress);
                handles[wim] = h;
                wimlib_register_progress_function(wim, Progress, GCHandle.ToIntPtr(h));
            }
        }

        public static void Free(IntPtr wim)
        {
            SetProgress(wim, null);
            wimlib_free(wim);
        }

        public static int ImageCount(IntPtr wim)
        {
            // struct wimlib_wim_info is 88 bytes; image_count is at offset 16.
            IntPtr info = Marshal.AllocHGlobal(88);
            try
            {
                Check(wimlib_get_wim_info(wim, info), "reading the WIM header");
                return Marshal.ReadInt32(info, 16);
            }
            finally
            {
                Marshal.FreeHGlobal(info);
            }
        }

        public static string ImageName(IntPtr wim, int image)
        {
            return FromUtf8(wimlib_get_image_name(wim, image));
        }

        public static string ImageDescription(IntPtr wim, int image)
        {
            return FromUtf8(wimlib_get_image_description(wim, image));
        }

        /// <summary>A property of the image's XML, such as "WINDOWS/ARCH"; null when absent.</summary>
        public static string ImageProperty(IntPtr wim, int image, string name)
        {
            return FromUtf8(wimlib_get_image_property(wim, image, Utf8(name)));
        }

        public static void Extract(IntPtr wim, int image, string target, int flags)
        {
            Check(wimlib_extract_image(wim, image, Utf8(target), flags), "extracting image " + image);
        }

        /// <summary>
        /// Makes the image (keeping its index, name and properties) hold exactly the tree of folder:
        /// deletes the image's root, adds the folder as its new root, then rewrites the WIM in place.
        /// </summary>
        public static void ReplaceImageTree(IntPtr wim, int image, string folder)
        {
            // struct wimlib_update_command on x86_64: int op @0, then the union @8 (delete: wim_path
            // @8, int delete_flags @16; add: fs_source_path @8, wim_target_path @16, config_file @24,
            // int add_flags @32); 40 bytes each.
            IntPtr cmds = Marshal.AllocHGlobal(80);
            IntPtr root = Marshal.AllocHGlobal(2);
            IntPtr source = Marshal.AllocHGlobal(Utf8(folder).Length);
            try
            {
                for (int o = 0; o < 80; o += 8)
                    Marshal.WriteInt64(cmds, o, 0);
                Marshal.Copy(Utf8("/"), 0, root, 2);
                Marshal.Copy(Utf8(folder), 0, source, Utf8(folder).Length);
                Marshal.WriteInt32(cmds, 0, 1);            // WIMLIB_UPDATE_OP_DELETE "/"
                Marshal.WriteIntPtr(cmds, 8, root);
                Marshal.WriteInt32(cmds, 16, 0x3);         // WIMLIB_DELETE_FLAG_FORCE | RECURSIVE
                Marshal.WriteInt32(cmds, 40, 0);           // WIMLIB_UPDATE_OP_ADD folder -> "/"
                Marshal.WriteIntPtr(cmds, 48, source);
                Marshal.WriteIntPtr(cmds, 56, root);
                Check(wimlib_update_image(wim, image, cmds, (UIntPtr)2u, 0), "updating image " + image);
                Check(wimlib_overwrite(wim, 0, 0), "writing the WIM");
            }
            finally
            {
                Marshal.FreeHGlobal(source);
                Marshal.FreeHGlobal(root);
                Marshal.FreeHGlobal(cmds);
            }
        }
    }
}
