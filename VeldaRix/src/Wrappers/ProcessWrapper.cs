/*
 * Runs an external program with a hidden window and redirected standard streams, and returns its
 * exit code and captured output as a ProcessOutput. Each ProcessWrapper owns one Process
 * configured at construction. Execute either does a plain launch or, when a command array was
 * given, writes those commands to standard input; the callback overload streams output lines to
 * the caller as they arrive. By default a non-zero exit code throws ProcessException after the
 * output has been logged. CloseProcess, also called from the finalizer, kills and disposes the
 * process.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Threading.Tasks;
using NLog;
using VeldaRix.Exceptions;

namespace VeldaRix.Wrappers
{
    /// <summary>
    /// Immutable result of one run: the exit code plus the full text read from standard output and
    /// standard error.
    /// </summary>
    class ProcessOutput
    {
        public int ExitCode { get; }
        public string StandardOutput { get; }
        public string StandardError { get; }

        public ProcessOutput(int exitCode, string standardOutput, string standardError)
        {
            ExitCode = exitCode;
            StandardOutput = standardOutput;
            StandardError = standardError;
        }
    }

    class ProcessWrapper
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        public string Filename { get; }
        public string Arguments { get; }
        public string[] Commands { get; }
        /// <summary>
        /// When true, each execute path throws ProcessException on a non-zero exit code instead of
        /// returning the output.
        /// </summary>
        public bool ThrowExceptionOnNonZeroExitCode { get; }

        private Process process;

        /// <summary>
        /// Exposes the start environment so callers can add variables before Execute starts the
        /// process.
        /// </summary>
        public StringDictionary EnvironmentVariables => process.StartInfo.EnvironmentVariables;

        /// <summary>
        /// Launches the program with no arguments and no commands.
        /// </summary>
        public ProcessWrapper(string filename, bool throwExceptionOnNonZeroExitCode = true)
        {
            Filename = filename;
            ThrowExceptionOnNonZeroExitCode = throwExceptionOnNonZeroExitCode;
            
            InitProcessInstance();
        }

        public ProcessWrapper(string filename, string args, bool throwExceptionOnNonZeroExitCode = true)
        {
            Filename = filename;
            Arguments = args;
            ThrowExceptionOnNonZeroExitCode = throwExceptionOnNonZeroExitCode;

            InitProcessInstance();

            // Arguments are applied after InitProcessInstance because that method creates the
            // Process they belong to; a value set earlier would be lost.
            process.StartInfo.Arguments = Arguments;
        }

        /// <summary>
        /// Commands are not passed as arguments; Execute writes them to standard input, one per
        /// line.
        /// </summary>
        public ProcessWrapper(string filename, string[] commands, bool throwExceptionOnNonZeroExitCode = true)
        {
            Filename = filename;
            Commands = commands;
            ThrowExceptionOnNonZeroExitCode = throwExceptionOnNonZeroExitCode;

            InitProcessInstance();
        }

        private void InitProcessInstance()
        {
            process = new Process();

            process.StartInfo.FileName = Filename;
            process.StartInfo.Verb = "runas";
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.CreateNoWindow = true;
            // UseShellExecute must be false for the stream redirection below to be allowed.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            // Standard input is redirected in every mode, though only the command mode writes to
            // it.
            process.StartInfo.RedirectStandardInput = true;

            // Turns on raising of the Exited event for this process.
            process.EnableRaisingEvents = true;
        }

        public Task<ProcessOutput> Execute()
        {
            // Without Commands this is a plain launch; otherwise the Commands array is written to
            // standard input.
            if (Commands == null)
                return ExecuteAsync();
            else
                return ExecuteCommandsAsync();
        }

        public delegate void ProcessOutputCallback(string output);

        /// <summary>
        /// The callback receives each non-empty standard output line; standard error is only
        /// collected.
        /// </summary>
        public Task<ProcessOutput> Execute(ProcessOutputCallback callback)
        {
            return ExecuteWithCallback(callback);
        }

        /// <summary>
        /// Standard error is logged at error level and a non-zero exit code at warning level, so
        /// failures stand out even when no exception is thrown.
        /// </summary>
        private void LogOutput(string processName, int exitCode, string stdout, string stderr = null)
        {
            Log.Debug("{0} process output:", processName);
            if (!string.IsNullOrEmpty(stdout))
                Log.Debug("Standard output:{0}{1}", System.Environment.NewLine, stdout);
            if (!string.IsNullOrEmpty(stderr))
                Log.Error("Standard error:{0}{1}", System.Environment.NewLine, stderr);

            if (exitCode == 0)
                Log.Debug("Exit code: {0}", exitCode);
            else
                Log.Warn("Exit code: {0}", exitCode);
        }

        private async Task<ProcessOutput> ExecuteAsync()
        {
            return await Task.Run(() =>
            {
                string processName = Path.GetFileName(Filename);
                Log.Debug("Launch {0} with the following arguments: {1}", processName, Arguments);

                process.Start();
                // Both pipes are drained while the child runs, so a full pipe cannot stop it.
                Task<string> stderrTask = process.StandardError.ReadToEndAsync();
                string stdout = process.StandardOutput.ReadToEnd();
                string stderr = stderrTask.Result;
                // Both streams are already at their end here; WaitForExit makes sure ExitCode can
                // be read.
                process.WaitForExit();

                LogOutput(processName, process.ExitCode, stdout, stderr);

                // The output is logged before the throw, so a failing run still leaves its text in
                // the log.
                if (ThrowExceptionOnNonZeroExitCode && process.ExitCode != 0)
                {
                    throw new ProcessException(string.Format("The {0} process has returned an error!", processName));
                }

                return new ProcessOutput(process.ExitCode, stdout, stderr);
            });
        }

        private async Task<ProcessOutput> ExecuteWithCallback(ProcessOutputCallback callback)
        {
            return await Task.Run(() =>
            {
                var stdout = new StringBuilder();
                // The handler fires once per line, without the line break, so the break is added
                // back. Empty lines are dropped from both the callback and the result.
                process.OutputDataReceived += delegate (object sender, DataReceivedEventArgs e)
                {
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        stdout.Append(e.Data + System.Environment.NewLine);
                        callback(e.Data);
                    }
                };

                var stderr = new StringBuilder();
                process.ErrorDataReceived += delegate (object sender, DataReceivedEventArgs e)
                {
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        stderr.Append(e.Data + System.Environment.NewLine);
                    }
                };

                string processName = Path.GetFileName(Filename);
                Log.Debug("Launch {0}{1}", processName, !string.IsNullOrEmpty(Arguments) ? " with the following arguments: " + Arguments : "");
                process.Start();
                // The asynchronous reads can begin only after Start, as the event-based API
                // requires.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // The no-argument WaitForExit also waits until the redirected output events have
                // been handled, so both builders are complete when they are read below.
                process.WaitForExit();

                LogOutput(processName, process.ExitCode, stdout.ToString(), stderr.ToString());

                if (ThrowExceptionOnNonZeroExitCode && process.ExitCode != 0)
                {
                    throw new ProcessException(string.Format("The {0} process has returned an error!", processName));
                }

                return new ProcessOutput(process.ExitCode, stdout.ToString(), stderr.ToString());
            });
        }

        private async Task<ProcessOutput> ExecuteCommandsAsync()
        {
            return await Task.Run(() =>
            {
                string processName = Path.GetFileName(Filename);
                Log.Debug("Launch {0} with the following commands: {1}", processName, string.Join(" , ", Commands));

                // This mode sets no arguments; the child receives all its input from the written
                // commands.
                process.Start();

                // Both pipes are drained while the commands are written and the child runs.
                Task<string> stdoutTask = process.StandardOutput.ReadToEndAsync();
                Task<string> stderrTask = process.StandardError.ReadToEndAsync();
                foreach (string command in Commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                // Closing standard input lets a child that reads it to the end finish.
                process.StandardInput.Close();

                // These reads finish only when the child closes its pipes, normally by exiting.
                string stdout = stdoutTask.Result;
                string stderr = stderrTask.Result;
                process.WaitForExit();
                LogOutput(processName, process.ExitCode, stdout, stderr);

                if (ThrowExceptionOnNonZeroExitCode && process.ExitCode != 0)
                {
                    throw new ProcessException(string.Format("The {0} process has returned an error!", processName));
                }

                return new ProcessOutput(process.ExitCode, stdout, stderr);
            });
        }

        /// <summary>
        /// Kill throws when the process never started or has already exited. That is ignored so
        /// that disposal still happens.
        /// </summary>
        public void CloseProcess()
        {
            try
            {
                process.Kill();
            }
            catch { }

            // From the finalizer, the process's own streams may have been finalized first, and
            // disposing the process then throws, which would end the program.
            try { process.Dispose(); } catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Running CloseProcess from the finalizer ends any child still running when the wrapper is
        /// collected.
        /// </summary>
        ~ProcessWrapper()
        {
            CloseProcess();
        }
    }
}
