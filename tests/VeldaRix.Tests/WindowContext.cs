using System;
using System.Threading;
using System.Windows.Forms;

namespace VeldaRix.Tests
{
    /// <summary>
    /// Continues the awaits of the code under test on the thread of the test's window, as Windows
    /// Forms does in the program. Mono's own context sends them all to the thread that made the first
    /// one, while xunit runs test classes on threads of their own (TestEnvironment turns Mono's
    /// context off).
    /// </summary>
    sealed class WindowContext : SynchronizationContext, IDisposable
    {
        private readonly Control window;
        private readonly SynchronizationContext previous = Current;

        public WindowContext(Control window)
        {
            this.window = window;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            try
            {
                window.BeginInvoke(d, state);
            }
            catch (InvalidOperationException)
            {
                // The test has ended and its window is gone: what was left to do is dropped.
            }
        }

        public void Dispose()
        {
            SetSynchronizationContext(previous);
        }
    }
}
