/*
 * Appends time-stamped lines to UpdateTool.log beside the program; byte arrays are written as hex
 * text. Every writer shares one lock, since the port, the workers and the UI thread all log.
 */
using System;
using System.IO;

namespace UpdateTool.Log
{
    public static class FileLogger
    {
        private static readonly object _lock = new object();

        private static string LogFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateTool.log"); }
        }

        public static void LogMessageToFile(string msg)
        {
            lock (_lock)
            {
                File.AppendAllText(LogFilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, msg, Environment.NewLine));
            }
        }

        public static void LogErrorMessageToFile(string msg)
        {
            LogMessageToFile("ERROR " + msg);
        }

        public static void LogByteArrayToFile(byte[] data)
        {
            LogMessageToFile(BitConverter.ToString(data).Replace("-", " "));
        }
    }
}
