/*
 * Polls this process's windows on a background thread until a dialog appears, the time limit
 * passes or Terminate is called. Start runs FindMessageBox on a new thread, and each pass calls
 * GetMessageBox, which returns the first dialog owned by this process along with the text of its
 * last child control. That dialog goes to the user's UseMessageBox together with the CloseBox
 * flag, and then polling ends. Running, Terminated and MonitorThread are shared with the caller's
 * thread and are reset on exit, so the monitor can be started again.
 */
using System;
using System.Text;

namespace QuasaLor
{
    //消息框监测器
    class MessageBoxMonitor
    {
        //使用此消息框监测器的接口
        IUseMessageBoxMonitor MonitorUser = null;
        //因为不一定会弹出消息框, 所以需要监测超时时间, 弹出消息框时为0,
        //表示一直监测下去, 否则表示可能会监测指定的时长
        //单位: 毫秒
        uint Timeout = 0;
        //监测时启动的线程
        System.Threading.Thread MonitorThread = null;
        //使用完消息框后, 关闭消息框
        bool CloseBox = false;
        //工作状态是否在运行中
        bool Running = false;
        //是否被外部终止
        bool Terminated = false;

        /// <summary>
        /// Only stores the settings; no thread starts until Start is called.
        /// </summary>
        public MessageBoxMonitor(IUseMessageBoxMonitor MonitorUser, uint Timeout, bool CloseBox)
        {
            this.MonitorUser = MonitorUser;
            this.Timeout = Timeout;
            this.CloseBox = CloseBox;
        }

        //返回消息框的句柄是否获取成功
        bool GetMessageBox(int CurrentProcessId, out IntPtr Handle, out string Text)
        {
            bool IsFound = false;
            IntPtr HandleTemp = IntPtr.Zero;
            string TextTemp   = string.Empty;
            // The lambda writes to the Temp locals because out parameters cannot be assigned
            // inside a lambda; their values are copied out after the enumeration returns.
            WinAPI.EnumChildWindows(IntPtr.Zero, (hWnd, lParam)=>
            {
                uint ProcessId;                
                WinAPI.GetWindowThreadProcessId(hWnd, out ProcessId);
                //不是此进程的句柄, 跳过
                if(CurrentProcessId != ProcessId)
                    return true;
                //不是消息框, 跳过
                StringBuilder ClassName = new StringBuilder(256);
                WinAPI.GetClassName(hWnd, ClassName, 256);
                // The class name compared here is the standard Win32 dialog window class; any
                // other window is skipped.
                if(!ClassName.ToString().Equals("#32770"))
                    return true;
                //找到消息框, 获取文字信息及句柄
                IntPtr HandleVisible = new IntPtr(WinAPI.GetWindow(new IntPtr(WinAPI.GetWindow(hWnd,  WinAPI.GW_CHILD)), WinAPI.GW_HWNDLAST));
                int Length = WinAPI.GetWindowTextLength(HandleVisible);
                // The buffer holds twice the reported length plus one for the terminator. For
                // example, a Length of 10 gives a capacity of 21, and GetWindowText copies at most
                // that many characters, including the terminator.
                StringBuilder Builder = new StringBuilder(2 * Length + 1);
                WinAPI.GetWindowText(HandleVisible, Builder, Builder.Capacity);
                HandleTemp = hWnd;
                TextTemp   = Builder.ToString();
                IsFound    = true;
                Logger.Debug("GetMessageBox, 找到消息框: " + TextTemp);
                // Returning false stops the enumeration, so only the first matching dialog is
                // reported.
                return false;
            }, 0);
            Handle = HandleTemp;
            Text   = TextTemp;
            return IsFound;
        }

        //查找消息框
        void FindMessageBox()
        {
            Logger.Debug("FindMessageBox, begin...");
            try
            {
                DateTime StartTime = DateTime.Now;
                //运行时长
                TimeSpan Span = DateTime.Now - StartTime;
                int Count = 0;
                int CurrentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
                IntPtr Handle = IntPtr.Zero;                
                string Text = null;
                // Timeout is unsigned, so the <= 0 test passes only at zero. With a Timeout of
                // 1000 and no dialog, each miss sleeps 50 ms, giving about 20 passes before the
                // elapsed time exceeds the limit.
                while (!Terminated && (Timeout <= 0 || Span.TotalMilliseconds <= Timeout))
                {
                    Logger.Debug("FindMessageBox, 开始第{0}次监测...", ++Count);                    
                    //获取消息框 
                    if (!GetMessageBox(CurrentProcessId, out Handle, out Text))
                    {
                        System.Threading.Thread.Sleep(50);
                        Span = DateTime.Now - StartTime;
                        continue;
                    }
                    Logger.Debug("FindMessageBox, 监测到消息框.");
                    //交给使用者处理消息框
                    MonitorUser.UseMessageBox(Handle, Text, CloseBox);                    
                    // Only one dialog is handled per Start; the loop ends after handing it over.
                    break;
                }
            }
            finally
            {
                // Clearing MonitorThread lets a later Start create a new thread, and setting
                // Running to false releases any caller waiting in Terminate.
                MonitorThread = null;
                Running = false;
                Terminated = true;
                Logger.Debug("FindMessageBox, end.");
            }
        }

        //开始查找消息框
        public void Start()
        {
            if (MonitorThread == null)
            {
                Logger.Debug("Start, 开始开启...");
                // Set before the thread starts, so that a Terminate called at once still stops it.
                Running = true;
                Terminated = false;
                MonitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(FindMessageBox));
                MonitorThread.Start();
                Logger.Debug("Start, 开启结束.");
            }
            else
                Logger.Debug("Start, 正在运行中.");
        }

        //终止消息框内容查找
        public void Terminate()
        {
            Logger.Debug("Terminate, 开始终止...");
            Terminated = true;
            // Blocks the caller until the worker's finally block has run, checking every 50 ms.
            while (Running)
            {
                System.Threading.Thread.Sleep(50);
            }
            Logger.Debug("Terminate, 终止结束.");
        }
    }
}
