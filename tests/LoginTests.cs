/*
 * Covers logging in through the plug-in and reporting the main window to the host, including its
 * focus and minimise changes. It also reads the supported invoice kinds from the logged-in client.
 * Sessions started with logIn: false leave the plug-in logged out so that Login can be called
 * directly. Login failures surface as plain exceptions carrying the client's own text.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace QuasaLor.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginOpensMainWindowAndReportsItToTheHost()
        {
            var session = ClientSession.Start(logIn: false);
            var plugin = session.Plugin;
            // Before login the invoking flag is already true, no login is reported and the main
            // form handle is 0.
            Assert.True(plugin.GetIsInvoking());
            ClientSession.WaitForModalsToClose();
            Assert.False(plugin.IsLogined());
            Assert.Equal(0u, plugin.GetMainForm());

            plugin.Login(ClientSession.User, ClientSession.Password, "", ClientSession.CertPassword);

            Assert.True(plugin.IsLogined());
            var main = Application.OpenForms["MDIMainForm"];
            Assert.Equal("Alritec.Framework.MainForm.MDIMainForm", main.GetType().FullName);
            // GetMainForm returns the main window's handle as a uint, and the host event 107
            // carries the same handle.
            Assert.Equal((uint)main.Handle.ToInt32(), plugin.GetMainForm());
            Assert.True(session.HasEvent("107:" + main.Handle));
            // Logged in already: returns at once.
            plugin.Login("anyone", "", "", "");
            // Clears the invoking flag, which has been true since the session started.
            plugin.SetIsInvoking(false);
            Assert.False(plugin.GetIsInvoking());
        }

        [Fact]
        public void LoginFailuresThrowTheClientsOwnText()
        {
            var plugin = ClientSession.Start(logIn: false).Plugin;
            // An unknown operator, a wrong password and a wrong certificate password each throw;
            // the last two are followed by a wait for modal windows.
            var unknown = Assert.Throws<Exception>(() => plugin.Login("张三", ClientSession.Password, "", ClientSession.CertPassword));
            Assert.Equal("非法的操作员[张三]。", unknown.Message);

            var password = Assert.Throws<Exception>(() => plugin.Login(ClientSession.User, "wrong", "", ClientSession.CertPassword));
            Assert.Equal("操作员口令错误，请重新输入！", password.Message);
            ClientSession.WaitForModalsToClose();

            var cert = Assert.Throws<Exception>(() => plugin.Login(ClientSession.User, ClientSession.Password, "", "wrong"));
            Assert.StartsWith("证书口令验证失败：证书口令错误，还可以尝试", cert.Message);
            ClientSession.WaitForModalsToClose();
            // After all three failures nothing is logged in and no main window exists.
            Assert.False(plugin.IsLogined());
            Assert.Null(Application.OpenForms["MDIMainForm"]);
        }

        [Fact]
        public void SupportedKindsFollowTheMainWindowsMenus()
        {
            // Three kinds are reported as supported and two are not, matching the menus of the
            // logged-in main window.
            var kinds = ClientSession.Start().Plugin.GetSupportInvoiceKinds();
            Assert.True(kinds.GetSupportZYFP());
            Assert.True(kinds.GetSupportPTFP());
            Assert.True(kinds.GetSupportPTDZFP());
            Assert.False(kinds.GetSupportHYFP());
            Assert.False(kinds.GetSupportJDCFP());
        }

        [Fact]
        public void FocusAndMinimiseOfTheMainWindowReachTheHost()
        {
            // Focus and minimise need a window manager; this test alone runs one.
            using (var windowManager = Process.Start("openbox"))
            {
                try
                {
                    // The one-second pause gives the window manager time to start before the
                    // session opens its windows.
                    Thread.Sleep(1000);
                    var session = ClientSession.Start();
                    var main = Application.OpenForms["MDIMainForm"];
                    UiThread.Run(() => main.Activate());
                    using (var other = Process.Start("xmessage", "-name other another program"))
                    {
                        Thread.Sleep(1000);
                        // xdotool activates the xmessage window by its class name, taking focus
                        // from the main window. The host should then have a 104 event, and a 103
                        // event once the main window is activated again.
                        Process.Start("xdotool", "search --classname other windowactivate").WaitForExit();
                        Assert.True(session.HasEvent("104:"));
                        UiThread.Run(() => main.Activate());
                        Assert.True(session.HasEvent("103:"));
                        other.Kill();
                    }
                    // Minimising and then restoring the main window must produce events 105 and
                    // 106 in turn.
                    UiThread.Run(() => main.WindowState = FormWindowState.Minimized);
                    Assert.True(session.HasEvent("105:"));
                    UiThread.Run(() => main.WindowState = FormWindowState.Normal);
                    Assert.True(session.HasEvent("106:"));
                }
                finally
                {
                    // The window manager is stopped even when an assertion fails, so it cannot
                    // affect later tests.
                    windowManager.Kill();
                    windowManager.WaitForExit();
                }
            }
        }
    }
}
