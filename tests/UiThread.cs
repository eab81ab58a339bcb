using System;
using System.Threading;
using System.Windows.Forms;
using QuasaLor.Stubs;

namespace QuasaLor.Tests
{
    /// <summary>
    /// The one UI thread of the test run: Windows Forms under Mono keeps one display connection
    /// per process, so every test that needs windows runs them here.
    /// </summary>
    static class UiThread
    {
        static Form Anchor;

        static UiThread()
        {
            Win32StandIn.Install();
            var ready = new ManualResetEvent(false);
            Form anchor = null;
            // The thread must not touch UiThread's statics before this constructor has ended.
            var thread = new Thread(() =>
            {
                anchor = new Form { ShowInTaskbar = false };
                var handle = anchor.Handle;
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            Anchor = anchor;
        }

        public static void Run(Action action)
        {
            Anchor.Invoke(action);
        }

        public static void Post(Action action)
        {
            Anchor.BeginInvoke(action);
        }
    }
}
