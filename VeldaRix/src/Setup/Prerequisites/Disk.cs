using NLog;
using System;
using System.Linq;
using System.Management;
using System.IO;

namespace VeldaRix.Setup.Prerequisites
{
    /// <summary>
    /// A target disk and the drive letters chosen for its Windows and boot partitions.
    /// </summary>
    public class Disk
    {
        #region Properties
        public int Index { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public uint Size { get; set; }

        public string WindowsPartitionLetter { get; set; }
        public string BootPartitionLetter { get; set; }
        #endregion

        public Disk(int number, string name, string mediaType, uint size)
        {
            Index = number;
            Name = name;
            Type = mediaType;
            Size = size;
        }

        // Pick random partition letters while not conflicting with existing partitions
        public void AssignPartitionLetters()
        {
            // This is the pool of drive letters this function picks from
            string possibleDriveLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            // Remove all letters which are used on existing partitions
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // DriveInfo names look like "C:\", which leaves just the letter "C".
                string existingLetter = drive.Name.Replace(@":\", "");

                // Remove existing letter from the randomization pool, so it won't be picked later.
                possibleDriveLetters = possibleDriveLetters.Replace(existingLetter, "");
            }

            // From remaining letters, pick 2 different partition letters
            int random = new Random().Next(0, possibleDriveLetters.Length - 1);
            // Next excludes its upper bound, so the index is at most Length - 2 and stays valid
            // after one letter is removed below. For example, with free letters "DEFG" and index
            // 1, Windows gets "E", then "DFG" gives boot "F".
            WindowsPartitionLetter = possibleDriveLetters.Substring(random, 1);
            // Removing the Windows letter first makes the two letters differ; at least two free
            // letters are needed.
            BootPartitionLetter = possibleDriveLetters.Replace(WindowsPartitionLetter, "").Substring(random, 1);

            Log.Info("Allocated partition letters:");
            Log.Info($"Windows partition: {WindowsPartitionLetter}");
            Log.Info($"Boot partition: {BootPartitionLetter}");
        }

        public static Logger Log = LogManager.GetCurrentClassLogger();
    }
}
