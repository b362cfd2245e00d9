/*
 * Extracts one edition of a WIM image to the Windows partition with wimlib, optionally as
 * LZX-compacted files, on a thread-pool task. The caller's ProgressCallback is passed as the
 * progress context when the WIM is opened. WimlibCallback maps extract progress onto a single
 * 0–100 scale.
 */
using NLog;
using System.Threading.Tasks;
using ManagedWimLib;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Wrappers
{
    class WimlibWrapper
    {
        public static async Task ApplyImage(Image image, Disk disk, ImageEdition imageEdition, InstallOptions options, ProgressCallback callback)
        {
            await Task.Run(() =>
            {
                using (Wim wim = Wim.OpenWim(image.Path, OpenFlags.DEFAULT, WimlibCallback, callback))
                {
                    // The edition index selects the image inside the WIM; COMPACT_LZX is used only
                    // when UseLZXCompression is set.
                    wim.ExtractImage((int)imageEdition.Index, disk.WindowsPartitionLetter + ":\\", // use windows partition letter in case boot partition /S BCDBoot switch fails
                        options.UseLZXCompression ? ExtractFlags.COMPACT_LZX : ExtractFlags.NONE
                    );
                }
            });
        }

        /// <summary>
        /// Splits extraction into three phases on one scale: file structure 0–10, stream data 10–90
        /// and metadata 90–100. For example, 500 of 1000 bytes during the stream phase gives 10 +
        /// 500*80/1000 = 50.
        /// </summary>
        private static CallbackStatus WimlibCallback(ProgressMsg msg, object info, object progctx)
        {
            if (info is ProgressInfo_Extract extractInfo)
            {
                ulong progress = 0;
                switch (msg)
                {
                    case ProgressMsg.EXTRACT_FILE_STRUCTURE:
                        // Pretend file structure creation counts for 10%
                        if (0 < extractInfo.EndFileCount)
                        {
                            // For example, 30 of 60 files gives 30*10/60 = 5.
                            progress = (extractInfo.CurrentFileCount * 10) / extractInfo.EndFileCount;
                        }
                        break;

                    case ProgressMsg.EXTRACT_STREAMS:
                        // Pretend stream apply counts for 80%
                        if (0 < extractInfo.TotalBytes)
                        {
                            progress = 10 + (extractInfo.CompletedBytes * 80) / extractInfo.TotalBytes;
                        }
                        break;

                    case ProgressMsg.EXTRACT_METADATA:
                        // Pretend metadata apply counts for 10%, after stream apply
                        if (0 < extractInfo.EndFileCount)
                        {
                            // For example, 60 of 60 files gives 90 + 10 = 100.
                            progress = 90 + (extractInfo.CurrentFileCount * 10) / extractInfo.EndFileCount;
                        }
                        break;
                }

                ((ProgressCallback)progctx)((uint)progress);
            }

            // Every message gets CONTINUE, so this callback never stops extraction. Messages
            // without extract info report nothing, and other extract messages report 0.
            return CallbackStatus.CONTINUE;
        }
    }
}
