using System;
using System.Threading;
using Xunit.Runners;

namespace VeldaRix.Tests
{
    /// <summary>
    /// Runs this assembly's tests in this very process, so that the program's paths, which are
    /// based on the entry assembly's folder, point at this test build's folder.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Threads blocked by the tests must not leave the in-process server and the program's
            // tasks waiting for pool threads that Mono adds only slowly.
            ThreadPool.SetMinThreads(32, 32);
            TestEnvironment.SetUp();
            int passed = 0, failed = 0;
            var finished = new ManualResetEvent(false);

            using (var runner = AssemblyRunner.WithoutAppDomain(typeof(Program).Assembly.Location))
            {
                runner.OnTestPassed = info => Interlocked.Increment(ref passed);
                runner.OnTestFailed = info =>
                {
                    Interlocked.Increment(ref failed);
                    Console.WriteLine("FAIL {0}: {1}{2}{3}", info.TestDisplayName, info.ExceptionMessage, Environment.NewLine, info.ExceptionStackTrace);
                };
                runner.OnExecutionComplete = info => finished.Set();
                // An argument runs only the test classes whose name contains it.
                if (args.Length > 0)
                    runner.TestCaseFilter = test => test.TestMethod.TestClass.Class.Name.Contains(args[0]);

                runner.Start(parallel: false);
                finished.WaitOne();
                while (runner.Status != AssemblyRunnerStatus.Idle)
                    Thread.Sleep(50);
            }

            TestEnvironment.TearDown();
            Console.WriteLine("{0} passed, {1} failed", passed, failed);
            return failed == 0 ? 0 : 1;
        }
    }
}
