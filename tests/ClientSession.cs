using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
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
            UiThread.Run(Client.Reset);
            for (int i = 0; i < 100 && Application.OpenForms.Cast<Form>().Any(f => f is ClientForm || f.Modal); i++)
                Thread.Sleep(50);
            UiThread.Run(() =>
            {
                Client.Operators.Clear();
                Client.Operators[User] = new Operator { Password = Password, CertPassword = CertPassword };
                Client.HasCategoryCodes = categoryCodes;
                Client.Issued.Clear();
                Client.Stock.Clear();
                Client.Stock.Add(new Volume { Kind = 0, Code = "3200194130", Next = 1001, Remaining = 50 });
                Client.Stock.Add(new Volume { Kind = 1, Code = "032001900104", Next = 2001, Remaining = 100 });
                Client.Stock.Add(new Volume { Kind = 1, Code = "032001900104", Next = 5001, Remaining = 10 });
                Client.Stock.Add(new Volume { Kind = 4, Code = "032001900211", Next = 3001, Remaining = 20 });
                Client.Stock.Add(new Volume { Kind = 5, Code = "032001900305", Next = 4001, Remaining = 20 });
                Client.Products.Clear();
                Current = session;
                session.Plugin.Initialize(Path.GetTempPath(), NotifyAddress);
                session.Plugin.SetIsInvoking(true);
                Client.ShowLogin();
            });
            if (logIn)
                session.Plugin.Login(User, Password, "", CertPassword);
            return session;
        }

        /// <summary>
        /// Waits until the client's modal windows have gone, as a user waits for a box to close
        /// before trying again (the other windows are disabled while one is open). Then it waits a
        /// moment more for the click that opened the last one to return: the plug-in signals that
        /// end, and a call begun before it would take the signal for its own.
        /// </summary>
        public static void WaitForModalsToClose()
        {
            for (int i = 0; i < 100 && Application.OpenForms.Cast<Form>().Any(f => f.Modal || !f.Enabled); i++)
                Thread.Sleep(50);
            Thread.Sleep(100);
        }

        /// <summary>Opens the invoice form of the kind through the plug-in, checking that it opened.</summary>
        public Form Open(int kind)
        {
            string code = "", number = "", message;
            Assert.Equal(0, Plugin.OpenInvoiceForm(kind, "032001900104", "2100", false, ref code, ref number, out message));
            return Application.OpenForms.Cast<Form>().First(f => f.Handle.ToInt32() == (int)Plugin.GetInvoiceForm());
        }

        /// <summary>Opens a form from the main window's menu as a user does, confirming the number.</summary>
        public Form OpenByMenu(string menuText)
        {
            var main = Application.OpenForms["MDIMainForm"];
            var item = ((MenuStrip)main.Controls[0]).Items.Cast<ToolStripMenuItem>().SelectMany(Flatten).First(i => i.Text == menuText);
            UiThread.Post(item.PerformClick);
            Form confirm = null;
            for (int i = 0; i < 100 && confirm == null; i++, Thread.Sleep(50))
                confirm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "StartConfirmForm");
            UiThread.Run(() => ((Button)confirm.Controls.Find("btnOK", true)[0]).PerformClick());
            Form form = null;
            for (int i = 0; i < 100 && form == null; i++, Thread.Sleep(50))
                form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f is InvoiceFormBase);
            return form;
        }

        static IEnumerable<ToolStripMenuItem> Flatten(ToolStripMenuItem item)
        {
            return new[] { item }.Concat(item.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(Flatten));
        }

        /// <summary>Whether the host was told text, waiting up to 2 s for it.</summary>
        public bool HasEvent(string text)
        {
            for (int i = 0; i < 40; i++, Thread.Sleep(50))
                lock (Events)
                    if (Events.Contains(text))
                        return true;
            return false;
        }
    }
}
