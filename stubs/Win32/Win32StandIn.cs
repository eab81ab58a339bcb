/*
 * Stand-in for Windows' user32 and kernel32 (managed part). win32stub.c exports the functions the
 * plug-in imports and hands each call here; this class answers them over Mono's Windows Forms
 * windows, which is all these Linux machines have. The host calls Install once at start.
 * - PostMessage(WM_CLOSE) queues Close on the window's thread and returns at once.
 * - SendMessage(WM_KEYUP) raises the control's KeyUp before it returns.
 * - A box opened with MessageBox.Show has the class name #32770, and, as on Windows, the last
 *   sibling of its first child is a static window holding the message: here a pseudo handle.
 * - Window texts go out as UTF-8; a text length is its UTF-8 byte count, so a caller's buffer of
 *   2 x length + 1 holds Chinese text whole.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace QuasaLor.Stubs
{
    public static class Win32StandIn
    {
        const int WM_CLOSE = 0x0010;
        const int WM_KEYUP = 0x0101;
        const uint GW_HWNDLAST = 1;
        const uint GW_CHILD = 5;
        const string MessageBoxType = "System.Windows.Forms.MessageBox+MessageBoxForm";

        delegate IntPtr MessageFn(IntPtr hWnd, int msg, int wParam, int lParam);
        delegate int HandleFn(IntPtr hWnd);
        delegate int TopWindowsFn(IntPtr buffer, int max);
        delegate int GetWindowFn(IntPtr hWnd, uint cmd);
        delegate int TextFn(IntPtr hWnd, int kind, IntPtr buffer, int max);
        delegate IntPtr ForegroundFn();
        /// <summary>The host's notify callback: int (int EventId, string Params).</summary>
        public delegate int NotifyFn(int EventId, string Params);

        [DllImport("win32stub")]
        static extern void win32stub_register(MessageFn post, MessageFn send, HandleFn alive, HandleFn own, TopWindowsFn tops, GetWindowFn window, TextFn text, ForegroundFn foreground);

        [DllImport("win32stub")]
        static extern IntPtr win32stub_low_trampoline(IntPtr target);

        // Delegates handed to native code stay referenced here for the life of the process.
        static readonly List<Delegate> KeptAlive = new List<Delegate>();
        // Pseudo handle of a message box's message window -> the box.
        static readonly Dictionary<IntPtr, Form> MessageWindows = new Dictionary<IntPtr, Form>();

        static T Keep<T>(T fn) where T : class
        {
            KeptAlive.Add(fn as Delegate);
            return fn;
        }

        public static void Install()
        {
            win32stub_register(Keep<MessageFn>(PostMessage), Keep<MessageFn>(SendMessage), Keep<HandleFn>(IsWindow), Keep<HandleFn>(IsOwnWindow),
                Keep<TopWindowsFn>(TopWindows), Keep<GetWindowFn>(GetWindow), Keep<TextFn>(WindowText), Keep<ForegroundFn>(ForegroundWindow));
        }

        /// <summary>
        /// A native address of the callback below 2 GiB, as Initialize's int NotifyAddr needs.
        /// </summary>
        public static int NotifyAddress(NotifyFn callback)
        {
            var target = Marshal.GetFunctionPointerForDelegate(Keep(callback));
            return win32stub_low_trampoline(target).ToInt32();
        }

        static IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            var form = Control.FromHandle(hWnd) as Form;
            if (msg != WM_CLOSE || form == null || form.IsDisposed)
                return IntPtr.Zero;
            form.BeginInvoke((MethodInvoker)delegate
            {
                if (!form.IsDisposed)
                    form.Close();
            });
            return new IntPtr(1);
        }

        static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            var ctrl = Control.FromHandle(hWnd);
            if (msg != WM_KEYUP || ctrl == null)
                return IntPtr.Zero;
            MethodInvoker keyUp = () => ctrl.GetType().GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(ctrl, new object[] { new KeyEventArgs(Keys.None) });
            if (ctrl.InvokeRequired)
                ctrl.Invoke(keyUp);
            else
                keyUp();
            return IntPtr.Zero;
        }

        static int IsWindow(IntPtr hWnd)
        {
            var ctrl = Control.FromHandle(hWnd);
            return ctrl != null && !ctrl.IsDisposed ? 1 : 0;
        }

        static int IsOwnWindow(IntPtr hWnd)
        {
            return Control.FromHandle(hWnd) != null || MessageWindows.ContainsKey(hWnd) ? 1 : 0;
        }

        /// <summary>
        /// Read from whatever thread asks, without waiting for the UI thread: a list that changes
        /// under the walk is simply read again.
        /// </summary>
        static int TopWindows(IntPtr buffer, int max)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    var forms = Application.OpenForms;
                    int count = 0;
                    for (int i = 0; i < forms.Count && count < max; i++)
                    {
                        if (forms[i].IsHandleCreated && !forms[i].IsDisposed)
                            Marshal.WriteIntPtr(buffer, IntPtr.Size * count++, forms[i].Handle);
                    }
                    return count;
                }
                catch (Exception) when (attempt < 10)
                {
                }
            }
        }

        static int GetWindow(IntPtr hWnd, uint cmd)
        {
            var ctrl = Control.FromHandle(hWnd);
            if (ctrl == null)
                return 0;
            if (cmd == GW_CHILD)
                return ctrl.Controls.Count > 0 ? ctrl.Controls[0].Handle.ToInt32() : 0;
            if (cmd != GW_HWNDLAST || ctrl.Parent == null)
                return 0;
            var parent = ctrl.Parent;
            if (parent.GetType().FullName == MessageBoxType)
            {
                var pseudo = new IntPtr(-parent.Handle.ToInt32());
                lock (MessageWindows)
                    MessageWindows[pseudo] = (Form)parent;
                return pseudo.ToInt32();
            }
            return parent.Controls[parent.Controls.Count - 1].Handle.ToInt32();
        }

        static string TextOf(IntPtr hWnd, int kind)
        {
            Form box;
            lock (MessageWindows)
                MessageWindows.TryGetValue(hWnd, out box);
            if (box != null)
                return kind == 0 ? "Static" : (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            var ctrl = Control.FromHandle(hWnd);
            if (ctrl == null)
                return string.Empty;
            if (kind == 1)
                return ctrl.Text ?? string.Empty;
            return ctrl.GetType().FullName == MessageBoxType ? "#32770" : ctrl.GetType().FullName;
        }

        /// <summary>
        /// Copies the text as UTF-8 into buffer (at most max - 1 bytes and a terminator) and
        /// returns its whole UTF-8 length.
        /// </summary>
        static int WindowText(IntPtr hWnd, int kind, IntPtr buffer, int max)
        {
            var bytes = Encoding.UTF8.GetBytes(TextOf(hWnd, kind));
            if (buffer != IntPtr.Zero && max > 0)
            {
                int n = Math.Min(bytes.Length, max - 1);
                Marshal.Copy(bytes, 0, buffer, n);
                Marshal.WriteByte(buffer, n, 0);
                return n;
            }
            return bytes.Length;
        }

        static IntPtr ForegroundWindow()
        {
            var active = Form.ActiveForm;
            return active != null && active.IsHandleCreated ? active.Handle : IntPtr.Zero;
        }
    }
}
