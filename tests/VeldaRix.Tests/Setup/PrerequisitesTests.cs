/*
 * Checks the install prerequisites: reading FFU metadata text into install settings, giving a disk
 * its partition letters, writing the boot config, and extracting and verifying the drivers and
 * UEFI zip packages. Each package test builds a zip with MakeZip under the shared test root,
 * extracts it to a folder, and only then calls Verify, which checks what was extracted. The zips
 * are made with empty text, so each file in them holds just its own path.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeldaRix.Exceptions;
using VeldaRix.Setup.Prerequisites;
using Xunit;

namespace VeldaRix.Tests.Setup
{
    public class PrerequisitesTests
    {
        /// <summary>
        /// The rows expect a GPT-Native text to get no GPT workaround and ARM64 when no
        /// architecture is named, and a text naming both MBR and GPT to give MBR with ARM32.
        /// </summary>
        [Theory]
        [InlineData("VeldaRix-FFU GPT ARM64", PartitionScheme.GPT, true, false, ImageEdition.Architecture.ARM64)]
        [InlineData("VeldaRix-FFU GPT-Native Compact", PartitionScheme.GPT, false, true, ImageEdition.Architecture.ARM64)]
        [InlineData("VeldaRix-FFU MBR GPT ARM32", PartitionScheme.MBR, false, false, ImageEdition.Architecture.ARM32)]
        public void FfuMetadataGivesTheInstallSettings(string text, PartitionScheme scheme, bool gptWorkaround, bool compact, ImageEdition.Architecture arch)
        {
            FfuMetadata metadata = FfuMetadata.Parse(text);

            Assert.Equal(scheme, metadata.PartitionScheme);
            Assert.Equal(gptWorkaround, metadata.HasGptWorkaround);
            Assert.Equal(compact, metadata.IsCompact);
            Assert.Equal(arch, metadata.Architecture);
        }

        /// <summary>
        /// The first text lacks the VeldaRix-FFU prefix; the second names no partition scheme.
        /// </summary>
        [Theory]
        [InlineData("Windows 11 GPT")]
        [InlineData("VeldaRix-FFU ARM64")]
        public void FfuMetadataRefusesForeignOrIncompleteTexts(string text)
        {
            Assert.Throws<UnsupportedImageException>(() => FfuMetadata.Parse(text));
        }

        [Fact]
        public void DiskGetsTwoDifferentLetters()
        {
            var disk = new Disk(1, "Disk", "Removable Media", 32);
            disk.AssignPartitionLetters();

            Assert.Matches("^[A-Z]$", disk.WindowsPartitionLetter);
            Assert.Matches("^[A-Z]$", disk.BootPartitionLetter);
            // Both letters are single capitals and must differ.
            Assert.NotEqual(disk.WindowsPartitionLetter, disk.BootPartitionLetter);
        }

        [Fact]
        public async Task BootConfigIsWrittenWithUnixLineEnds()
        {
            var bootConfig = new BootConfig(Path.Combine(Constants.AppPath, "test-config.txt"));
            // The text goes in with CRLF line ends, and reading it back must give LF alone.
            await bootConfig.WriteAsync("arm_64bit=1\r\nenable_uart=1\r\n");

            Assert.Equal("arm_64bit=1\nenable_uart=1\n", await bootConfig.ReadAsync());
            File.Delete(bootConfig.Path);
        }

        private static string MakeZip(string name, params string[] files)
        {
            return TestEnvironment.MakeZip(Path.Combine(TestEnvironment.RootPath, name + ".zip"), "", files);
        }

        [Fact]
        public async Task DriversPackageIsExtractedInPlaceOfWhatWasThereAndVerified()
        {
            string folder = Path.Combine(TestEnvironment.RootPath, "drivers");
            Directory.CreateDirectory(folder);
            // A file already in the folder lets the test show that extraction replaces what was
            // there.
            File.WriteAllText(Path.Combine(folder, "old.inf"), "");

            var package = new DriversPackage(MakeZip("drv", "sd/sd.inf", "licenses/one.htm", "licenses/two.htm"));
            await package.ExtractToDir(folder);
            await package.Verify();

            Assert.False(File.Exists(Path.Combine(folder, "old.inf")));
            Assert.Equal(new[] { "one.htm", "two.htm" }, (await package.GetLicenseFiles()).Select(file => file.Name).OrderBy(name => name));

            // This zip holds no driver files and no licenses folder, so Verify must throw and
            // there are no license files to list.
            var withoutDrivers = new DriversPackage(MakeZip("nodrv", "readme.txt"));
            await withoutDrivers.ExtractToDir(folder);
            await Assert.ThrowsAsync<FileException>(() => withoutDrivers.Verify());
            Assert.Null(await withoutDrivers.GetLicenseFiles());
        }

        [Fact]
        public async Task UefiPackageNeedsEveryBootloaderFile()
        {
            string folder = Path.Combine(TestEnvironment.RootPath, "uefi");
            // The zip lacks one of the RPi4 ARM64 bootloader files, so the first Verify fails.
            var package = new UEFIPackage(MakeZip("fw", "start4.elf", "config.txt"))
            {
                BootloaderFiles = new VeldaRix.Setup.Prerequisites.Devices.RPi4_ARM64().BootloaderFiles
            };
            await package.ExtractToDir(folder);

            await Assert.ThrowsAsync<FileException>(() => package.Verify());
            // Adding fixup4.dat completes the set, so the second Verify passes.
            File.WriteAllText(Path.Combine(folder, "fixup4.dat"), "");
            await package.Verify();
        }
    }
}
