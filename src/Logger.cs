/*
 * Writes the plug-in's trace to QuasaLor.log beside the assembly, one line per call with time,
 * level and managed thread id. Calls come from the host's thread, the UI thread and the plug-in's
 * own worker threads, so every write is made under one lock.
 */
using System;
using System.IO;
using System.Threading;

namespace QuasaLor
{
    static class Logger
    {
        private static readonly object LockObject = new object();
        private static readonly string LogFile = Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "QuasaLor.log");

        public static void Debug(string Message)
        {
            Write("DEBUG", Message);
        }

        public static void Debug(string Format, params object[] Args)
        {
            Write("DEBUG", string.Format(Format, Args));
        }

        public static void Error(string Message)
        {
            Write("ERROR", Message);
        }

        public static void Error(string Format, params object[] Args)
        {
            Write("ERROR", string.Format(Format, Args));
        }

        public static void Warn(string Message)
        {
            Write("WARN", Message);
        }

        private static void Write(string Level, string Message)
        {
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2,-5} {3}{4}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, Level, Message, Environment.NewLine);
            lock (LockObject)
            {
                try
                {
                    File.AppendAllText(LogFile, line);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the operation being logged.
                }
            }
        }
    }
}
