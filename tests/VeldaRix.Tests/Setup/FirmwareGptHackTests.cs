/*
 * Builds a small GPT disk image in memory, writes it to the path of physical drive 9, runs
 * FirmwareGptHack.ApplyVbrPatchAsync on disk 9 and reads the bytes back. The checks show that the
 * patch rewrites the hidden-sectors field only in the boot sector whose OEM name is NTFS, and that
 * it throws an Exception when no such partition is present.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils.Filesystem;
using Xunit;

namespace VeldaRix.Tests.Setup
{
    public class FirmwareGptHackTests
    {
        /// <summary>
        /// ToByteArray gives the GUID in the mixed-endian layout in which GPT entries store
        /// partition type GUIDs.
        /// </summary>
        static readonly byte[] BasicData = new Guid("EBD0A0A2-B9E5-4433-87C0-68B6B72699C7").ToByteArray();

        // A disk "\\.\PhysicalDrive9" of the machine: GPT header at LBA 1, entries at
        // LBA 2, a FAT32 basic-data partition at LBA 40 and an NTFS one at LBA 64, both with hidden
        // sectors 63.
        static byte[] MakeDisk(string ntfsOem)
        {
            // 128 sectors of 512 bytes, enough room for both partitions' first sectors at LBA 40
            // and 64.
            byte[] disk = new byte[128 * 512];
            Encoding.ASCII.GetBytes("EFI PART").CopyTo(disk, 512);
            // GPT header fields: the entries' first LBA (2) at 0x48, the entry count (128) at 0x50
            // and the entry size in bytes (128) at 0x54.
            BitConverter.GetBytes(2L).CopyTo(disk, 512 + 0x48);
            BitConverter.GetBytes(128).CopyTo(disk, 512 + 0x50);
            BitConverter.GetBytes(128).CopyTo(disk, 512 + 0x54);
            long[] starts = { 40, 64 };
            string[] oems = { "MSDOS5.0", ntfsOem };
            for (int i = 0; i < 2; i++)
            {
                // Entry i sits at byte 1024 + i × 128, inside LBA 2, with its type GUID at offset
                // 0 and its first LBA at 0x20.
                BasicData.CopyTo(disk, 1024 + i * 128);
                BitConverter.GetBytes(starts[i]).CopyTo(disk, 1024 + i * 128 + 0x20);
                // In each partition's first sector, the OEM name goes at offset 3 and the
                // hidden-sectors count (63) at 0x1C.
                Encoding.ASCII.GetBytes(oems[i]).CopyTo(disk, (int)starts[i] * 512 + 3);
                BitConverter.GetBytes(63u).CopyTo(disk, (int)starts[i] * 512 + 0x1C);
            }
            return disk;
        }

        static async Task<byte[]> Patch(byte[] image)
        {
            // A disk of the machine that the tests run in.
            try
            {
                File.WriteAllBytes(@"\\.\PhysicalDrive9", image);
                await FirmwareGptHack.ApplyVbrPatchAsync(new Disk(9, "Disk", "Removable Media", 0));
                return File.ReadAllBytes(@"\\.\PhysicalDrive9");
            }
            finally
            {
                // Deleted even when the patch throws, so the throwing test leaves nothing at this
                // path for the next test.
                File.Delete(@"\\.\PhysicalDrive9");
            }
        }

        [Fact]
        public async Task SetsTheNtfsPartitionsHiddenSectorsToItsFirstLba()
        {
            byte[] disk = await Patch(MakeDisk("NTFS    "));

            // Worked through: the NTFS entry starts at LBA 64, so its field becomes 64, while the
            // FAT32 one at LBA 40 keeps 63.
            Assert.Equal(64u, BitConverter.ToUInt32(disk, 64 * 512 + 0x1C));
            Assert.Equal(63u, BitConverter.ToUInt32(disk, 40 * 512 + 0x1C));
        }

        [Fact]
        public async Task ThrowsWithoutAnNtfsPartition()
        {
            await Assert.ThrowsAsync<Exception>(() => Patch(MakeDisk("MSDOS5.0")));
        }
    }
}
