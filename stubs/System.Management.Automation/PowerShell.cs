// Stands in for System.Management.Automation (Windows PowerShell's hosting API), for Windows' storage
// cmdlets only: Mount-DiskImage copies an ISO's files (read with DiscUtils.Udf or DiscUtils.Iso9660) into the next free
// drive letter of the stand-in machine (the working-directory folder "X:\", from D on),
// Get-DiskImage | Get-Volume answers its DriveLetter, Dismount-DiskImage takes the letter away.
// Any other command throws.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using DiscUtils;
using DiscUtils.Iso9660;
using DiscUtils.Udf;

namespace System.Management.Automation
{
    public sealed class PowerShell : IDisposable
    {
        private PowerShell()
        {
            Commands = new PSCommand();
            Runspace = new Runspace();
        }

        public PSCommand Commands { get; private set; }
        public Runspace Runspace { get; private set; }

        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddCommand(string cmdlet)
        {
            Commands.List.Add(new Command(cmdlet));
            return this;
        }

        public PowerShell AddParameter(string parameterName, object value)
        {
            // With no command added yet, the list index below throws ArgumentOutOfRangeException
            // in this stub, unlike PowerShell, which throws InvalidOperationException because a
            // parameter needs a command.
            Commands.List[Commands.List.Count - 1].Parameters.Add(parameterName, value);
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            // An empty command list gives an empty collection in this stub, unlike PowerShell,
            // which throws InvalidOperationException when Invoke has no commands to run.
            return Cmdlets.Run(Commands.List);
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike PowerShell, which releases its pipeline and
        /// any runspace it created.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PSCommand
    {
        internal readonly List<Command> List = new List<Command>();

        public void Clear()
        {
            List.Clear();
        }
    }

    public class PSMemberInfo
    {
        internal PSMemberInfo(string name, object value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class PSMemberInfoCollection<T> where T : PSMemberInfo
    {
        internal readonly List<T> List = new List<T>();

        public T this[string name]
        {
            get { return List.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public class PSObject
    {
        internal PSObject(params PSMemberInfo[] members)
        {
            Members = new PSMemberInfoCollection<PSMemberInfo>();
            Members.List.AddRange(members);
        }

        public PSMemberInfoCollection<PSMemberInfo> Members { get; private set; }
    }

    /// <summary>The storage cmdlets, working on the stand-in machine (the working directory).</summary>
    internal static class Cmdlets
    {
        // Drive letter of each mounted ISO, by the ISO's full path.
        private static readonly Dictionary<string, char> mounted = new Dictionary<string, char>();

        /// <summary>Runs the commands as a pipeline: each gets the output of the one before.</summary>
        public static Collection<PSObject> Run(IEnumerable<Command> commands)
        {
            var objects = new List<PSObject>();
            foreach (Command command in commands)
                objects = RunOne(command, objects);
            return new Collection<PSObject>(objects);
        }

        private static string LetterFolder(char letter)
        {
            return Path.Combine(Environment.CurrentDirectory, letter + ":\\");
        }

        private static List<PSObject> RunOne(Command command, List<PSObject> input)
        {
            var output = new List<PSObject>();
            string iso = command.Parameters.Get("ImagePath") as string;
            string key = iso == null ? null : Path.GetFullPath(iso);
            char letter;
            lock (mounted)
            {
                switch (command.Name.ToLowerInvariant())
                {
                    case "mount-diskimage":
                        if (!File.Exists(key))
                            throw new FileNotFoundException("The disk image does not exist.", iso);
                        if (mounted.ContainsKey(key))
                            throw new InvalidOperationException("The disk image is already mounted: " + iso);
                        var used = new HashSet<string>(Directory.GetFileSystemEntries(Environment.CurrentDirectory).Select(Path.GetFileName));
                        letter = 'D';
                        while (used.Contains(letter + ":\\"))
                            letter++;
                        if (letter > 'Z')
                            throw new IOException("No free drive letter.");
                        CopyIso(key, LetterFolder(letter));
                        mounted[key] = letter;
                        break;

                    case "get-diskimage":
                        output.Add(new PSObject(new PSMemberInfo("ImagePath", iso)));
                        break;

                    case "get-volume":
                        // Answers the volume of each disk image piped in.
                        foreach (PSObject image in input)
                        {
                            if (mounted.TryGetValue(Path.GetFullPath((string)image.Members["ImagePath"].Value), out letter))
                                output.Add(new PSObject(new PSMemberInfo("DriveLetter", letter)));
                        }
                        break;

                    case "dismount-diskimage":
                        if (!mounted.TryGetValue(key, out letter))
                            throw new InvalidOperationException("The disk image is not mounted: " + iso);
                        Directory.Delete(LetterFolder(letter), true);
                        mounted.Remove(key);
                        break;

                    default:
                        throw new NotSupportedException("The term '" + command.Name + "' is not recognized by the stand-in PowerShell.");
                }
            }
            return output;
        }

        /// <summary>Copies every file of the ISO into folder.</summary>
        private static void CopyIso(string iso, string folder)
        {
            using (FileStream stream = File.OpenRead(iso))
            // Windows' own ISOs keep their files in UDF; other ISOs in ISO 9660 (with Joliet names).
            using (DiscFileSystem reader = UdfReader.Detect(stream) ? (DiscFileSystem)new UdfReader(stream) : new CDReader(stream, true))
            {
                Directory.CreateDirectory(folder);
                // DiscUtils names entries "\dir\file"; its pattern "*.*" matches every name.
                foreach (string dir in reader.GetDirectories("", "*.*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(Path.Combine(folder, dir.TrimStart('\\').Replace('\\', '/')));
                foreach (string file in reader.GetFiles("", "*.*", SearchOption.AllDirectories))
                {
                    using (Stream source = reader.OpenFile(file, FileMode.Open))
                    using (FileStream target = File.Create(Path.Combine(folder, file.TrimStart('\\').Replace('\\', '/'))))
                        source.CopyTo(target);
                }
            }
        }
    }
}
