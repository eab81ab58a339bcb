/*
 * Stand-in for the desktop invoicing client that QuasaLor.dll drives (the host program, which
 * these machines lack). It has the windows, type names, Names and control paths that the
 * plug-in's code expects (see the windows' doc comments) and just enough behaviour that each job
 * reaches a real result computed from its input. Its data lives in memory and is set up by the
 * tests or the example. Windows Forms under Mono does not forgive everything Windows does: the
 * plug-in clicks and sets values from worker threads, so the handlers here move their work onto
 * the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuasaLor.Stubs.Client
{
    public class Operator
    {
        public string Password;
        public string CertPassword;
    }

    public static partial class Client
    {
        /// <summary>Operators by name.</summary>
        public static readonly Dictionary<string, Operator> Operators = new Dictionary<string, Operator>();
        /// <summary>Whether the main window has the 商品和服务税收分类编码 menu item.</summary>
        public static bool HasCategoryCodes = true;

        /// <summary>
        /// Raised on the UI thread each time a client window shows; the host hands the handle on
        /// to QuasaLor.WindowShow.
        /// </summary>
        public static event Action<Form> WindowShown;

        internal static void RaiseShown(Form form)
        {
            var handler = WindowShown;
            if (handler != null)
                handler(form);
        }

        /// <summary>Shows the login window; call on the UI thread.</summary>
        public static Form ShowLogin()
        {
            var login = new Alritec.Framework.Login.LoginForm();
            login.Show();
            return login;
        }

        static Control resetAnchor;

        /// <summary>
        /// Closes every client window and message box, so that a new login can start; call on
        /// the UI thread. Modal windows are closed first and the rest only once their loops have
        /// ended, so that no handler goes on over a disposed window.
        /// </summary>
        public static void Reset()
        {
            if (resetAnchor == null)
            {
                resetAnchor = new Control();
                resetAnchor.CreateControl();
            }
            var forms = Application.OpenForms.Cast<Form>().Where(f => f is ClientForm || f.Modal).ToList();
            var modal = forms.Where(f => f.Modal).ToList();
            foreach (var form in modal)
                form.Close();
            if (modal.Count > 0)
                resetAnchor.BeginInvoke((MethodInvoker)Reset);
            else
                forms.ForEach(f => f.Dispose());
        }

        /// <summary>The client's own message box (SysMessageBox), modal.</summary>
        public static DialogResult ShowMessage(string title, string text, IWin32Window owner = null)
        {
            using (var box = new Alritec.Framework.Plugin.Core.MessageDlg.SysMessageBox(title, text))
                return box.ShowDialog(owner);
        }
    }

    /// <summary>
    /// Base of every client window: reports each showing and runs work on the UI thread.
    /// </summary>
    public class ClientForm : Form
    {
        public ClientForm()
        {
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (Modal)
            {
                // The plug-in may set DialogResult from a worker thread; a modal loop under Mono
                // only sees that when it wakes, so wake it.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, a) => { if (DialogResult != DialogResult.None) Close(); };
                timer.Start();
                FormClosed += (s, a) => timer.Dispose();
            }
            Client.RaiseShown(this);
        }

        /// <summary>
        /// Shows a window modally over this one: true when it was answered OK and this window is
        /// still there to go on with (a host may close everything meanwhile).
        /// </summary>
        protected internal bool Ask(Form dialog)
        {
            return dialog.ShowDialog(this) == DialogResult.OK && !IsDisposed;
        }

        /// <summary>Runs the action on the control's thread and returns when it is done.</summary>
        internal static void OnUiNow(Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }

        /// <summary>Runs the action on the UI thread, later when called from another thread.</summary>
        protected void OnUi(Action action)
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        /// <summary>Adds a chain of nested panels with the given names and returns the last.</summary>
        internal static Control Nest(Control parent, params string[] names)
        {
            foreach (var name in names)
            {
                var panel = new Panel { Name = name, Dock = DockStyle.Fill };
                parent.Controls.Add(panel);
                parent = panel;
            }
            return parent;
        }

        internal static T Add<T>(Control parent, string name, string text = "") where T : Control, new()
        {
            var ctrl = new T { Name = name, Text = text };
            parent.Controls.Add(ctrl);
            return ctrl;
        }
    }
}
