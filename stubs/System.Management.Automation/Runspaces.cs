// Stands in for System.Management.Automation.Runspaces (Windows PowerShell's hosting API): a pipeline
// of commands with parameters, run by the storage cmdlets of PowerShell.cs.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Management.Automation.Runspaces
{
    public class Runspace
    {
        internal Runspace()
        {
        }

        public Pipeline CreatePipeline()
        {
            return new Pipeline();
        }
    }

    public class Pipeline
    {
        internal Pipeline()
        {
            Commands = new CommandCollection();
        }

        public CommandCollection Commands { get; private set; }

        public Collection<PSObject> Invoke()
        {
            return Cmdlets.Run(Commands.List);
        }
    }

    public class Command
    {
        public Command(string command)
        {
            Name = command;
            Parameters = new CommandParameterCollection();
        }

        internal string Name { get; private set; }
        public CommandParameterCollection Parameters { get; private set; }
    }

    public class CommandParameterCollection
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void Add(string name, object value)
        {
            // A repeated name replaces the earlier value here, whereas PowerShell's collection
            // keeps both entries and binding them then fails.
            values[name] = value;
        }

        internal object Get(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : null;
        }
    }

    public class CommandCollection
    {
        internal readonly List<Command> List = new List<Command>();

        public void Add(Command command)
        {
            List.Add(command);
        }

        public void Add(string command)
        {
            List.Add(new Command(command));
        }
    }
}
