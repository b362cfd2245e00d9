using NLog;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Utils.Filesystem
{
    /// <summary>
    /// Some UEFI firmwares compute where the Windows partition ends from the hidden sectors field of
    /// its boot sector instead of the GPT. The field must therefore hold the partition's real first
    /// sector, which is not the case after an FFU has been applied and extended.
    /// </summary>
    static class FirmwareGptHack
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        private const int SectorSize = 512;
        private static readonly Guid BasicDataPartitionType = new Guid("EBD0A0A2-B9E5-4433-87C0-68B6B72699C7");

        public static Task ApplyVbrPatchAsync(Disk disk)
        {
            return Task.Run(() => ApplyVbrPatch(disk));
        }

        /// <summary>
        /// Reads the GPT of the disk, finds the basic data partition whose boot sector is NTFS and
        /// writes its first LBA into the boot sector's hidden sectors field (offset 0x1C).
        /// </summary>
        private static void ApplyVbrPatch(Disk disk)
        {
            string diskPath = @"\\.\PhysicalDrive" + disk.Index;
            Log.Debug("Opening {0}", diskPath);

            using (FileStream stream = new FileStream(diskPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                // The GPT header is in LBA 1.
                byte[] header = ReadSectors(stream, 1, 1);
                if (Encoding.ASCII.GetString(header, 0, 8) != "EFI PART")
                {
                    throw new Exception("The disk has no GPT partition table.");
                }

                long entriesLba = BitConverter.ToInt64(header, 0x48);
                int entryCount = BitConverter.ToInt32(header, 0x50);
                int entrySize = BitConverter.ToInt32(header, 0x54);

                byte[] entries = ReadSectors(stream, entriesLba, (entryCount * entrySize + SectorSize - 1) / SectorSize);
                for (int i = 0; i < entryCount; i++)
                {
                    int offset = i * entrySize;
                    byte[] typeGuid = new byte[16];
                    Array.Copy(entries, offset, typeGuid, 0, 16);
                    if (new Guid(typeGuid) != BasicDataPartitionType)
                    {
                        continue;
                    }

                    long firstLba = BitConverter.ToInt64(entries, offset + 0x20);
                    byte[] bootSector = ReadSectors(stream, firstLba, 1);
                    if (Encoding.ASCII.GetString(bootSector, 3, 8) != "NTFS    ")
                    {
                        continue;
                    }

                    Log.Info("Windows partition found: GPT entry {0}, first LBA {1}, hidden sectors {2}", i + 1, firstLba, BitConverter.ToUInt32(bootSector, 0x1C));

                    // The whole sector is written back, as raw disks only take whole sectors.
                    Array.Copy(BitConverter.GetBytes((uint)firstLba), 0, bootSector, 0x1C, 4);
                    stream.Position = firstLba * SectorSize;
                    stream.Write(bootSector, 0, SectorSize);
                    stream.Flush();

                    Log.Info("The hidden sectors field has been set to {0}", firstLba);
                    return;
                }
            }

            throw new Exception("The Windows partition (NTFS) could not be found in the GPT.");
        }

        private static byte[] ReadSectors(FileStream stream, long lba, int count)
        {
            byte[] buffer = new byte[count * SectorSize];
            stream.Position = lba * SectorSize;
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }
    }
}
