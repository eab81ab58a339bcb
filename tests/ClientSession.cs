using System;
using System.Collections.Generic;
using System.IO;
using QuasaLor.Stubs.Client;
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

    /// <summary>
    /// One run of the client and a fresh QuasaLor, joined as the real host joins them: notify
    /// callback, WindowShow for every client window, SetIsInvoking(true).
    /// </summary>
    class ClientSession
    {
        public const string User = "管理员", Password = "123456", CertPassword = "88888888";
        static ClientSession Current;
        static readonly int NotifyAddress;

        public readonly QuasaLor Plugin = new QuasaLor();
        public readonly List<string> Events = new List<string>();

        static ClientSession()
        {
            UiThread.Run(() => { });
            NotifyAddress = Win32StandIn.NotifyAddress((id, text) =>
            {
                lock (Current.Events)
                    Current.Events.Add(id + ":" + text);
                return 0;
            });
            Client.WindowShown += form => Current.Plugin.WindowShow(form.Handle);
        }

        /// <summary>Closes the last session's windows, shows the login window and, if asked, logs in.</summary>
        public static ClientSession Start(bool logIn = true, bool categoryCodes = true)
        {
            var session = new ClientSession();
            UiThread.Run(() =>
            {
                Client.Reset();
                Client.Operators.Clear();
                Client.Operators[User] = new Operator { Password = Password, CertPassword = CertPassword };
                Client.HasCategoryCodes = categoryCodes;
                Current = session;
                session.Plugin.Initialize(Path.GetTempPath(), NotifyAddress);
                session.Plugin.SetIsInvoking(true);
                Client.ShowLogin();
            });
            if (logIn)
                session.Plugin.Login(User, Password, "", CertPassword);
            return session;
        }

        public bool HasEvent(string text)
        {
            lock (Events)
                return Events.Contains(text);
        }
    }
}
