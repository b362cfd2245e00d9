using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace VeldaRix.Tests
{
    /// <summary>
    /// The one thread on which the tests' windows live, as the program's UI thread. xunit runs tests
    /// on threads of its own, while Mono continues every await made on a window thread on the thread
    /// that made the process's first control: this one.
    /// </summary>
    static class UiThread
    {
        private static Control invoker;

        /// <summary>
        /// Must run before anything else makes a control.
        /// </summary>
        public static void Start()
        {
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                invoker = new Control();
                invoker.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        /// <summary>
        /// Runs a test's body on the thread and throws what it throws.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            invoker.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
