using System;
using System.IO;

namespace Server.Loggers
{
    /// <summary> Server's error log: one file beside the program (or the path in ROBOT_SERVER_LOG). </summary>
    public static class Logger
    {
        private static readonly object file_lock = new object();

        public static string File_path =>
            Environment.GetEnvironmentVariable("ROBOT_SERVER_LOG")
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.log");

        public static void Write(string message)
        {
            lock (file_lock)
                File.AppendAllText(File_path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
        }
    }
}
