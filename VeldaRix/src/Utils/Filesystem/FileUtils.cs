using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace VeldaRix.Utils.Filesystem
{
    static class FileUtils
    {
        /// <summary>
        /// A folder that does not exist counts as empty.
        /// </summary>
        public static bool IsDirectoryEmpty(string path)
        {
            return !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// Deletes everything inside the folder and keeps the folder itself, so it also works on a
        /// drive root such as "S:\".
        /// </summary>
        public static void RecursiveDelete(DirectoryInfo directory)
        {
            foreach (FileInfo file in directory.GetFiles())
                file.Delete();
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                subDirectory.Delete(true);
        }

        public static Task RecursiveDeleteAsync(DirectoryInfo directory)
        {
            return Task.Run(() => RecursiveDelete(directory));
        }

        /// <summary>
        /// Copies the source folder, with everything inside it, into the destination folder.
        /// </summary>
        public static void RecursiveCopy(DirectoryInfo source, DirectoryInfo destination)
        {
            DirectoryInfo target = destination.CreateSubdirectory(source.Name);
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(target.FullName, file.Name), true);
            foreach (DirectoryInfo subDirectory in source.GetDirectories())
                RecursiveCopy(subDirectory, target);
        }
    }
}
