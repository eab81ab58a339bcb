/*
 * Watches the current process from a background thread for a top-level window of one class, then
 * hands that window's handle and a text read from it to a callback. Start launches FindMessageBox
 * on a new thread, which polls GetMessageBox every 50 ms until a window is found, Terminate is
 * called, or the timeout passes. After the first find it calls UseMessageBox once and the thread
 * ends. The Running and Terminated flags are shared between the caller and the worker, and the
 * worker's finally block resets them so Start can be called again.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace QuasaLor
{
    /// <summary>
    /// Implemented by the caller. UseMessageBox runs on the monitor thread, not on the thread that
    /// called Start.
    /// </summary>
    interface IUseMessageBoxMonitor
    {
        void UseMessageBox(IntPtr Handle, string Text,bool CloseBox);
    };

    class MessageBoxMonitor
    {
        #region declare
        private const int GW_CHILD = 5;  //扫描子窗口
        private const int GW_HWNDLAST = 1; //扫描窗口z-order底层的下一个窗口句柄(只扫描顶层窗口)

        //枚举所有窗体用
        private delegate bool TFNWndEnumProc(IntPtr hWnd, int lParam);

        [DllImport("user32.dll")]
        private static extern int EnumChildWindows(IntPtr hWndParent, TFNWndEnumProc lpEnumFunc, int lParam);  //扫描子窗口

        //查找控制线程用的
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out uint dwProcessId);

        [DllImport("User32.dll")]
        private static extern int GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        //查找窗体标题用的
        [DllImport("user32.dll")]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        #endregion

        private IUseMessageBoxMonitor MonitorUser = null;
        private uint Timeout = 0;//监测函数第一次执行到最后一次监测的超时时长
        private Thread MonitorThread = null;//工作线程
        private bool CloseBox = false;//当监测到消息框时，是否关闭
        private volatile bool Running = false;//是否正在运行
        private volatile bool Terminated = false;//是否终止
        private bool GetMessageBox(int CurrentProcessId,out IntPtr Handle, out string Text)
        {
            bool IsFound = false;
            IntPtr HandleTemp = IntPtr.Zero;
            string TextTemp = string.Empty;
            // A zero parent handle makes EnumChildWindows enumerate top-level windows. The
            // callback returns true to continue and false to stop, so at most one window is
            // reported per call.
            EnumChildWindows(IntPtr.Zero,
            delegate(IntPtr hWnd, int lParam)
            {
                uint dwProcessId;
                GetWindowThreadProcessId(hWnd, out dwProcessId);
                if (CurrentProcessId != dwProcessId)
                {
                    return true;//继续搜索
                }
                StringBuilder sb = new StringBuilder(256);
                GetClassName(hWnd, sb, 256);
                if (sb.ToString().Equals("#32770"))//#32770
                {
                    // The text is read from the last sibling of the window's first child, not from
                    // the window itself. The buffer of 2*length+1 characters leaves room for the
                    // terminator.
                    IntPtr hWnd_title = new IntPtr(GetWindow(new IntPtr(GetWindow(hWnd, GW_CHILD)), GW_HWNDLAST));
                    int nLength = GetWindowTextLength(hWnd_title);
                    StringBuilder sb1 = new StringBuilder(2 * nLength + 1);
                    int nRet = GetWindowText(hWnd_title, sb1, sb1.Capacity);
                    // Results pass through captured locals because an anonymous method cannot
                    // assign the enclosing method's out parameters.
                    HandleTemp=hWnd;
                    TextTemp = sb1.ToString();
                    IsFound = true;
                    Logger.Debug("GetMessageBox, 找到消息框: "+TextTemp);
                    return false;//找到窗体，则结束搜索
                }
                return true;//继续搜索
            }
            , 0);
            Handle = HandleTemp;
            Text = TextTemp;
            return IsFound;
        }

        private void FindMessageBox()
        {
            Logger.Debug("FindMessageBox, begin...");
            try
            {
                DateTime FirstDateTime = System.DateTime.Now;
                TimeSpan span = System.DateTime.Now - FirstDateTime;
                int Count = 0;
                int CurrentProcessId = Process.GetCurrentProcess().Id;
                IntPtr Handle = IntPtr.Zero;
                string Text = null;
                // A Timeout of 0 means polling continues until a window is found or Terminate is
                // called. With Timeout 1000, for example, there are roughly 20 polls at 50 ms
                // each, fewer if each enumeration takes longer.
                while (!Terminated && (Timeout<=0 || span.TotalMilliseconds <= Timeout))//如果Timeout小于等于0，则表示使用者需要根据使用情况来选择是否手动关闭
                {
                    Logger.Debug("FindMessageBox, 开始第{0}次监测...",++Count);
                    if (GetMessageBox(CurrentProcessId, out Handle, out Text))
                    {
                        Logger.Debug("FindMessageBox, 监测到消息框.");
                        #region 如果使用者没有调用Terminate()方法，则在监测到消息框后，调用方法关闭消息框
                        // The monitor passes CloseBox through to the callback and does nothing
                        // else with the handle; any closing is left to the callback.
                        MonitorUser.UseMessageBox(Handle, Text, this.CloseBox);
                        #endregion
                        break;
                    }
                    else
                    {
                        Thread.Sleep(50);//没有找到消息框，50毫秒后再次寻找
                        span = System.DateTime.Now - FirstDateTime;
                    }
                }
            }
            finally
            {
                // This runs after a find, a timeout or a termination alike. It lets Start create a
                // new thread afterwards and ends any waiting Terminate loop.
                MonitorThread = null;
                Running = false;
                Terminated = true;
                Logger.Debug("FindMessageBox, end.");
            }
        }

        public MessageBoxMonitor(IUseMessageBoxMonitor MonitorUser, uint Timeout, bool CloseBox)
        {
            this.MonitorUser = MonitorUser;
            this.Timeout = Timeout;
            this.CloseBox = CloseBox;
        }

        /// <summary>
        /// 启动监测线程
        /// </summary>
        public void Start()
        {
            if (MonitorThread == null)
            {
                Logger.Debug("Start, 开始开启...");
                // Running is set before the thread starts, so a Terminate called right after Start
                // waits for the worker instead of returning at once.
                Running = true;
                Terminated = false;
                MonitorThread = new Thread(FindMessageBox);
                MonitorThread.Start();
                Logger.Debug("Start, 开启结束.");
            }
            else
            {
                Logger.Debug("Start, 正在运行中.");
            }
        }
        /// <summary>
        /// 终止监测线程
        /// </summary>
        public void Terminate()
        {
            Logger.Debug("Terminate, 开始终止...");
            // Sleeps in 50 ms steps until the worker's finally block clears Running. If the
            // monitor never started, Running is false and this returns at once.
            Terminated = true;
            while (Running)
            {
                Thread.Sleep(50);
            }
            Logger.Debug("Terminate, 终止结束.");
        }
    }
}
