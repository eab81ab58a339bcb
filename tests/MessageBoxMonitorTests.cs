/*
 * Tests MessageBoxMonitor against a real message box shown on the UI thread: the monitor should
 * find the box and pass its handle and full text to an IUseMessageBoxMonitor. The User class
 * records what it receives and counts the calls. When asked, it closes the box by posting
 * WM_CLOSE, then signals Used.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace QuasaLor.Tests
{
    public class MessageBoxMonitorTests
    {
        class User : IUseMessageBoxMonitor
        {
            public string Text;
            public int Calls;
            public readonly ManualResetEvent Used = new ManualResetEvent(false);

            public void UseMessageBox(IntPtr hWnd, string Text, bool CloseBox)
            {
                this.Text = Text;
                Calls++;
                // PostMessage returns without waiting for the box to handle the close.
                if (CloseBox)
                    WinAPI.PostMessage(hWnd, WinAPI.WM_CLOSE, 0, 0);
                Used.Set();
            }
        }

        [Fact]
        public void FindsMessageBoxHandsOverWholeChineseTextAndClosesIt()
        {
            const string message = "折扣金额不能大于被折扣商品行的金额合计，请重新输入。";
            var user = new User();
            var closed = new ManualResetEvent(false);
            // Post rather than Run, because MessageBox.Show blocks the UI thread until the box
            // closes; closed is set only after it has closed.
            UiThread.Post(() => { MessageBox.Show(message, "提示"); closed.Set(); });
            var monitor = new MessageBoxMonitor(user, 0, true);
            monitor.Start();
            Assert.True(user.Used.WaitOne(10000));
            Assert.Equal(message, user.Text);
            Assert.True(closed.WaitOne(5000), "the box was not closed");
            // A single call shows the box was handed over once and not again while it closed.
            Assert.Equal(1, user.Calls);
        }

        [Fact]
        public void EndsAfterTimeoutWithoutCallWhenNoBoxShows()
        {
            var user = new User();
            UiThread.Run(() => { });
            var monitor = new MessageBoxMonitor(user, 300, true);
            monitor.Start();
            // 800 ms is well past the 300 ms timeout, so the monitor should have stopped with no
            // call.
            Thread.Sleep(800);
            monitor.Terminate();
            Assert.Equal(0, user.Calls);

            // Terminate right after Start, before the thread has run, still ends the polling: a
            // box shown afterwards is left alone until the monitor is started again.
            monitor = new MessageBoxMonitor(user, 0, true);
            monitor.Start();
            monitor.Terminate();
            UiThread.Post(() => MessageBox.Show("稍后的消息框", "提示"));
            Assert.False(user.Used.WaitOne(1000));
            monitor.Start();
            Assert.True(user.Used.WaitOne(10000));
            monitor.Terminate();
        }
    }
}
