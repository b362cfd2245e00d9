/*
 * Applies one edition of a WIM image to the Windows partition through the native WIMGAPI, on a
 * thread-pool task. ApplyImage passes the caller's ProgressCallback to WIMGAPI as user data, and
 * the static WimgapiCallback forwards progress messages as percentages and logs warnings and
 * errors.
 */
using NLog;
using System;
using System.Threading.Tasks;
using Microsoft.Wim;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Wrappers
{
    class WIMGAPIWrapper
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        public static async Task ApplyImage(Image image, Disk disk, ImageEdition imageEdition, ProgressCallback callback)
        {
            await Task.Run(() =>
            {
                // Opens the existing WIM for reading. The temporary path set next is where WIMGAPI
                // keeps its working files during the apply.
                using (var wimHandle = WimgApi.CreateFile(image.Path, WimFileAccess.Read, WimCreationDisposition.OpenExisting, WimCreateFileOptions.Chunked, WimCompressionType.None))
                {
                    WimgApi.SetTemporaryPath(wimHandle, Constants.TempWIMGAPIPath);
                    // The same ProgressCallback comes back to WimgapiCallback as userData, which
                    // casts it back to its type.
                    WimgApi.RegisterMessageCallback(wimHandle, WimgapiCallback, callback);
                    
                    try
                    {
                        using (var imageHandle = WimgApi.LoadImage(wimHandle, (int)imageEdition.Index))
                        {
                            // Files are written to the root of the Windows partition, so letter C
                            // gives the path C:\.
                            WimgApi.ApplyImage(imageHandle, disk.WindowsPartitionLetter + ":\\", WimApplyImageOptions.None);
                        }
                    }
                    finally
                    {
                        // Unregistering in finally removes the callback even when loading or
                        // applying throws, and before the WIM handle is closed.
                        WimgApi.UnregisterMessageCallback(wimHandle, WimgapiCallback);
                    }
                }
            });
        }

        /// <summary>
        /// Returns Success for every message, so warnings and errors are logged and the apply
        /// continues; other message types are ignored.
        /// </summary>
        private static WimMessageResult WimgapiCallback(WimMessageType messageType, object message, object userData)
        {
            switch (messageType)
            {
                case WimMessageType.Progress:
                {
                    WimMessageProgress messageProgress = (WimMessageProgress)message;
                    ((ProgressCallback)userData).Invoke((uint)messageProgress.PercentComplete);
                    break;
                }
                case WimMessageType.Warning:
                {
                    WimMessageWarning messageWarning = (WimMessageWarning)message;

                    // Warnings and errors are logged with the file path and the Win32 error code.
                    Log.Warn("File: " + messageWarning.Path + " (" + messageWarning.Win32ErrorCode.ToString() + ")");

                    break;
                }
                case WimMessageType.Error:
                {
                    WimMessageError messageError = (WimMessageError)message;

                    Log.Error("File: " + messageError.Path + " (" + messageError.Win32ErrorCode.ToString() + ")");

                    break;
                }
            }

            return WimMessageResult.Success;
        }
    }
}
